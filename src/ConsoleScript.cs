/*
 * Developer console shown and hidden with the backquote key. A submitted line is split on spaces,
 * and the first word is looked up in a table of command handlers, which receive the whole word
 * list. forceRoll parses its second word as an integer and forwards it as a forced dice roll.
 * Unknown commands and bad arguments go to Error, which writes to the Unity log.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using FishNet.Object;
using TMPro;

public class ConsoleScript : MonoBehaviour
{
	private static ConsoleScript instance;
	bool _canUseConsoleScript = true;
	bool isOpened = false;
	[SerializeField] TMP_InputField inputField;

	void Awake()
	{
		instance = this;

		// The handler is attached before the table is built, so the delegate value stored under
		// forceRoll already includes OnRollCmd.
		RollCmd += OnRollCmd;

		commandsDictionary = new Dictionary<string, Action<List<string>>>
		{
			{"forceRoll", instance.RollCmd }
		};
	}

	void Update()
	{
		if (!_canUseConsoleScript)
			return;

		if (Input.GetKeyDown(KeyCode.BackQuote))
		{
			ToggleConsole(!isOpened);
		}
	}

	public void ToggleConsole(bool toggle)
	{
		if (toggle)
			Open();
		else
			Close();
	}

	public void Open()
	{
		isOpened = true;
		transform.GetChild(0).gameObject.SetActive(true);
	}

	public void Close()
	{
		isOpened = false;
		transform.GetChild(0).gameObject.SetActive(false);
	}

	void Print(string msg)
	{
	}

	void Warn(string msg)
	{
	}

	void Error(string msg)
	{
		Debug.LogError(msg);
	}

	public Action<List<string>> RollCmd;
	void OnRollCmd(List<string> wordsList)
	{
		if (wordsList.Count < 2 || !int.TryParse(wordsList[1], out int amnt))
		{
			Error($"Command {wordsList[0]} needs a number.");
			return;
		}
		NetworkedLocalUIEvents.InvokeHandleForceRollEvent(amnt);
	}

	Dictionary<string, Action<List<string>>> commandsDictionary;

	public void OnInputEnd()
	{
		char[] punctuation = { ';', '\'', ',', '.', '/', '\\', ' ' };

		string inputText = inputField.text;

		List<string> words = StringToWords(inputText);

		if (!commandsDictionary.ContainsKey(words[0]))
		{
			Error($"Command {words[0]} does not exist.");
			return;
		}

		commandsDictionary[words[0]]?.Invoke(words);

		// Each word loses leading and trailing punctuation, e.g. "forceRoll 6;" becomes
		// ["forceRoll", "6"]; the lookup stays case-sensitive.
		List<string> StringToWords(string str)
			=> new List<string>(Array.ConvertAll<string,string>(str.Split(' '), x => x.Trim(punctuation)));
	}
}
