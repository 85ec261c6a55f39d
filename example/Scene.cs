/*
 * Assembles the game's objects in code. A hidden "Prefabs" root holds templates that are cloned
 * later, and each scene root is created inactive, filled in, and switched on at the end. Build
 * calls BuildWindows and BuildOverlay from the other parts of this class, then makes the stages,
 * render prefabs, particles, sounds and the unit template. The helpers Node, At, Label and
 * ButtonNode create every object, so the names set here become the paths that Program's click and
 * show use.
 */
using System.Collections.Generic;
using DragonBones;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds what the game's scene and prefabs hold, as the editor would have saved them, with blank art.
/// World: the player's StartPoint at x -6, trenches every 8 units from x 0 to 32, the enemy's EndPoint at 40;
/// the camera shows 20 units across and pans between x -10 and 42.
/// </summary>
public static partial class Scene
{
	public static void Build()
	{
		var roots = new List<GameObject>();
		Transform prefabs = Node("Prefabs", null).transform;
		// Deactivating this root before anything is added keeps every template below it inactive
		// in the hierarchy, so Awake and Update never run on the templates themselves.
		prefabs.gameObject.SetActive(false);

		GameObject cameraObject = Root("Main Camera", roots);
		Camera camera = cameraObject.AddComponent<Camera>();
		ScaleWidthCamera scaleWidth = cameraObject.AddComponent<ScaleWidthCamera>();
		scaleWidth.camera = camera;
		// 2000 pixels at 100 pixels per unit gives a width of 20 units.
		scaleWidth.targetWidth = 2000;
		scaleWidth.pixelsToUnits = 100;

		CameraController cameraController = Root("CameraController", roots).AddComponent<CameraController>();
		cameraController.MainCamera = camera;
		cameraController.EventSystem = cameraController.gameObject.AddComponent<EventSystem>();

		Root("Main", roots).AddComponent<Main>();

		GameObject uiObject = Root("UI", roots);
		UIController ui = uiObject.AddComponent<UIController>();
		ui.Design = Node("Design", uiObject.transform);
		uiObject.AddComponent<WindowController>().Overlay = Node("Overlay", uiObject.transform);
		ui.MessageLogContainer = Node("MessageLogContainer", uiObject.transform);
		ui.FPSCounter = Node("FPSCounter", uiObject.transform);
		ui.FPSCounter.AddComponent<FPSCounter>().FPS = ui.FPSCounter.AddComponent<Text>();
		BuildWindows(prefabs, ui);
		BuildOverlay(prefabs, ui);

		GameObject sceneObject = Root("SceneController", roots);
		SceneController scene = sceneObject.AddComponent<SceneController>();
		scene.Design = Node("Design", sceneObject.transform);
		scene.StageContainer = Node("StageContainer", sceneObject.transform);
		scene.SceneItemContainer = Node("SceneItemContainer", sceneObject.transform);
		scene.ParticlesContainer = Node("ParticlesContainer", sceneObject.transform);
		scene.stagePrefabs = new[] { Stage(prefabs, "Stage1", false, false), Stage(prefabs, "Stage2", true, false), Stage(prefabs, "Stage3", false, true) };
		scene.sceneItemPrefabs = RenderPrefabs(prefabs);
		scene.particles = Particles(prefabs);
		string[] sounds = { "whistle", "war_horn", "artillery_hit", "bgm", "rifle_shot", "machine_gun", "flamethrower", "deploy" };
		scene.sounds = new AudioClip[sounds.Length];
		for (int i = 0; i < sounds.Length; i++)
			scene.sounds[i] = AudioClip.Create(sounds[i], sounds[i] == "bgm" ? 44100 * 60 : 22050, 1, 44100, false);
		scene.SceneItemBase = SceneItem(prefabs);
		// Both poolers clone the same template with 40 slots each, and Program.Show reads
		// pooledItems from both.
		scene.userUnitsPooler = new SceneItemPooler { itemToPool = scene.SceneItemBase, amountToPool = 40 };
		scene.enemyUnitsPooler = new SceneItemPooler { itemToPool = scene.SceneItemBase, amountToPool = 40 };

		GameObject soundObject = Root("SoundController", roots);
		GameObject listener = Node("AudioListener", soundObject.transform);
		listener.AddComponent<AudioListener>();
		soundObject.AddComponent<SoundController>().AudioListenerObject = listener;
		Root("TutorialController", roots).AddComponent<TutorialController>();
		Root("AdController", roots).AddComponent<AdController>();

		// Activation follows list order, so the camera, camera controller, Main, UI,
		// SceneController, SoundController, TutorialController and AdController wake in that
		// order, after every reference above has been assigned.
		foreach (GameObject root in roots)
			root.SetActive(true);
	}

