using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the host does, in a fresh state: every static of the game and the stand-ins is set back
// as at a new process start, so a second start on the same data folder is a restart.
public class TestGame
{
	public Scene scene;
	public string dataPath;
	public StringWriter log;
	// Runs after the statics are set back and before the scene starts: sets up the device.
	public Action beforeStart;

	public TestGame(string dataPath = null)
	{
		this.dataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Restart();
	}

	public void Restart()
	{
		FrameStepper.Reset();
		ResetStatics();
		log = new StringWriter();
		Console.SetOut(log);
		if (beforeStart != null)
		{
			beforeStart();
		}
		scene = new Scene(dataPath);
	}

	public void Run(string commands)
	{
		foreach (string line in commands.Split('\n'))
		{
			scene.Run(line, log);
		}
	}

	// Presses the node on the screen whose line holds the mark: the first one, or the last (the topmost dialog's).
	public void Press(string mark, bool last = false, float waitAfter = 1f)
	{
		string[] lines = Screen().Split('\n').Where(l => l.Contains(mark)).ToArray();
		Match match = Regex.Match(last ? lines.Last() : lines.First(), @"\((-?\d+),(-?\d+)\)");
		Run("down " + match.Groups[1].Value + " " + match.Groups[2].Value + "\nwait 0.1\nup\nwait " + waitAfter.ToString(CultureInfo.InvariantCulture));
	}

	public string Screen()
	{
		StringWriter output = new StringWriter();
		Scene.PrintScreen(output);
		return output.ToString();
	}

	// Each static field of the game and the stand-ins as it stood once its type was first set up; collections
	// with a copy of what they held.
	static List<KeyValuePair<FieldInfo, object[]>> _statics;

	static void ResetStatics()
	{
		if (_statics == null)
		{
			_statics = new List<KeyValuePair<FieldInfo, object[]>>();
			foreach (Assembly assembly in new[] { typeof(MmmFingers2Main).Assembly, typeof(FrameStepper).Assembly })
			{
				foreach (Type type in assembly.GetTypes())
				{
					if (type.ContainsGenericParameters)
					{
						continue;
					}
					RuntimeHelpers.RunClassConstructor(type.TypeHandle);
					foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (!field.IsLiteral)
						{
							object value = field.GetValue(null);
							object contents = value is ICollection ? new ArrayList((ICollection)value) : null;
							_statics.Add(new KeyValuePair<FieldInfo, object[]>(field, new[] { value, contents }));
						}
					}
				}
			}
			return;
		}
		foreach (KeyValuePair<FieldInfo, object[]> entry in _statics)
		{
			FieldInfo field = entry.Key;
			object value = entry.Value[0];
			if (!field.IsInitOnly && !Equals(field.GetValue(null), value))
			{
				field.SetValue(null, value);
			}
			ArrayList contents = (ArrayList)entry.Value[1];
			if (value is Array)
			{
				contents.CopyTo((Array)value);
			}
			else if (value is IDictionary)
			{
				((IDictionary)value).Clear();
				foreach (DictionaryEntry item in contents)
				{
					((IDictionary)value).Add(item.Key, item.Value);
				}
			}
			else if (value is IList)
			{
				((IList)value).Clear();
				foreach (object item in contents)
				{
					((IList)value).Add(item);
				}
			}
			else if (contents != null)
			{
				value.GetType().GetMethod("Clear").Invoke(value, null);
			}
		}
	}
}
