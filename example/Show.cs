// The host's `show` command: prints what the screen shows, one thing a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using Holoville.HOTween;
using UnityEngine;

public static class Show
{
	/// <summary>
	/// Prints in a fixed order: time, active screens, hud, hearts, message, couch, fan count, then
	/// the world. Each part appears only when its object is active in the hierarchy.
	/// </summary>
	public static void Print(GameScene scene)
	{
		CouchGameMain main = scene.main;

		Console.WriteLine("--- t=" + Number(Time.time));

		foreach (CouchGameScreen screen in scene.screens)
		{
			if (screen != null && screen.gameObject.activeInHierarchy)
			{
				Console.WriteLine(ScreenLine(screen));
			}
		}

		if (main.hud != null && main.hud.gameObject.activeInHierarchy)
		{
			// Prints the hud labels' text as shown, not the manager's numbers.
			Console.WriteLine("hud: score " + main.hud.m_playerScoreText.text + " fans " + main.hud.m_playerGirlsText.text);
		}

		if (main.lifeMeter != null && main.lifeMeter.gameObject.activeInHierarchy)
		{
			Console.WriteLine("hearts: " + HeartsShown(main.lifeMeter));
		}

		MessageManager messages = MessageManager.Instance;
		if (messages != null && messages.MessageVisible)
		{
			Console.WriteLine("message: " + Text(messages.m_messageText.text));
		}

		PlayerCouch couch = main.playerCouch;
		if (couch != null && couch.gameObject.activeInHierarchy)
		{
			Vector3 p = couch.transform.position;
			string state = couch.couch.isGrounded ? "grounded" : "airborne";
			Console.WriteLine("couch: x=" + Number(p.x) + " y=" + Number(p.y) + " " + state + " (" + couch.couchType + ")");
		}

		// && binds tighter than ||, so the line prints when either the hud or the couch is active.
		// The first number is the manager's total, and the bracket counts the active girls held by
		// a joint.
		if (main.hud != null && main.hud.gameObject.activeInHierarchy || couch != null && couch.gameObject.activeInHierarchy)
		{
			Console.WriteLine("fans: " + CouchGameManager.Instance.GirlsCollected + " (on the couch: " + GirlsOnCouch(scene).Count + ")");
		}

		PrintWorld(scene);
	}

	#region Screens

	// "screen Name: LABEL | LABEL  [selected: LABEL]"
	private static string ScreenLine(CouchGameScreen screen)
	{
		// Labels come in GetComponentsInChildren order, empty ones are skipped, and " -" stands in
		// when none are left. Each active input adds its value in quotes.
		StringBuilder line = new StringBuilder();
		line.Append("screen ").Append(screen.gameObject.name).Append(":");

		List<string> texts = new List<string>();
		foreach (UILabel label in screen.GetComponentsInChildren<UILabel>())
		{
			if (label.gameObject.activeInHierarchy && label.text.Length > 0)
			{
				texts.Add(Text(label.text));
			}
		}
		line.Append(texts.Count > 0 ? " " + string.Join(" | ", texts) : " -");

		foreach (UIInput input in screen.GetComponentsInChildren<UIInput>())
		{
			if (input.gameObject.activeInHierarchy)
			{
				line.Append("  [input: \"").Append(input.value).Append("\"]");
			}
		}

		// The buy screen shows its selected couch, marked locked when not purchased. Other screens
		// show the controller's current object, but only when the controller has at least one UI
		// object.
		CouchBuyScreen buyScreen = screen as CouchBuyScreen;
		if (buyScreen != null)
		{
			CouchPurchaseData selected = buyScreen.selectedCouchData;
			if (selected != null)
			{
				line.Append("  [selected: ").Append(selected.productName).Append(selected.isPurchased ? "" : " (locked)").Append("]");
			}
		}
		else
		{
			FireUIController controller = Controller(screen);
			if (controller != null && controller.uiObjects != null && controller.uiObjects.Length > 0)
			{
				line.Append("  [selected: ").Append(ButtonText(controller.currentFireUIObject)).Append("]");
			}
		}
		return line.ToString();
	}