	static GameObject Root(string name, List<GameObject> roots)
	{
		GameObject root = Node(name, null);
		// The root stays inactive until Build's last loop, so its fields can be set before its
		// components wake.
		root.SetActive(false);
		roots.Add(root);
		return root;
	}

	static Transform At(string name, Transform parent, float x, float y)
	{
		Transform node = Node(name, parent).transform;
		// Node parents without keeping world position, so the node starts at its parent's origin
		// and this sets its offset from there.
		node.localPosition = new Vector3(x, y, 0);
		return node;
	}

	/// <summary>
	/// Stage3 holds the gas attack and the bunker, Stage2 the enemy artillery.
	/// </summary>
	static GameObject Stage(Transform prefabs, string name, bool artillery, bool gasAndBunker)
	{
		GameObject stageObject = Node(name, prefabs);
		Transform t = stageObject.transform;
		StageItemBaseCtrl stage = stageObject.AddComponent<StageItemBaseCtrl>();
		// BG at x 16, y 3 sits midway between the first and last trenches at 0 and 32.
		stage.BG = At("BG", t, 16, 3);
		float[] velocities = { 0.9f, 0.6f, 0.3f };
		stage.ParallaxLayers = new ParallaxLayerCtrl[velocities.Length];
		for (int i = 0; i < velocities.Length; i++)
		{
			// Three layers are stacked under BG at y 2, 1 and 0, paired by index with relative
			// velocities 0.9, 0.6 and 0.3.
			stage.ParallaxLayers[i] = At("ParallaxLayer" + i, stage.BG, 0, 2 - i).gameObject.AddComponent<ParallaxLayerCtrl>();
			stage.ParallaxLayers[i].relativeVelocity = velocities[i];
		}

		WaypointsHelperCtrl waypoints = Node("Waypoints", t).AddComponent<WaypointsHelperCtrl>();
		stage.WaypointsHelper = waypoints;
		waypoints.StartPoint = At("StartPoint", waypoints.transform, -6, 0);
		waypoints.EndPoint = At("EndPoint", waypoints.transform, 40, 0);
		waypoints.Points = new Transform[11];
		waypoints.Trenches = new Transform[5];
		// Eleven points at x = -4 + 4i alternate with trenches. Even i gives Point0 at -4, Point2
		// at 4 and so on up to Point10 at 36; odd i gives Trench0 at 0 through Trench4 at 32,
		// since i / 2 yields 0 to 4. Trenches holds the same transforms as those odd Points, so
		// the two arrays must change together.
		for (int i = 0; i < waypoints.Points.Length; i++)
		{
			bool trench = i % 2 == 1;
			waypoints.Points[i] = At(trench ? "Trench" + i / 2 : "Point" + i, waypoints.transform, -4 + 4 * i, 0);
			if (trench)
				waypoints.Trenches[i / 2] = waypoints.Points[i];
		}

		stage.CameraClampLeft = At("CameraClampLeft", t, -10, 0);
		stage.CameraClampRight = At("CameraClampRight", t, 42, 0);
		stage.GroundLevel = At("GroundLevel", t, 0, 0);
		GameObject ground = Node("Ground", t);
		// NameToLayer returns -1 for an unknown name, so the project must define a
		// "RaycastCollider" layer.
		ground.layer = LayerMask.NameToLayer("RaycastCollider");
		BoxCollider collider = ground.AddComponent<BoxCollider>();
		collider.center = new Vector3(16, 3, 0);
		// In the stage's space the box spans x -44 to 76 and y -17 to 23, wider than the camera
		// clamp range of -10 to 42.
		collider.size = new Vector3(120, 40, 1);

		// Every stage gets a GasStation place at x 38 that becomes stage.GasStation. Only with
		// gasAndBunker does it carry the GAS id; other stages get -1 cast to the enum. The
		// instantiation times passed are 10 for the gas station, 3 for artillery and 0 for the
		// bunker.
		stage.GasStation = AttackBuilding(t, "GasStation", 38, gasAndBunker ? Data.SceneItemIDs.GAS : (Data.SceneItemIDs)(-1), 10);
		if (artillery)
			AttackBuilding(t, "EnemyArtillery", 38, Data.SceneItemIDs.ARTILLERY, 3);
		if (gasAndBunker)
			AttackBuilding(t, "Bunker", 36, Data.SceneItemIDs.BUNKER, 0);
		return stageObject;
	}

