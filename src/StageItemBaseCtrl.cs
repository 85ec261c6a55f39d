/*
 * Runs one battle stage. SetLevelData installs the level data, the camera clamps and the parallax
 * origins; Init then resets trench state and, unless a tutorial is playing, spawns the trench
 * garrisons and starts coroutines for enemy waves and intro messages. Trench progress is kept as
 * one high-water index per side, raised in OnUnitReachedTrench and lowered in OnUnitKilled, and
 * all active pooled units of a side are told when that side takes a new trench. Ground taps in
 * artillery mode buy and place user artillery, and scene panning moves the parallax layers
 * relative to the camera.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StageItemBaseCtrl : MonoBehaviour
{
	public ParallaxLayerCtrl[] ParallaxLayers;
	public Transform BG;
	public WaypointsHelperCtrl WaypointsHelper;
	public Transform GasStation;

	public Transform CameraClampLeft, CameraClampRight;

	public Transform GroundLevel;

	public Data.LevelItemData levelData;

	/// <summary>
	/// Starting x of each parallax layer, indexed like ParallaxLayers; null layers keep 0.
	/// </summary>
	private float[] _parallaxLayersInitialPositions;

	/// <summary>
	/// Highest trench index held by user units, or -1 for none; every trench at or below it counts
	/// as occupied.
	/// </summary>
	public int occuppiedTrench = -1;
	public int occuppiedTrenchEnemy = -1;
	/// <summary>
	/// Index of the one trench opened for a limited time by OpenTrench, or -1.
	/// </summary>
	public int temporaryOpenedTrench = -1;

	/// <summary>
	/// Kept so OnDestroy can stop the wave loop.
	/// </summary>
	IEnumerator _unitWavesCoroutine;

	/// <summary>
	/// Counts only units dropped by waves, not the initial trench garrisons, and is checked against
	/// maximumUnitsCountOnLevel.
	/// </summary>
	int _droppedUnitsCount;

	public void SetLevelData(Data.LevelItemData levelData)
	{
		this.levelData = levelData;

		// init camera clamp
		CameraController.instance.CameraClampLeft = CameraClampLeft;
		CameraController.instance.CameraClampRight = CameraClampRight;

		// check layer items
		this._parallaxLayersInitialPositions = new float[this.ParallaxLayers.Length];
		// This sizes the array to match ParallaxLayers, so UpdateParallaxEffect can index both
		// arrays with the same i.
		for (int i = 0; i < this.ParallaxLayers.Length; i++) {
			if (this.ParallaxLayers [i] != null) {
				this._parallaxLayersInitialPositions [i] = this.ParallaxLayers [i].transform.position.x;
			}
		}
	}

	public void Init()
	{
		this.occuppiedTrench = -1;
		this.occuppiedTrenchEnemy = -1;
		this.temporaryOpenedTrench = -1;

		this._droppedUnitsCount = 0;

		// During a tutorial no garrisons, waves or messages start; the tutorial calls Init again
		// later with the flag cleared.
		if (!TutorialController.instance.isTutorialPlaying) {
			// initial units on trenches
			this._InitUnitsOnTrenches ();

			// start units forwarding
			this._unitWavesCoroutine = this._StartUnitWaves ();
			StartCoroutine (this._unitWavesCoroutine);

			// status messages
			StartCoroutine (this._StartShowIntroMessages ());
		}

		// Init runs again after a tutorial, so the handler is removed first to be added once.
		CameraController.instance.OnTapGround -= OnTapGround;
		CameraController.instance.OnTapGround += OnTapGround;
	}

	private void OnDestroy ()
	{
		CameraController.instance.OnTapGround -= OnTapGround;

		if (this._unitWavesCoroutine != null) {
			StopCoroutine (this._unitWavesCoroutine);
			this._unitWavesCoroutine = null;
		}
	}
		
	void _InitUnitsOnTrenches ()
	{
		int trenchIndex = 0;
		// trenchIndex advances for null entries too, so list position i always maps to
		// WaypointsHelper.Trenches[i].
		foreach (Data.LevelItemData.TrenchUnitsData trenchUnitsData in this.levelData.trenchUnitsDataList) {
			if (trenchUnitsData != null && trenchUnitsData.units != null) {
				for (int i = 0; i < trenchUnitsData.units.Count; i++) {
					int unitId = trenchUnitsData.units [i];
					// counts is read in step with units, so counts[i] copies of units[i] are
					// placed in this trench.
					int count = trenchUnitsData.counts [i];
					for (int j = 0; j < count; j++) {
						SceneItemBaseCtrl unit = SceneController.instance.DropEnemy (unitId, this.WaypointsHelper.Trenches[trenchIndex].position);
						unit.OnEnemyUnitReachedTrench (trenchIndex);
						// Garrison units are placed directly in the trench and flagged as already
						// guarding, rather than walking in.
						unit.guardPositionReached = true;
					}
				}
			}
			trenchIndex++;
		}
	}

	IEnumerator _StartUnitWaves ()
	{
		// A maximum of -1 means no limit. Otherwise the loop ends once that many wave units have
		// been dropped, or when the war ends.
		while (!SceneController.instance.warEnded && (this.levelData.maximumUnitsCountOnLevel == -1 || this._droppedUnitsCount < this.levelData.maximumUnitsCountOnLevel)) {
			int count = this.levelData.unitsCountPerWave;
			if (this.levelData.maximumUnitsCountOnLevel != -1) {
				// The last wave is trimmed to what remains: with max 10, 8 dropped and 5 per wave,
				// count becomes 2.
				count = Mathf.Clamp (count, 0, this.levelData.maximumUnitsCountOnLevel - this._droppedUnitsCount);
			}
			for (int i = 0; i < count; i++) {
				int unitId = this._GetUsableAttackUnitId ();
				if (unitId != -1) {
					if (SceneController.instance != null) {
						SceneController.instance.DropEnemy (unitId);
						this._droppedUnitsCount += 1;
					}
					// The 0.25 s gap is only waited after a valid pick, so when no unit can be
					// picked the whole wave ends at once.
					yield return new WaitForSeconds (0.25f);
				}
			}
			// The pause between waves is a random float between the level's min and max repeat
			// times.
			float waitTime = Random.Range (this.levelData.waveRepeatationTimeMin, this.levelData.waveRepeatationTimeMax);
			yield return new WaitForSeconds (waitTime);
		}
	}

	IEnumerator _StartShowIntroMessages ()
	{
		yield return new WaitForSeconds (1f);

		if (this.levelData.introMessages != null) {
			for (int i = 0; i < this.levelData.introMessages.Length; i++) {
				UIController.instance.ShowMessageLog (this.levelData.introMessages [i], Color.white, true);
				yield return new WaitForSeconds (4f);
			}
		}
	}

	int _GetUsableAttackUnitId ()
	{
		List<int> units = new List<int> ();

		// Builds a weighted pool where each unit id appears as many times as its limit. For ids
		// [3,7] with limits [1,3], the pool is [3,7,7,7], so 7 is picked 3 times in 4.
		for (int i = 0; i < this.levelData.attackUnits.Count; i++) {
			int unitId = this.levelData.attackUnits [i];
			int limit = this.levelData.attackUnitsLimits [i];
			for (int j = 0; j < limit; j++) {
				units.Add (unitId);
			}
		}

		if (units.Count > 0) {
			return units [Random.Range(0, units.Count)];
		}
		// This returns -1 when attackUnits is empty or all limits are zero.
		return -1;
	}

	public void OnUnitReachedTrench(SceneItemBaseCtrl unit)
	{
		if (unit.isEnemy) {
			// Only a deeper trench raises the enemy high-water mark; reaching an already counted
			// trench changes nothing.
			if (this.occuppiedTrenchEnemy < unit.currentTrenchIndex) {
				this.OnOccuppiedNewTrenchEnemy (unit.currentTrenchIndex);
			}

			StartCoroutine (_OnEnemyReachedTrench (unit));
		} else {
			UIController.instance.OnUnitReachedTrench (unit);

			int trenchIndex = unit.currentTrenchIndex;
			if (this.occuppiedTrench < trenchIndex) {
				this.OnOccuppiedNewTrench (trenchIndex);
			}
		}
	}

	IEnumerator _OnEnemyReachedTrench(SceneItemBaseCtrl enemy)
	{
		// The enemy holds the trench for a random time before moving on, and a unit destroyed in
		// the meantime is skipped.
		float waitTime = Random.Range (this.levelData.waitTimeMin, this.levelData.waitTimeMax);
		yield return new WaitForSeconds (waitTime);

		if (!enemy.isDestroyed) {
			enemy.OpenCurrentTrenchAndTriggerWalk ();
		}
	}

	public void OnOccuppiedNewTrench(int trenchIndex)
	{
		this.occuppiedTrench = trenchIndex;

		// notify the active units
		int len = SceneController.instance.userUnitsPooler.pooledItems.Length;
		// Pooled items that are inactive in the hierarchy are not in play and are skipped.
		for (int i = len - 1; i >= 0; i--) {
			if (!SceneController.instance.userUnitsPooler.pooledItems[i].gameObject.activeInHierarchy) {
				continue;
			}

			SceneItemBaseCtrl item = SceneController.instance.userUnitsPooler.pooledItems[i];
			item.OnOccuppiedNewTrench();
		}
	}

	public void OnOccuppiedNewTrenchEnemy(int trenchIndex)
	{
		this.occuppiedTrenchEnemy = trenchIndex;

		// notify the active units
		int len = SceneController.instance.enemyUnitsPooler.pooledItems.Length;
		for (int i = len - 1; i >= 0; i--) {
			if (!SceneController.instance.enemyUnitsPooler.pooledItems[i].gameObject.activeInHierarchy) {
				continue;
			}

			SceneItemBaseCtrl item = SceneController.instance.enemyUnitsPooler.pooledItems[i];
			item.OnOccuppiedNewTrench();
		}
	}

	public bool IsTrenchOccuppied(int trenchIndex)
	{
		return this.occuppiedTrench >= trenchIndex;
	}

	public bool IsTrenchOccuppiedEnemy(int trenchIndex)
	{
		return this.occuppiedTrenchEnemy >= trenchIndex;
	}

	public bool IsTrenchOpen(int trenchIndex)
	{
		// A user trench counts as open once the user holds a trench two further on, or while it is
		// the temporarily opened one. For example, with occuppiedTrench 3, trench 1 is open and
		// trench 2 is not.
		return this.IsTrenchOccuppied (trenchIndex + 2) || this.temporaryOpenedTrench == trenchIndex;
	}

	public bool IsTrenchOpenEnemy(int trenchIndex)
	{
		return false;
	}

	public void OpenTrench(int trenchIndex)
	{
		StartCoroutine (this._OpenTrench (trenchIndex));
	}

	IEnumerator _OpenTrench(int trenchIndex)
	{
		// Only one index is stored here: a later call replaces it, and every coroutine sets -1
		// when its own 4 seconds end.
		this.temporaryOpenedTrench = trenchIndex;
		yield return new WaitForSeconds (4.0f);
		this.temporaryOpenedTrench = -1;
	}


	public int GetUnitsCount(int trenchIndex)
	{
		int count = 0;
		int len = SceneController.instance.userUnitsPooler.pooledItems.Length;
		for (int i = len - 1; i >= 0; i--) {
			if (!SceneController.instance.userUnitsPooler.pooledItems[i].gameObject.activeInHierarchy) {
				continue;
			}

			SceneItemBaseCtrl item = SceneController.instance.userUnitsPooler.pooledItems[i];
			// A unit counts only while it is active, assigned to this trench and actually in it.
			if (item.currentTrenchIndex == trenchIndex && item.isInTrench) {
				count += 1;
			}
		}

		return count;
	}

	public int GetUnitsCountEnemy(int trenchIndex)
	{
		int count = 0;
		int len = SceneController.instance.enemyUnitsPooler.pooledItems.Length;
		for (int i = len - 1; i >= 0; i--) {
			if (!SceneController.instance.enemyUnitsPooler.pooledItems[i].gameObject.activeInHierarchy) {
				continue;
			}

			SceneItemBaseCtrl item = SceneController.instance.enemyUnitsPooler.pooledItems[i];
			if (item.currentTrenchIndex == trenchIndex && item.isInTrench) {
				count += 1;
			}
		}

		return count;
	}

	public int GetStationaryUnitsCount(int trenchIndex)
	{
		// trenchUnitsDataList is indexed directly by trench, and a null entry means no stationary
		// units.
		if (this.levelData.trenchUnitsDataList [trenchIndex] != null) {
			return this.levelData.trenchUnitsDataList [trenchIndex].stationaryCount;
		}

		return 0;
	}

	public void OnUnitKilled(SceneItemBaseCtrl unit)
	{
		if (unit.isEnemy) {
			// An enemy kill pays out the unit's returnAmount and returns early, so the overlay's
			// OnUnitKilled runs only for user units.
			SceneController.instance.currentMoney = SceneController.instance.currentMoney + unit.itemData.returnAmount;
			return;
		} else {
			if (unit.isInTrench) {
				int trenchIndex = unit.currentTrenchIndex;
				int count = this.GetUnitsCount (trenchIndex);
				// When a trench loses its last user unit, its action button is hidden. If that
				// trench was the frontmost one, the high-water mark drops back by one.
				if (count == 0) {
					GameOverlayWindowCtrl.instance.HideTrenchActionButton (trenchIndex);
					if (trenchIndex == this.occuppiedTrench) {
						this.occuppiedTrench--;
					}
				}
			}
		}

		GameOverlayWindowCtrl.instance.OnUnitKilled ();
	}
		
	public void OnTapGround(CameraController.CameraEvent evt)
	{
		if (CameraController.instance.IsUsingUI ()) {
			return;
		}

		if (this.GroundLevel == null) {
			return;
		}

		if (SceneController.instance.isOnArtilleryMode && SceneController.instance.artilleryControllingOfficer != null) {
			Data.SceneItemData artilleryItem = Items.instance.GetSceneItemById ((int)Data.SceneItemIDs.USER_ARTILLERY);
			// The tap point is moved to ground height, so the radius check measures only
			// horizontal distance from the officer.
			evt.point.y = this.GroundLevel.position.y;
			if (Vector3.Distance(SceneController.instance.artilleryControllingOfficer.transform.position, evt.point) <= artilleryItem.radius) {
				// Artillery is placed only when the tap is within the artillery radius of the
				// officer and UseMoney returns true.
				if (SceneController.instance.UseMoney (artilleryItem.cost)) {
					this.UseUserArtillery (evt.point);
				}
			}
		}
	}

	public void UseUserArtillery(Vector3 position)
	{
		Data.SceneItemData artilleryItem = Items.instance.GetSceneItemById ((int)Data.SceneItemIDs.USER_ARTILLERY);
		// The target marker is shown with the artillery's minimum attack start time before the
		// artillery item is spawned and artillery mode is left.
		GameOverlayWindowCtrl.instance.ShowTargetItem (position, artilleryItem.attackStartTimeMin);
		SceneController.instance.AddSceneItem ((int)Data.SceneItemIDs.USER_ARTILLERY, false, position);
		SceneController.instance.ExitArtillery ();
	}

	public void OnUpdateScenePan()
	{
		this.UpdateParallaxEffect ();
	}

	// parallax effect update
	public void UpdateParallaxEffect()
	{
		for (int i = 0; i < this.ParallaxLayers.Length; i++) {
			if (!this.ParallaxLayers [i].gameObject.activeSelf) {
				continue;
			}

			Vector3 layerPosition = this.ParallaxLayers [i].transform.position;
			// The offset follows camera x scaled by (1 - relativeVelocity). With origin 10, camera
			// x 20 and velocity 0.25, the layer sits at 25; a velocity of 1 keeps the layer fixed,
			// and 0 makes it move with the camera.
			layerPosition.x = this._parallaxLayersInitialPositions [i] + Camera.main.gameObject.transform.position.x * (1 - this.ParallaxLayers [i].relativeVelocity);
			this.ParallaxLayers [i].transform.position = layerPosition;
		}
	}
}
