using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in keeps static state: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Records every message the bus delivers to it, with its number if it has one.</summary>
public class Recorder : MsgReceiver
{
	public List<string> messages = new List<string>();

	void Start()
	{
		PostMan.Register(this);
	}

	public override bool OnMessage(Msg msg)
	{
		messages.Add(msg.info_int == 0 ? msg.type : msg.type + " " + msg.info_int);
		return false;
	}
}

/// <summary>A fresh stand-in for each test, the game's scene as the example builds it, and what it printed.</summary>
public abstract class SceneTest : IDisposable
{
	readonly TextWriter stdout = Console.Out;
	protected readonly StringWriter output = new StringWriter();
	protected readonly string prefs = Path.Combine(Path.GetTempPath(), "slot-test-" + Guid.NewGuid() + ".txt");
	protected Recorder recorder;

	protected SceneTest()
	{
		Host.Reset();
		Console.SetOut(output);
		Host.SetPrefsFile(prefs);
	}

	/// <summary>Loads the scene and lets the start-up (fade and intro spin) run out.</summary>
	protected void Load(float seconds = 12f)
	{
		Scene.Load();
		recorder = new GameObject("recorder").AddComponent<Recorder>();
		Host.Run(seconds);
	}

	/// <summary>Reloads the scene from the saved prefs, as a second run of the program.</summary>
	protected void Restart(float seconds = 12f)
	{
		Application.Quit();
		Host.Reset();
		Host.SetPrefsFile(prefs);
		Load(seconds);
	}

	protected static T Find<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	protected static Data Data
	{
		get { return Find<Data>(); }
	}

	protected static void Click(string name)
	{
		GameObject go = GameObject.Find(name);
		Assert.True(go != null, "no active object " + name);
		Host.MouseDown(go);
		Host.RunFrame();
		Host.MouseUp(go);
		Host.RunFrame();
	}

	/// <summary>Holds the start button for a second and lets the round run out.</summary>
	protected void Spin(float seconds = 12f)
	{
		GameObject start = GameObject.Find("StartButton");
		Host.MouseDown(start);
		Host.Run(1f);
		Host.MouseUp(start);
		Host.Run(seconds);
	}

	/// <summary>Puts these symbol types in a row of win fields (0 = the first row), reel by reel.</summary>
	protected static void Arrange(int row, params string[] symbols)
	{
		foreach (Symbol symbol in UnityEngine.Object.FindObjectsOfType<Symbol>())
		{
			if (symbol.localId == row) symbol.SetSymbolType(symbols[symbol.reelID]);
		}
	}

	/// <summary>All nine win fields without a win on any line, a joker or a wild.</summary>
	protected static void ArrangeNoWin()
	{
		for (int row = 0; row < 3; row++) Arrange(row, "erdbeere", "banane", "orange");
	}

	/// <summary>Ends a spin with the reels as they stand: win fields, bonus checks, bet lines.</summary>
	protected static void FinishSpin(float seconds = 6f)
	{
		PostMan.SendMessage("AllSpinFinished");
		Host.Run(seconds);
	}

	protected string Screen()
	{
		return Program.Screen();
	}

	public void Dispose()
	{
		Console.SetOut(stdout);
		File.Delete(prefs);
	}
}