	static Transform AttackBuilding(Transform stage, string name, float x, Data.SceneItemIDs id, float time)
	{
		Transform place = At(name, stage, x, 0);
		AttackBuildingInstantiatorCtrl instantiator = place.gameObject.AddComponent<AttackBuildingInstantiatorCtrl>();
		instantiator.buildingId = (int)id;
		instantiator.instantiationTime = time;
		return place;
	}

	static SceneItemBaseCtrl SceneItem(Transform prefabs)
	{
		GameObject itemObject = Node("SceneItem", prefabs);
		// SceneItemBaseCtrl and its three helpers share one object, and the art goes under
		// RenderContainer.
		SceneItemBaseCtrl item = itemObject.AddComponent<SceneItemBaseCtrl>();
		item.RenderContainer = Node("RenderContainer", itemObject.transform).transform;
		item.RenderHelper = itemObject.AddComponent<SceneItemRenderHelperCtrl>();
		item.WalkHelper = itemObject.AddComponent<SceneItemWalkHelperCtrl>();
		item.AttackHelper = itemObject.AddComponent<SceneItemAttackHelperCtrl>();
		return item;
	}

	static SceneItemPrefabCtrl[] RenderPrefabs(Transform prefabs)
	{
		SceneItemPrefabCtrl soldier = Render<SceneItemPrefabCtrl>(prefabs, "SoldierPrefab");
		// Only the soldier's armature gets an ArmatureOptimizer.
		soldier.Armature.gameObject.AddComponent<ArmatureOptimizer>();

		SceneItemPrefabCtrl machineGunGuy = Render<SceneItemPrefabCtrl>(prefabs, "MachineGunGuyPrefab");
		MachineGunCtrl machineGun = Node("MachineGun", machineGunGuy.transform).AddComponent<MachineGunCtrl>();
		machineGun.runningPosition = new Vector3(0.2f, 0.8f, 0);
		machineGun.aimingPosition = new Vector3(0.4f, 0.5f, 0);

		ArtilleryPrefabCtrl artillery = Render<ArtilleryPrefabCtrl>(prefabs, "ArtilleryPrefab");
		artillery.Projectile = Node("Projectile", artillery.transform);
		artillery.Projectile.SetActive(false);
		// These positions are local to the artillery prefab: launch point at (1, 1), target 8
		// units ahead on the ground, controller spot one unit behind.
		artillery.ProjectileStartPosition = At("ProjectileStartPosition", artillery.transform, 1, 1);
		artillery.TargetPosition = At("TargetPosition", artillery.transform, 8, 0);
		artillery.ArtilleryControllerPosition = At("ArtilleryControllerPosition", artillery.transform, -1, 0);
		artillery.Particle = Node("Particle", artillery.transform);
		artillery.Particle.AddComponent<ParticleSystem>();
		artillery.speed = 12;
		artillery.arcHeight = 4;

		GasPrefabCtrl gas = Render<GasPrefabCtrl>(prefabs, "GasPrefab");
		gas.Particle = Node("Particle", gas.transform);
		gas.Particle.AddComponent<ParticleSystem>();
		gas.Particle.SetActive(false);

		SackMGGuyPrefabCtrl bunker = Render<SackMGGuyPrefabCtrl>(prefabs, "BunkerPrefab");
		bunker.SackMGGuyControllerPosition = At("SackMGGuyControllerPosition", bunker.transform, -0.5f, 0);

		// SceneController receives the prefabs in this order: soldier, officer, sniper, machine
		// gunner, flamethrower, gas, artillery, bunker, shell.
		return new[] { soldier, Render<SceneItemPrefabCtrl>(prefabs, "OfficerPrefab"), Render<SceneItemPrefabCtrl>(prefabs, "SniperPrefab"), machineGunGuy,
			Render<SceneItemPrefabCtrl>(prefabs, "FlamethrowerPrefab"), gas, artillery, bunker, Render<SceneItemPrefabCtrl>(prefabs, "ShellPrefab") };
	}

