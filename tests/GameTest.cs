using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a fresh engine and its own PlayerPrefs file; Build() then makes the game through
/// example's Scene, as the program does. Exceptions the game logs fail the test.
/// </summary>
public abstract class GameTest : IDisposable
{
	public const string Overlay = "GameOverlayWindow(Clone)/";
	public const string Bottom = Overlay + "BottomContainer/";
	public const string Boosters = Overlay + "BoosterPackPanel/";

	readonly string _prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
	protected readonly List<string> Exceptions = new List<string>();

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", _prefs);
		PlayerLoop.Reset();
		Application.logMessageReceived += _OnLog;
	}

	void _OnLog(string condition, string stackTrace, LogType type)
	{
		if (type == LogType.Exception)
			Exceptions.Add(condition + "\n" + stackTrace);
	}

	public virtual void Dispose()
	{
		Application.logMessageReceived -= _OnLog;
		PlayerLoop.Reset();
		File.Delete(_prefs);
		Assert.Empty(Exceptions);
	}

	/// <summary>
	/// Builds the game and waits past the company logo and the splash to the main menu.
	/// </summary>
	protected static void Start()
	{
		Scene.Build();
		Program.Wait(3.5f);
	}

	/// <summary>
	/// Starts the game with the tutorials marked played, then opens the level from the levels window.
	/// </summary>
	protected static void StartLevel(int level, bool withTutorials = false)
	{
		if (!withTutorials)
			foreach (int tutorial in new[] { 112, 117, 118 })
				PlayerPrefs.SetInt("tutorial_" + tutorial, 1);
		Start();
		Click("MainMenuWindow(Clone)/ButtonPlay");
		Click("LevelsWindow(Clone)/LevelsContainer/ButtonLevel" + level);
	}

	protected static void Click(string path)
	{
		Assert.True(Program.Click(path), "no clickable button at " + path);
	}

	protected static bool IsShown(string path)
	{
		return GameObject.Find(path) != null;
	}

	protected static List<SceneItemBaseCtrl> Units(bool enemy, int itemId)
	{
		var units = new List<SceneItemBaseCtrl>();
		SceneItemPooler pooler = enemy ? SceneController.instance.enemyUnitsPooler : SceneController.instance.userUnitsPooler;
		foreach (SceneItemBaseCtrl item in pooler.pooledItems)
			if (item.gameObject.activeInHierarchy && item.itemData.itemId == itemId)
				units.Add(item);
		return units;
	}
}
