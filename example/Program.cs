/*
 * Reads commands from the console, one per line, and drives the built scene with them: click
 * invokes a Button's onClick, tap and drag go through Input.SetMouse, wait runs frames, and show
 * prints the UI and the battlefield. Every acting command ends by calling PlayerLoop.Frame with
 * FrameTime one or more times, so game time only moves while commands run. Click and Show both use
 * PathOf and walk FindObjectsOfType<Button> in the same order, so the "#N" suffixes Show prints
 * are the ones Click accepts. Scene.Build must run first, because PathOf reads
 * WindowController.instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the game at 60 frames a second of game time and plays it through commands typed one a line.
/// </summary>
public static class Program
{
	public const float FrameTime = 1f / 60f;

	public static void Main()
	{
		Scene.Build();
		// The loop ends at end of input or on a line that is exactly "quit" once trimmed; "quit
		// now" still reaches Execute, which does nothing with it.
		for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
			Execute(line);
	}

	public static void Execute(string line)
	{
		// A null separator array splits on any whitespace and RemoveEmptyEntries drops the runs,
		// so "tap  10   20" gives three words.
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;
		// Only a missing word (IndexOutOfRangeException from words[n]) or an unparsable number
		// (FormatException) is caught here; any other exception propagates to the caller.
		try
		{
			switch (words[0])
			{
				case "click":
					// The path is cut from the trimmed line rather than taken from words, so names
					// containing spaces survive; Substring(5) skips "click".
					string path = line.Trim().Substring(5).Trim();
					if (!Click(path))
						Console.WriteLine("no clickable button at " + path);
					break;
				case "tap":
					Tap(Number(words[1]), Number(words[2]));
					break;
				case "drag":
					Drag(Number(words[1]), Number(words[2]), Number(words[3]), Number(words[4]));
					break;
				case "wait":
					Wait(Number(words[1]));
					break;
				case "show":
					Console.Write(Show());
					break;
				case "quit":
					break;
				default:
					Console.WriteLine("unknown command: " + line.Trim());
					break;
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
		{
			Console.WriteLine("bad arguments: " + line.Trim());
		}
	}

	/// <summary>
	/// InvariantCulture makes "1.5" parse as one and a half whatever the machine's locale.
	/// </summary>
	static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

	/// <summary>
	/// PATH#N clicks the N-th of the active buttons that share the path, in the order show lists them.
	/// </summary>
	public static bool Click(string path)
	{
		Button button = null;
		int hash = path.LastIndexOf('#'), n;
		// A '#' at index 0 or a non-numeric suffix falls through to GameObject.Find with the whole
		// text. For "Panel/ButtonX#2", n counts down from 2 and the second button whose path ends
		// in "/Panel/ButtonX" is picked. An N of 0 or less is already past zero after the first
		// decrement, so nothing is picked.
		if (hash > 0 && int.TryParse(path.Substring(hash + 1), out n))
		{
			// The "/" added to both sides makes the suffix match whole names, so "Ok" does not
			// match a button named "ButtonOk".
			foreach (Button candidate in UnityEngine.Object.FindObjectsOfType<Button>())
				if (("/" + PathOf(candidate.transform)).EndsWith("/" + path.Substring(0, hash)) && --n == 0)
					button = candidate;
		}
		else
		{
			GameObject target = GameObject.Find(path);
			button = target != null ? target.GetComponent<Button>() : null;
		}
		if (button == null || !button.isActiveAndEnabled || !button.interactable)
			return false;
		// A throwing listener is logged and the frame still runs, so one failing handler does not
		// stop the command stream.
		try { button.onClick.Invoke(); }
		catch (Exception e) { Debug.LogException(e); }
		PlayerLoop.Frame(FrameTime);
		return true;
	}

	public static void Tap(float x, float y)
	{
		// Press and release come on separate frames, so a tap takes two frames.
		Input.SetMouse(new Vector3(x, y, 0), true);
		PlayerLoop.Frame(FrameTime);
		Input.SetMouse(new Vector3(x, y, 0), false);
		PlayerLoop.Frame(FrameTime);
	}

	public static void Drag(float x1, float y1, float x2, float y2)
	{
		const int steps = 20;
		// i runs from 0 to 20 inclusive, giving 21 pressed positions. "drag 0 0 100 0" moves 5
		// units a frame and then releases on one more frame, 22 frames in all.
		for (int i = 0; i <= steps; i++)
		{
			Input.SetMouse(new Vector3(x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps, 0), true);
			PlayerLoop.Frame(FrameTime);
		}
		Input.SetMouse(new Vector3(x2, y2, 0), false);
		PlayerLoop.Frame(FrameTime);
	}

	public static void Wait(float seconds)
	{
		// Seconds are rounded to whole frames: wait 1 runs 60 frames, wait 0.01 rounds 0.6 up to
		// 1, and zero or a negative value runs none.
		for (int frames = Mathf.RoundToInt(seconds / FrameTime); frames > 0; frames--)
			PlayerLoop.Frame(FrameTime);
	}

	/// <summary>
	/// A line each: the active texts and buttons (paths GameObject.Find takes), the active scene items of
	/// both sides, then the money, the coins and the camera's x.
	/// </summary>
	public static string Show()
	{
		var screen = new StringBuilder();
		foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
			screen.AppendLine("text " + PathOf(text.transform) + ": " + text.text);
		var seen = new Dictionary<string, int>();
		foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
		{
			string path = PathOf(button.transform);
			// Counting per path prints duplicates as PATH, PATH#2, PATH#3 in FindObjectsOfType
			// order, the same order Click counts in.
			seen[path] = seen.TryGetValue(path, out int count) ? count + 1 : 1;
			TrenchActionButtonCtrl trench = button.GetComponent<TrenchActionButtonCtrl>();
			screen.AppendLine("button " + path + (seen[path] > 1 ? "#" + seen[path] : "") + (trench != null ? " (trench " + trench.trenchIndex + ")" : "")
				+ (button.interactable ? "" : " (not clickable)"));
		}

		SceneController scene = SceneController.instance;
		if (scene == null || scene.userUnitsPooler.pooledItems == null)
			return screen.ToString();
		Camera camera = Camera.main;
		foreach (SceneItemPooler pooler in new[] { scene.userUnitsPooler, scene.enemyUnitsPooler })
			foreach (SceneItemBaseCtrl item in pooler.pooledItems)
			{
				if (!item.gameObject.activeInHierarchy)
					continue;
				string state = item.RenderHelper.prefab != null ? item.RenderHelper.prefab._currentState.ToString() : "-";
				screen.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} x {3:0.0} screen x {4:0} hp {5} {6}",
					item.isEnemy ? "enemy" : "player", item.itemData.itemId, item.itemData.name, item.transform.position.x,
					camera.WorldToScreenPoint(item.transform.position).x, item.healthPoints, state));
			}
		screen.AppendLine(string.Format(CultureInfo.InvariantCulture, "money {0}/{1} coins {2} camera x {3:0.0}",
			scene.currentMoney, scene.moneyMax, scene.specialCoinCount, camera.transform.position.x));
		return screen.ToString();
	}

	static string PathOf(Transform t)
	{
		string path = t.name;
		// The walk stops below WindowController's Overlay, leaving the Overlay and its ancestors
		// out of the path; for objects outside it, the walk climbs to the scene root.
		for (Transform p = t.parent; p != null && p.gameObject != WindowController.instance.Overlay; p = p.parent)
			path = p.name + "/" + path;
		return path;
	}
}