	static T Render<T>(Transform prefabs, string name) where T : SceneItemPrefabCtrl
	{
		T render = Node(name, prefabs).AddComponent<T>();
		// Every render prefab, whatever its T, gets an Armature child, a hidden Mask sprite and a
		// GunPoint at local (0.5, 1) before callers add their own children.
		render.Armature = Node("Armature", render.transform).AddComponent<UnityArmatureComponent>();
		render.Mask = Node("Mask", render.transform);
		render.Mask.AddComponent<SpriteRenderer>();
		render.Mask.SetActive(false);
		render.GunPoint = At("GunPoint", render.transform, 0.5f, 1).gameObject;
		return render;
	}

	static GameObject[] Particles(Transform prefabs)
	{
		GameObject dead = Particle(prefabs, "DeadStateParticleSystem");
		dead.AddComponent<CFX_AutoStopLoopedEffect>().effectDuration = 1;
		dead.AddComponent<CFX_Demo_RandomDir>();
		GameObject hit = Particle(prefabs, "ArtilleryHitFX");
		hit.AddComponent<WFX_Demo_DeleteAfterDelay>().delay = 1.5f;
		// The returned order is the dead effect, the artillery hit, then rifle, machine gun and
		// flame shots. The dead effect auto-stops after 1, the hit deletes after 1.5, and the
		// shots stop after 0.3.
		var particles = new List<GameObject> { dead, hit };
		foreach (string name in new[] { "RifleFX", "MachineGunFX", "FlameFX" })
		{
			GameObject shot = Particle(prefabs, name);
			shot.AddComponent<CFX_AutoStopLoopedEffect>().effectDuration = 0.3f;
			particles.Add(shot);
		}
		return particles.ToArray();
	}

	static GameObject Particle(Transform prefabs, string name)
	{
		GameObject particle = Node(name, prefabs);
		particle.AddComponent<ParticleSystem>();
		return particle;
	}

	static GameObject Node(string name, Transform parent)
	{
		GameObject node = new GameObject(name);
		// With worldPositionStays false, the new node keeps a zero local position under its
		// parent; a null parent leaves it as a scene root.
		if (parent != null)
			node.transform.SetParent(parent, false);
		return node;
	}

	static Text Label(string name, Transform parent, string text)
	{
		Text label = Node(name, parent).AddComponent<Text>();
		label.text = text;
		return label;
	}

	static Button ButtonNode(string name, Transform parent, string label)
	{
		Button button = Node(name, parent).AddComponent<Button>();
		// The caption is a child named "Text", so show lists it as PATH/Text, and the pause window
		// finds it with GetComponentInChildren.
		Label("Text", button.transform, label);
		return button;
	}
}
