using System;
using System.Collections.Generic;
using UnityEngine;
using UnityStub;
using Xunit;

// Scene components that no script of the game drives, placed in a scene as a level designer would, and the input
// rules; they run on the engine stand-in in this test process (the only tests that do).
public class SceneTests
{
	/// <summary>
	/// Runs once for the class, so every test here shares one data folder and the resources in the
	/// build output.
	/// </summary>
	static SceneTests()
	{
		Engine.SetDataPath(Game.NewDataFolder());
		Engine.AddResourcesFolder(AppContext.BaseDirectory);
	}

	class Follower : IGameUI
	{
		public Vector3 position;

		public void PositionFromAnchor(Transform anchor)
		{
			position = anchor.position;
		}
	}

	static Sprite NewSprite()
	{
		return Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f), 32f);
	}

	/// <summary>
	/// The children are created with sprite renderers before T is added, so the component is added
	/// to an object whose parts already exist.
	/// </summary>
	static T Place<T>(string name, params string[] children) where T : Component
	{
		GameObject go = new GameObject(name);
		foreach (string child in children)
		{
			GameObject part = new GameObject(child);
			part.transform.parent = go.transform;
			part.AddComponent<SpriteRenderer>();
		}
		return go.AddComponent<T>();
	}

	static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			Engine.Frame();
		}
	}

	[Fact]
	public void ScrollingHousesGuiHelperAnchorsSplatsAndWarningsRunInAScene()
	{
		GameObject camera = new GameObject("MainCamera");
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0f, 0f, -10f);
		camera.AddComponent<Camera>();
		Transform start = new GameObject("ObjectStart").transform;
		Transform end = new GameObject("ObjectEnd").transform;
		start.localPosition = new Vector3(9.5f, 0f, 0f);
		end.localPosition = new Vector3(-10.5f, 0f, 0f);
		// Start and end are at x 9.5 and -10.5, which bound where the scrolling objects may be
		// found below.
		CouchGameManager.Instance.Init(5f, 2f, 2.5f, start, end);

		ScrollingHouse house = Place<ScrollingHouse>("House", "Top0", "GarageLeft1", "GarageRight2", "Bottom3");
		ScrollingBuilding building = Place<ScrollingBuilding>("Building", "Bottom0", "Top1");
		building.transform.localPosition = new Vector3(4f, 3f, 0f);
		GameUIAnchor anchor = Place<GameUIAnchor>("Anchor");
		anchor.transform.position = new Vector3(1f, 2f, 0f);
		Follower follower = new Follower();
		anchor.uiComponent = follower;
		SplatSprite splat = Place<SplatSprite>("Splat", "Splat");
		splat.gameObject.AddComponent<SpriteRenderer>();
		splat.splats = new List<Sprite> { NewSprite(), NewSprite() };
		ObstacleWarning warning = Place<ObstacleWarning>("Warning", "Preview");
		UIRoot uiRoot = Place<UIRoot>("UIRoot");
		Engine.LoadScene();

		Sprite top = NewSprite();
		house.m_speedScale = 1f;
		house.SetTop(top);
		house.SetBottom(NewSprite());
		house.SetGarage(NewSprite());
		house.Enable();
		building.m_speedScale = 1f;
		building.SetTop(NewSprite());
		building.Enable();
		// Enabling moves the building onto the slope at its own x of 4.
		Assert.Equal(CouchGameManager.Instance.GetSlopePosition(4f).y, building.transform.localPosition.y, 3);
		GameObject ended = null;
		warning.WarningEnded = go => ended = go;
		warning.obstacleSpawnTime = 2f;
		warning.speedScale = 1f;
		warning.Enable();
		GameObject preview = warning.transform.GetChild(0).gameObject;
		// The preview shows after 100 frames, hides after 8 more and shows again after another 8,
		// while the warning has not yet ended.
		Frames(100);
		Assert.True(preview.activeSelf);
		Frames(8);
		Assert.False(preview.activeSelf);
		Frames(8);
		Assert.True(preview.activeSelf && ended == null);

		foreach (ScrollingHouse scrolling in new ScrollingHouse[] { house, building })
		{
			Vector3 at = scrolling.transform.localPosition;
			Assert.InRange(at.x, -10.5f, 4f);
			Assert.Equal(CouchGameManager.Instance.GetSlopePosition(at.x).y, at.y, 3);
		}
		Assert.Same(top, house.transform.Find("CenteredContainer/Top0").GetComponent<SpriteRenderer>().sprite);
		Assert.Equal(anchor.transform.position, follower.position);
		Assert.Contains(splat.GetComponent<SpriteRenderer>().sprite, splat.splats);

		Vector3 point = new Vector3(2f, -1.5f, 0f);
		Vector2 gui = GUIHelper.GUICoordinateFromWorld(point);
		// One world unit is 72 GUI units about the centre (640, 360), with y flipped: (2, -1.5)
		// maps to (784, 468).
		Assert.Equal(new Vector2(640f + 2f * 72f, 360f - 1.5f * 72f), gui);
		Vector3 back = GUIHelper.WorldCoordinateFromGUI(gui.x, gui.y);
		Assert.Equal(point.x, back.x, 4);
		Assert.Equal(point.y, back.y, 4);
		Assert.Equal(new Vector2(0.5f, 0.5f), GUIHelper.ViewportCoordinateFromWorld(Vector3.zero));
		GUIHelper.Instance.Init(uiRoot);
		// Against the UI root, the anchor at (1, 2) maps one unit per unit about the same centre,
		// with y flipped, to (641, 358).
		Assert.Equal(new Vector2(641f, 358f), GUIHelper.GUICoordinateFromUIRoot(anchor.transform));

		Frames(20);
		Assert.Same(warning.gameObject, ended);
		Assert.False(warning.gameObject.activeSelf);
		// The reset and one frame destroy the splat; the test keeps its reference, so it compares
		// with == null, which sees the destroyed object, where Assert.Null would check only the
		// reference.
		CouchGameManager.Instance.GameReset();
		Frames(1);
		Assert.True(splat == null);
	}

	[Fact]
	public void AStickHeldPastItsThresholdStepsOnceForEveryCaller()
	{
		InputController.Init();
		int steps = 0;
		Engine.SetAxis("Horizontal", 0.9f);
		// Held at 0.9 for 30 frames, the stick steps NEXT exactly once, and a second query in the
		// same frame gives the same answer, so any number of callers may ask.
		for (int i = 0; i < 30; i++)
		{
			Engine.Frame();
			bool first = InputController.GetActionAxisTriggered(ActionCode.NEXT);
			Assert.Equal(first, InputController.GetActionAxisTriggered(ActionCode.NEXT));
			Assert.False(InputController.GetActionAxisTriggered(ActionCode.PREVIOUS));
			steps += first ? 1 : 0;
		}
		Assert.Equal(1, steps);
		// Flipping the stick to -0.9 steps PREVIOUS on the very next frame.
		Engine.SetAxis("Horizontal", -0.9f);
		Engine.Frame();
		Assert.True(InputController.GetActionAxisTriggered(ActionCode.PREVIOUS));
		Assert.False(InputController.GetActionAxisTriggered(ActionCode.NEXT));
	}
}
