/*
 * Kills every enemy each frame and records when new ones appear past x 39; appearances within a
 * second of the previous one count as the same wave.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class WaveTests : GameTest
{
	[Fact]
	public void WavesWaitBetweenTheLevelsMinAndMaxRepeatTimes()
	{
		Random.InitState(3);
		StartLevel(1);
		var waves = new List<float>();
		float last = -99;
		for (int frame = 0; frame < 90 * 60; frame++)
		{
			foreach (SceneItemBaseCtrl enemy in Units(true, 56))
			{
				if (enemy.currentPositionX > 39 && Time.time - last > 1)
					waves.Add(Time.time);
				last = enemy.currentPositionX > 39 ? Time.time : last;
				enemy.Kill();
			}
			Program.Wait(Program.FrameTime);
		}

		// Expects five waves, each gap between 12.45 and 18.55 s, and more than 1 s between the
		// shortest and longest gap, so the wait varies.
		Assert.Equal(5, waves.Count);
		var gaps = new List<float>();
		for (int i = 1; i < waves.Count; i++)
			gaps.Add(waves[i] - waves[i - 1]);
		Assert.All(gaps, gap => Assert.InRange(gap, 12.45f, 18.55f));
		gaps.Sort();
		Assert.True(gaps[3] - gaps[0] > 1, string.Join(" ", gaps));
	}
}
