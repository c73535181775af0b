// The host: does the engine's part for the game in src/ (see README). Builds the scene, runs
// frames, takes the player's input as typed commands and prints the screen as text.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string prefs = "PlayerPrefs.txt";
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
			else if (args[i] == "--debug") Debug.isDebugBuild = true;
		}
		Host.SetPrefsFile(prefs);
		Scene.Load();
		Host.Run(0.1f); // the first frames, before the player can type
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (!Run(line.Trim())) break;
		}
		if (!Host.QuitRequested) Application.Quit();
		return 0;
	}

	/// <summary>Carries out one command; false on quit.</summary>
	static bool Run(string line)
	{
		if (line.Length == 0 || line.StartsWith("#")) return true;
		string[] words = line.Split(' ', 2);
		string arg = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0])
		{
			case "click":
			case "down":
			case "up":
				GameObject go = GameObject.Find(arg);
				if (go == null)
				{
					Console.WriteLine("no active object " + arg);
					break;
				}
				if (words[0] != "up") Host.MouseDown(go);
				if (words[0] == "click") Host.RunFrame();
				if (words[0] != "down") Host.MouseUp(go);
				Host.Run(0.1f); // the few frames the game's messages take to go round
				break;
			case "wait":
				Host.Run(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
				break;
			case "key":
				Host.ReleaseKey(KeyCode.Escape);
				Host.Run(0.1f);
				break;
			case "gui":
				Host.ClickGuiButton(arg);
				Host.Run(0.1f);
				break;
			case "screen":
				Console.Write(Screen());
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("unknown command: " + line);
				break;
		}
		return true;
	}

	/// <summary>The texts in the main camera's view, one line per screen row, top to bottom.</summary>
	public static string Screen()
	{
		Camera camera = Camera.main;
		List<KeyValuePair<Vector3, string>> texts = new List<KeyValuePair<Vector3, string>>();
		foreach (TextMesh t in UnityEngine.Object.FindObjectsOfType<TextMesh>())
		{
			Renderer r = t.gameObject.renderer;
			if (r == null || !r.enabled || string.IsNullOrEmpty(t.text)) continue;
			Vector3 p = camera.WorldToScreenPoint(t.transform.position);
			if (p.x >= 0 && p.x <= UnityEngine.Screen.width && p.y >= 0 && p.y <= UnityEngine.Screen.height)
				texts.Add(new KeyValuePair<Vector3, string>(p, t.text.Replace("\n", " ")));
		}
		foreach (GUIText t in UnityEngine.Object.FindObjectsOfType<GUIText>())
		{
			Vector3 p = t.transform.position;
			if (!string.IsNullOrEmpty(t.text)) texts.Add(new KeyValuePair<Vector3, string>(new Vector3(p.x * UnityEngine.Screen.width, p.y * UnityEngine.Screen.height, 0), t.text));
		}
		string screen = "----- screen -----\n";
		List<KeyValuePair<Vector3, string>> row = new List<KeyValuePair<Vector3, string>>();
		foreach (KeyValuePair<Vector3, string> text in texts.OrderByDescending(t => t.Key.y))
		{
			// texts less than 0.45 world units apart in height stand in one row (cars stopped near a slot too)
			if (row.Count > 0 && row[0].Key.y - text.Key.y > UnityEngine.Screen.height * 0.045f)
			{
				screen += string.Join(" | ", row.OrderBy(t => t.Key.x).Select(t => t.Value)) + "\n";
				row.Clear();
			}
			row.Add(text);
		}
		if (row.Count > 0) screen += string.Join(" | ", row.OrderBy(t => t.Key.x).Select(t => t.Value)) + "\n";
		return screen + "------------------\n";
	}
}
