/*
 * Tests the small scene components one at a time, mostly in scenes of one or two objects and a few
 * in the loaded example scene. Each test builds the objects, runs a frame so Start and Awake run,
 * and checks what the component changed. Debug.isDebugBuild is set in some tests to take both
 * branches of components that behave differently in debug builds. The trigger test swaps
 * Console.Error for a StringWriter and restores it in a finally block, so a failing assertion
 * cannot leave the error stream redirected.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The small scene components, each in a small scene of its own or in the example's scene.</summary>
public class ComponentsTest : SceneTest
{
	[Fact]
	public void PopupWindowReportsItsClosingOnOkAndGoes()
	{
		PostMan.Start();
		recorder = new GameObject("recorder").AddComponent<Recorder>();
		Camera camera = Scene.Obj("Main Camera", null, 0f, 0f, -10f).AddComponent<Camera>();
		PopupWindow popup = new GameObject("popup").AddComponent<PopupWindow>();
		// Init is given the camera and the text; the recorder must exist first so that it gets
		// NewPopupWindow.
		popup.Init(camera, "Welcome");
		Host.RunFrame();
		Host.ClickGuiButton("OK");
		Host.RunFrame();
		PostMan.Update();
		Assert.Equal(new[] { "NewPopupWindow", "PopupWindowClosed" }, recorder.messages);
		// Unity's overloaded equality makes a destroyed component compare equal to null, so this
		// checks that the popup object was destroyed.
		Assert.True(popup == null);
	}

	[Fact]
	public void TurnOffAndTurnOnMeshRendererSetTheRendererAtStart()
	{
		Renderer shown = Scene.Shape("shown", null, 0f, 0f).renderer, hidden = Scene.Shape("hidden", null, 0f, 0f).renderer;
		hidden.enabled = false;
		shown.gameObject.AddComponent<TurnOffMeshRenderer>();
		hidden.gameObject.AddComponent<TurnOnMeshRenderer>();
		Host.RunFrame();
		Assert.False(shown.enabled);
		Assert.True(hidden.enabled);
		// Only the renderer is switched off; the object itself stays active.
		Assert.True(shown.gameObject.activeSelf);
	}

	[Fact]
	public void AssignMaterialGivesTheMaterialToTheChildrenWithTheName()
	{
		// The objects are built between BeginScene and WakeScene so the component's fields are set
		// before its start-up code runs.
		Host.BeginScene();
		GameObject kart = new GameObject("kart");
		Renderer body = Scene.Shape("kartBody", kart.transform, 0f, 0f).renderer, wheel = Scene.Shape("wheel", kart.transform, 0f, 0f).renderer;
		Material gold = Scene.Shape("goldSample", null, 0f, 0f).renderer.material;
		gold.name = "gold";
		AssignMaterial assign = kart.AddComponent<AssignMaterial>();
		assign.newMaterial = gold;
		// Only kartBody, whose name includes Body, gets the gold material; wheel keeps the default
		// material.
		assign.objectName = "Body";
		Host.WakeScene();
		Assert.Equal("gold", body.material.name);
		Assert.Equal("Default-Material", wheel.material.name);
	}

	[Fact]
	public void DisableOnPublishingTurnsItsObjectOffUnlessDebug()
	{
		GameObject release = new GameObject("debugPanel");
		release.AddComponent<DisableOnPublishing>();
		Host.RunFrame();
		Assert.False(release.activeSelf);
		// The flag is set before the second object exists, so only that object's start-up sees a
		// debug build.
		Debug.isDebugBuild = true;
		GameObject debug = new GameObject("debugPanel");
		debug.AddComponent<DisableOnPublishing>();
		Host.RunFrame();
		Assert.True(debug.activeSelf);
	}

	[Fact]
	public void ShowSizeShowsTheRendererSize()
	{
		GameObject go = Scene.Shape("sign", null, 0f, 0f);
		go.transform.localScale = new Vector3(2f, 3f, 1f);
		ShowSize show = go.AddComponent<ShowSize>();
		Host.RunFrame();
		// The reported size equals the scale, so the shape's unscaled bounds are one unit on each
		// side.
		Assert.Equal(new Vector3(2f, 3f, 1f), show.size);
	}

	[Fact]
	public void FieldHelperTakesItsAngleToTheHelperAndItsIndexesFromItsName()
	{
		// The helper is left at the origin, so the field at (0, 5) lies straight above it at 90
		// degrees.
		new GameObject("winkelHelper");
		FieldHelper field = Scene.Obj("winfield0102", null, 0f, 5f, -2f).AddComponent<FieldHelper>();
		Host.RunFrame();
		Assert.Equal(90f, field.winkel, 3);
		Assert.Equal(1, field.rowIndex);
		// The name winfield0102 is read as row 01 and reel 02.
		Assert.Equal(2, field.reelIndex);
	}

	[Fact]
	public void NewAngleShowsTheAngleFromTheFirstSlot()
	{
		Load(1f);
		NewAngle needle = new GameObject("needle").AddComponent<NewAngle>();
		needle.angleText = Scene.Text("angleText", null, "", 0f, 0f);
		needle.transform.eulerAngles = new Vector3(0f, 120f, 0f);
		Host.RunFrame();
		// Both readings fit the needle's y angle minus 105, wrapped into 0 to 360: 120 gives 15,
		// and 30 gives -75, which wraps to 285.
		Assert.Equal(15f, float.Parse(needle.angleText.text, CultureInfo.InvariantCulture), 3);
		needle.transform.eulerAngles = new Vector3(0f, 30f, 0f);
		Host.RunFrame();
		Assert.Equal(285f, float.Parse(needle.angleText.text, CultureInfo.InvariantCulture), 3);
	}

	[Fact]
	public void ScatterCountsTheJokersInTheWinFields()
	{
		Load();
		Arrange(0, "joker", "banane", "joker");
		Arrange(1, "kirsche", "joker", "orange");
		Arrange(2, "banane", "erdbeere", "kirsche");
		FinishSpin(1f);
		// Three jokers lie in the win fields: two on reel 0 and one on reel 1.
		Assert.Equal(3, new GameObject("scatter").AddComponent<Scatter>().CheckWin());
	}

	[Fact]
	public void TriggerTestLogsContactsInDebugBuildsOnly()
	{
		TextWriter stderr = Console.Error;
		StringWriter log = new StringWriter();
		Console.SetError(log);
		try
		{
			GameObject car = new GameObject("car");
			car.AddComponent<TriggerTest>();
			CircleCollider2D field = new GameObject("forceField").AddComponent<CircleCollider2D>();
			car.SendMessage("OnTriggerEnter2D", field);
			// Outside a debug build nothing is written to the error stream.
			Assert.Equal("", log.ToString());
			Debug.isDebugBuild = true;
			car.SendMessage("OnTriggerEnter2D", field);
			car.SendMessage("OnTriggerExit2D", field);
		}
		finally
		{
			Console.SetError(stderr);
		}
		// Carriage returns are stripped so the comparison holds with either line ending.
		Assert.Equal("car ... touches forceField\ncar ... exits from forceField\n", log.ToString().Replace("\r", ""));
	}
}
