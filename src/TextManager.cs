using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

public class TextManager
{
    private static TextManager instance = null;
    private string _language;

    private static Hashtable textTable = null;

	public static string[] languages = new string[]{"English","German","Italian","Spanish","Spanish_Spain","French","Portuguese","Dutch","Russian", "ChineseSimplified", "ChineseTraditional", "Korean", "Japanese"};
	public static string[] languageNames = new string[]{"English", "Deutsch", "Italiano", "Español", "Español (Es)", "Français", "Português", "Nederlands", "Русский", "简体中文", "繁體中文", "한국어", "日本語"};

	private TextManager()
    {
  
    }
    
    public static TextManager GetInstance()
    {
        if (instance == null)
        {
            instance = new TextManager();
            textTable = new Hashtable();
            instance.LoadLanguage("English");

			string lang = Application.systemLanguage.ToString();

            Debug.Log("Attempting to load system language: " + Application.systemLanguage.ToString());

#if UNITY_ANDROID
            if (lang.Equals("Portuguese"))
            {
                AndroidJavaClass localeClass = new AndroidJavaClass("java/util/Locale");
                AndroidJavaObject defaultLocale = localeClass.CallStatic<AndroidJavaObject>("getDefault");
                string language = defaultLocale.Call<string>("toString");

                if (language.Equals("pt_PT"))
                {
                    lang = "Portuguese_Portugal";
                }
            }
#endif
            
            if (lang.Equals("Spanish"))
            {
					string language = JalneRenExternal.GetSystemLanguage();
				
					if(language.Equals("es_ES"))
					{
						lang = "Spanish_Spain";
					}
            }

            instance.LoadLanguage(lang);

            Defines.SetupLanguage(Settings.instance.language);

        }
        return instance;
    }

    public static event Action<string> OnLanguageChanged;

    public bool LoadLanguage(string filename)
    {
        string path = "Languages/" + filename;

        TextAsset txtRes = (TextAsset)Resources.Load(path, typeof(TextAsset));

        if (txtRes == null)
        {
        	Debug.Log(path + " file not found.");
            
            return false;
        }

        textTable.Clear();
        _texts.Clear();

        string text = System.Text.Encoding.UTF8.GetString(txtRes.bytes);

        StringReader reader = new StringReader(text);

        while (true)
        {
            string key = reader.ReadLine();
            string value = reader.ReadLine();

            if (key != null && value != null)
            {
                value = Regex.Unescape(value);
                textTable.Add(key, value);
                _texts.Add(value);
            }
            else
            {
                break;
            }
        }
        
        reader.Close();
        
        _language = filename;

		if (OnLanguageChanged != null)
		{
			OnLanguageChanged(language);
		}

        return true;
    }

    List<string> _texts = new List<string>();
    public List<string> texts
    {
        get
        {
            return _texts;
        }
    }

    public string GetText(string key)
    {
        if (textTable.ContainsKey(key))
        {
            return (string)textTable[key];
        }
        else
        {
            Debug.Log("UNKNOWN_TEXT_KEY: " + key);

            return "UNKNOWN_TEXT_KEY";
        }
    }

    public string language
    {
        get
        {
            return _language;
        }
    }
}
