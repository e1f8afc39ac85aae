// Stand-in for Unity's Java bridge (AndroidJavaObject, AndroidJavaClass): calls are logged.
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		private string _className;

		public AndroidJavaObject(string className, params object[] args)
		{
			_className = className;
		}

		// Object results are new stand-in objects, strings are empty, anything else is its default.
		private ReturnType Answer<ReturnType>(string what, string member)
		{
			Debug.Log("[Android] " + what + " " + _className + "." + member);
			if (typeof(ReturnType) == typeof(AndroidJavaObject))
			{
				return (ReturnType)(object)new AndroidJavaObject(_className + "." + member);
			}
			if (typeof(ReturnType) == typeof(string))
			{
				return (ReturnType)(object)"";
			}
			return default(ReturnType);
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			return Answer<ReturnType>("Call", methodName);
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			return Answer<ReturnType>("CallStatic", methodName);
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			return Answer<FieldType>("GetStatic", fieldName);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
