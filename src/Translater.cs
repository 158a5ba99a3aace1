using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the English and Arabic text of each key and gives the one for Globals.languageChoosen.
/// One per scene: the texts listed in the inspector are named after their keys.
/// </summary>
public class Translater : MonoBehaviour {

	public static Translater _instance;

	/// <summary>
	/// Texts of this scene that follow the language; each object's name is its key.
	/// </summary>
	public Text[] texts;

	// A move-log line holds at most this many characters; a longer word gets a line of its own.
	const int maxLineLength = 30;

	Dictionary<string, string> english = new Dictionary<string, string>()
	{
		{ "WonTheGame", " has won the game " },
		{ "CompletedSets", "by completing the sets" },
		{ "OthersLeft", "as the other players left" },
		{ "Settings", "SETTINGS" },
		{ "Sound", "Sound" },
		{ "Music", "Music" },
		{ "Language", "Language" },
		{ "Instructions", "Instructions" },
		{ "Tutorial", "Tutorial" },
		{ "Logout", "Logout" },
		{ "Back", "Back" },
	};

	Dictionary<string, string> arabic = new Dictionary<string, string>()
	{
		{ "WonTheGame", " فاز باللعبة " },
		{ "CompletedSets", "بإكمال المجموعات" },
		{ "OthersLeft", "لمغادرة اللاعبين الآخرين" },
		{ "Settings", "الإعدادات" },
		{ "Sound", "الصوت" },
		{ "Music", "الموسيقى" },
		{ "Language", "اللغة" },
		{ "Instructions", "التعليمات" },
		{ "Tutorial", "طريقة اللعب" },
		{ "Logout", "تسجيل الخروج" },
		{ "Back", "رجوع" },
	};

	void Awake()
	{
		_instance = this;
	}

	void Start()
	{
		initTranslater();
	}

	/// <summary>
	/// Writes the chosen language's text into every listed text; Arabic is shaped for display.
	/// </summary>
	public void initTranslater()
	{
		Debug.Log("Translater: " + Globals.languageChoosen);
		for (int i = 0; i < texts.Length; i++)
		{
			string str = moveDetailsText(texts[i].gameObject.name);
			if (Globals.languageChoosen == "Arabic")
			{
				str = MyArabicFixer.Fix(str);
			}
			texts[i].text = str;
		}
	}

	/// <summary>
	/// The text of key in the chosen language (unshaped); an unknown key is given back as it is.
	/// </summary>
	public string moveDetailsText(string key)
	{
		Dictionary<string, string> dic = english;
		if (Globals.languageChoosen == "Arabic")
		{
			dic = arabic;
		}
		if (dic.ContainsKey(key))
		{
			return dic[key];
		}
		Debug.Log("Translater: no text for " + key);
		return key;
	}

	/// <summary>
	/// Splits the text at spaces into lines of at most maxLineLength characters, first line first.
	/// </summary>
	public List<string> methodDealingMultilineArabic(string text)
	{
		List<string> lines = new List<string>();
		string line = string.Empty;
		string[] words = text.Split(' ');
		for (int i = 0; i < words.Length; i++)
		{
			if (words[i] == string.Empty)
			{
				continue;
			}
			if (line.Length > 0 && line.Length + 1 + words[i].Length > maxLineLength)
			{
				lines.Add(line);
				line = string.Empty;
			}
			if (line.Length > 0)
			{
				line += " ";
			}
			line += words[i];
		}
		if (line.Length > 0)
		{
			lines.Add(line);
		}
		return lines;
	}
}