	// The screen's own controller (a private [SerializeField] on most screens), else the one on its object
	private static FireUIController Controller(CouchGameScreen screen)
	{
		// The field is found by this exact name. A screen whose field is named differently
		// silently falls back to GetComponent.
		FieldInfo field = screen.GetType().GetField("m_fireUIController", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
		FireUIController controller = field != null ? field.GetValue(screen) as FireUIController : null;
		if (controller == null)
		{
			controller = screen.GetComponent<FireUIController>();
		}
		return controller;
	}

	private static string ButtonText(FireUIObject button)
	{
		UILabel label = button.GetComponent<UILabel>();
		if (label == null)
		{
			label = button.GetComponentInChildren<UILabel>();
		}
		// Looks for a label on the button itself, then the first one in its children. It falls
		// back to the object name when there is no label or the text is empty.
		return label != null && label.text.Length > 0 ? Text(label.text) : button.gameObject.name;
	}

	// Hearts on screen: active, not on their way out (LifeHeart.AnimateOut: "animate" on and tweening down)
	private static int HeartsShown(CouchLives lives)
	{
		// Null and inactive hearts are skipped. A heart counts as leaving only when "animate" is
		// on and a tween is running, so a heart whose tween has finished still counts as shown.
		int count = 0;
		foreach (LifeHeart heart in lives.hearts)
		{
			if (heart == null || !heart.gameObject.activeInHierarchy)
			{
				continue;
			}
			Animator animator = heart.GetComponentInChildren<Animator>();
			bool goingOut = animator != null && animator.GetBool("animate") && HOTween.IsTweening(heart.transform);
			if (!goingOut)
			{
				count++;
			}
		}
		return count;
	}

	#endregion

	#region World

	// The obstacles and girls on the road, left to right
	private static void PrintWorld(GameScene scene)
	{
		// Nothing is printed when there is no generator or it is inactive.
		if (scene.generator == null || !scene.generator.gameObject.activeInHierarchy)
		{
			return;
		}

		List<KeyValuePair<float, string>> lines = new List<KeyValuePair<float, string>>();
		foreach (PlayerObstacleBase obstacle in scene.generator.GetComponentsInChildren<PlayerObstacleBase>())
		{
			if (!obstacle.gameObject.activeInHierarchy || !obstacle.IsActive)
			{
				continue;
			}

			GirlObject girl = obstacle as GirlObject;
			if (girl != null)
			{
				// A fan is a ragdoll held by the couch (or let go at the game's end): her torso says where she is
				Rigidbody2D torso = girl.parts[0].rigidbody2D;
				bool ragdoll = torso != null && !torso.isKinematic;
				bool onCouch = girl.attachmentJoint != null;
				Vector3 p = ragdoll ? girl.parts[0].transform.position : girl.transform.position;
				// A joint wins over the ragdoll test, so an attached girl prints "on the couch"
				// even while her body is not kinematic.
				string state = onCouch ? " on the couch" : (ragdoll ? " thrown off" : "");
				lines.Add(new KeyValuePair<float, string>(p.x, "girl " + girl.gameObject.name + " x=" + Number(p.x) + " y=" + Number(p.y) + state));
			}
			else
			{
				Vector3 p = obstacle.transform.position;
				lines.Add(new KeyValuePair<float, string>(p.x, "obstacle " + obstacle.gameObject.name + " x=" + Number(p.x) + " y=" + Number(p.y)));
			}
		}

		// Sorted by x, and by the line's text when x ties, so the output order is the same from
		// run to run.
		lines.Sort((a, b) => a.Key != b.Key ? a.Key.CompareTo(b.Key) : string.CompareOrdinal(a.Value, b.Value));
		foreach (KeyValuePair<float, string> line in lines)
		{
			Console.WriteLine(line.Value);
		}
	}

	/// <summary>
	/// Uses the same filters as PrintWorld but does not check whether the generator is active. With
	/// no generator it returns an empty list.
	/// </summary>
	private static List<GirlObject> GirlsOnCouch(GameScene scene)
	{
		List<GirlObject> girls = new List<GirlObject>();
		if (scene.generator == null)
		{
			return girls;
		}
		foreach (GirlObject girl in scene.generator.GetComponentsInChildren<GirlObject>())
		{
			if (girl.gameObject.activeInHierarchy && girl.IsActive && girl.attachmentJoint != null)
			{
				girls.Add(girl);
			}
		}
		return girls;
	}

	#endregion

	#region Formatting

	// A label's text on one line
	private static string Text(string text)
	{
		// Splits on CR and LF, drops the empty pieces and joins with spaces, so "A\r\n\r\nB"
		// becomes "A B".
		string[] lines = text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
		return string.Join(" ", lines).Trim();
	}

	private static string Number(float value)
	{
		// Values within 0.005 of zero print as 0.00, so -0.003 does not show a signed zero. Other
		// values round to two places, so 1.234 prints as 1.23.
		if (Math.Abs(value) < 0.005f)
		{
			value = 0f;
		}
		return value.ToString("0.00", CultureInfo.InvariantCulture);
	}

	#endregion
}
