/*
 * Drives effect and UI scripts through simulated frames. Make puts a component on an inactive
 * object so the test can set its fields before activation. One test times auto-stop,
 * self-deletion, translation, orbiting and random rotation. The other starts a level and checks
 * the camera size, the FPS counter, the money filler bar and the machine gunner's poses.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EffectTests : GameTest
{
	static T Make<T>(Action<T> setup) where T : Component
	{
		var node = new GameObject(typeof(T).Name);
		// The object stays inactive while setup runs, so code that runs on activation sees the
		// configured fields.
		node.SetActive(false);
		T component = node.AddComponent<T>();
		setup(component);
		node.SetActive(true);
		return component;
	}

	[Fact]
	public void EffectsStopDestroyMoveOrbitAndTurnWithinTheirBounds()
	{
		ParticleSystem particles = null;
		CFX_Demo_Translate move = null;
		Make<CFX_AutoStopLoopedEffect>(stop =>
		{
			stop.effectDuration = 0.5f;
			move = stop.gameObject.AddComponent<CFX_Demo_Translate>();
			move.speed = 2;
			// The particle system is read from the auto-stop object itself, so stopping it can be
			// checked through isPlaying.
			particles = stop.GetComponent<ParticleSystem>();
		});
		particles.Play();
		WFX_Demo_DeleteAfterDelay doomed = Make<WFX_Demo_DeleteAfterDelay>(d => d.delay = 0.5f);
		CFX_Demo_RotateCamera orbit = Make<CFX_Demo_RotateCamera>(r =>
		{
			r.rotationCenter = new GameObject("Centre").transform;
			r.rotationCenter.position = new Vector3(1, 0, 0);
			r.transform.position = new Vector3(5, 2, 0);
			r.speed = 90;
		});
		// A fixed seed makes the five random rotations repeatable from run to run.
		UnityEngine.Random.InitState(3);
		for (int i = 0; i < 5; i++)
		{
			Vector3 angles = Make<CFX_Demo_RandomDir>(r => { r.min = new Vector3(10, 20, 30); r.max = new Vector3(15, 25, 35); }).transform.eulerAngles;
			// Each angle must lie within its min..max, with 0.01 of slack for float error in the
			// Euler-to-eulerAngles round trip.
			Assert.InRange(angles.x, 9.99f, 15.01f);
			Assert.InRange(angles.y, 19.99f, 25.01f);
			Assert.InRange(angles.z, 29.99f, 35.01f);
		}

		// At 0.45 s the 0.5 s effect duration and the 0.5 s delay have not run out, and the
		// translator at speed 2 has moved about 2 × 0.45 = 0.9 along z.
		Program.Wait(0.45f);
		Assert.True(particles.isPlaying && move.enabled && doomed != null);
		Assert.InRange(move.transform.position.z, 0.85f, 0.95f);
		Program.Wait(0.1f);
		// After 0.55 s the auto-stop has stopped the particles and disabled the translator, and
		// the delayed object is gone, so the test compares it to null.
		Assert.False(particles.isPlaying || move.enabled);
		Assert.True(doomed == null);
		Program.Wait(0.45f);
		// The translator stopped at about 0.5 s, so z stays near 2 × 0.5 = 1.0 instead of reaching
		// 2.0 after the full 1 s.
		Assert.InRange(move.transform.position.z, 0.95f, 1.01f);
		Vector3 orbited = orbit.transform.position;
		// The orbit starts at (5,2,0), 4 units from the centre (1,0,0) in the xz plane. After 0.45
		// + 0.1 + 0.45 = 1 s at 90°/s it has turned a quarter turn, to (1,2,-4), with y unchanged.
		Assert.Equal(1f, orbited.x, 3);
		Assert.Equal(2f, orbited.y, 3);
		Assert.Equal(-4f, orbited.z, 3);
	}

	[Fact]
	public void CameraSizeFpsCounterMoneyFillerAndMachineGunPosesFollowTheGame()
	{
		string env = __Config.env;
		try
		{
			// The development env makes the FPS counter visible. The finally block restores the
			// old env so that other tests and the rebuild below see it.
			__Config.env = "development";
			StartLevel(1);
			Assert.True(UIController.instance.FPSCounter.activeSelf);
			Assert.Equal("60", UIController.instance.FPSCounter.GetComponent<Text>().text);
		}
		finally
		{
			__Config.env = env;
		}
		Assert.Equal(5.625f, Camera.main.orthographicSize);
		SceneController scene = SceneController.instance;
		RectTransform filler = (RectTransform)GameObject.Find(Overlay + "MoneyPanel/Filler").transform;
		scene.currentMoney = scene.moneyMax * 2 / 5;
		PlayerLoop.Frame(Program.FrameTime);
		// The filler width is proportional to currentMoney / moneyMax. Two fifths gives 90, so the
		// full bar is 225, and three times the max stays capped at 225.
		Assert.Equal(90f, filler.sizeDelta.x);
		scene.currentMoney = 3 * scene.moneyMax;
		PlayerLoop.Frame(Program.FrameTime);
		Assert.Equal(225f, filler.sizeDelta.x);

		Click(Bottom + "ButtonMachineGunGuy");
		// Pressing the button spawns a unit with id 59, and the test reads its MachineGunCtrl.
		MachineGunCtrl gun = Units(false, 59)[0].GetComponentInChildren<MachineGunCtrl>();
		// The new gunner starts in its running pose, and after 3 s it has settled into the aiming
		// pose.
		Assert.Equal(gun.runningPosition, gun.transform.localPosition);
		Program.Wait(3);
		Assert.Equal(gun.aimingPosition, gun.transform.localPosition);

		// Resetting the loop and rebuilding the scene under the restored env shows the counter
		// switched off outside development.
		PlayerLoop.Reset();
		Scene.Build();
		Assert.False(UIController.instance.FPSCounter.activeSelf);
	}
}
