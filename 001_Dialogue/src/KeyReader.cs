using UnityEngine;

// Reads the next key pressed after Start, by its Unity key name; the modifier keys are not read as keys
public class KeyReader
{
	private static readonly string[] keyNames = {
		"a", "b", "c", "d", "e", "f", "g", "h", "i", "j", "k", "l", "m",
		"n", "o", "p", "q", "r", "s", "t", "u", "v", "w", "x", "y", "z",
		"0", "1", "2", "3", "4", "5", "6", "7", "8", "9",
		"[0]", "[1]", "[2]", "[3]", "[4]", "[5]", "[6]", "[7]", "[8]", "[9]",
		"[.]", "[/]", "[*]", "[-]", "[+]", "equals", "enter",
		"up", "down", "left", "right",
		"space", "return", "escape", "backspace", "tab", "delete", "insert", "home", "end", "page up", "page down",
		"f1", "f2", "f3", "f4", "f5", "f6", "f7", "f8", "f9", "f10", "f11", "f12",
		"-", "=", "[", "]", ";", "'", ",", ".", "/", "\\", "`"
	};
	
	private bool reading;
	private string key = "";
	
	// the last key read, "" until a key is pressed
	public string lastKey
	{
		get
		{
			if (reading)
			{
				foreach (string keyName in keyNames)
				{
					if (Input.GetKeyDown(keyName))
					{
						key = keyName;
						break;
					}
				}
			}
			return key;
		}
	}
	
	public static KeyReader Start()
	{
		KeyReader keyReader = new KeyReader();
		keyReader.reading = true;
		return keyReader;
	}
	
	public void Close()
	{
		reading = false;
	}
}
