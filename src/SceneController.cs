/*
 * Runs the battle scene through one static instance. Init reads money, unit-cap and booster
 * settings from game config and LocalStore, prepares both unit pools, then shows the logo and
 * splash windows before the main menu. LoadLevel resets per-level state, builds the stage and
 * starts a repeating money refill; UnloadLevel empties the pools, destroys the stage and cancels
 * that refill. The player spends money on units from the user pool and on special items (gas mask,
 * artillery) whose effects are timed by coroutines, while enemies come from a separate pool.
 * Victory and Defeated set warEnded, which makes the unit-drop, special-item and trench methods
 * return early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake. Other controllers reach the scene through this reference, so the most
    /// recently awoken controller is the one used.
    /// </summary>
    public static SceneController instance;

    public SceneItemBaseCtrl SceneItemBase;

    public GameObject Design;
    public GameObject StageContainer;
    public GameObject SceneItemContainer;
    public GameObject ParticlesContainer;

    public StageItemBaseCtrl stage;
    public GameObject[] stagePrefabs;
    public SceneItemPrefabCtrl[] sceneItemPrefabs;
    public GameObject[] particles;
    public AudioClip[] sounds;

    public int currentLevel;
    /// <summary>
    /// Sum of every amount accepted by UseMoney since the last LoadLevel.
    /// </summary>
    public int totalExpense;
    public int deathCount;
    public int moneyMax;
    public int moneyProductionRate;
    public int moneyProductionTime;
    /// <summary>
    /// Spendable money for the current level. LoadLevel sets it to half of moneyMax, _RefillMoney
    /// adds to it and clamps it to moneyMax, and UseMoney takes from it.
    /// </summary>
    public int currentMoney;

    /// <summary>
    /// Caps on how many user units of each type may be active at once. They are read from
    /// MAX_UNITS_COUNTS and checked by IsMaxCountReached; a cap left at zero means no unit of that
    /// type can be dropped.
    /// </summary>
    public int soldierMaxCount;
    public int officerMaxCount;
    public int flamethrowerMaxCount;
    public int sniperMaxCount;
    public int machinegunguyMaxCount;

    public bool warEnded;
    /// <summary>
    /// isGasAttack marks an enemy gas attack and masks newly dropped enemies. isMaskActivated marks
    /// the player's mask item being in effect and masks newly dropped user units.
    /// </summary>
    public bool isGasAttack;
    public bool isMaskActivated;
    public bool isOnArtilleryMode;
    /// <summary>
    /// The officer whose killed and moved events are subscribed while artillery mode is on; it is
    /// cleared when that officer dies or a level loads.
    /// </summary>
    public SceneItemBaseCtrl artilleryControllingOfficer;

    public int levelWins;
    public int specialCoinCount;
    /// <summary>
    /// Booster stock, mirrored to LocalStore every time it changes so it survives between sessions.
    /// </summary>
    public int boosterAttack2XCount;
    public int boosterProduction2XCount;
    public int boosterShieldCount;

    /// <summary>
    /// User units and enemies are drawn from separate pools; every active-unit count in this class
    /// scans pooledItems and skips inactive objects.
    /// </summary>
    public SceneItemPooler userUnitsPooler;
    public SceneItemPooler enemyUnitsPooler;

    /// <summary>
    /// Kept so that a new mask purchase or artillery start can stop the earlier timer instead of
    /// letting two run.
    /// </summary>
    private IEnumerator _maskDeactivationCoroutine;

    private IEnumerator _OnArtilleryModeCoroutine;

    public bool isPaused;

    /// <summary>
    /// True only while the matching _DropBoosterCoroutine is waiting out its duration; LoadLevel
    /// forces all three back to false.
    /// </summary>
    public bool isProduction2XBoosterPackActive;
    public bool isAttack2XBoosterPackActive;
    public bool isShieldBoosterPackActive;

    /// <summary>
    /// Handles to running booster timers, so LoadLevel can stop them; each is set back to null when
    /// its timer finishes normally.
    /// </summary>
    private IEnumerator _dropProduction2XCoroutine;
    private IEnumerator _dropAttack2XCoroutine;
    private IEnumerator _dropShieldCoroutine;

    private void Awake()
    {
        instance = this;

        // Design is deactivated at startup.
        Design.SetActive(false);
    }

    /// <summary>
    /// Order matters: the configs must be read before the pools are used, and both pools must be
    /// initialized before any drop or count method runs, because those index pooledItems directly.
    /// </summary>
    public void Init()
    {
        levelWins = LocalStore.instance.levelWins;

        InitGameConfigs();

        userUnitsPooler.Init();
        enemyUnitsPooler.Init();

        StartCoroutine(_Init());
    }

    public void InitGameConfigs()
    {
        Data.ItemData itemData = Items.instance.GetItemByName("GAME_CONFIGS", "MONEY_RESOURCE_MAX");
        // Each scalar config value sits at data.C.v; 0 is passed as the fallback when that path is
        // missing.
        if (itemData != null)
            moneyMax = Utils.GetInt(itemData.data, new List<string> { "data", "C", "v" }, 0);

        itemData = Items.instance.GetItemByName("GAME_CONFIGS", "MONEY_RESOURCE_PRODUCTION_RATE");
        if (itemData != null)
            moneyProductionRate = Utils.GetInt(itemData.data, new List<string> { "data", "C", "v" }, 0);

        itemData = Items.instance.GetItemByName("GAME_CONFIGS", "MONEY_RESOURCE_PRODUCTION_TIME");
        if (itemData != null)
            moneyProductionTime = Utils.GetInt(itemData.data, new List<string> { "data", "C", "v" }, 0);

        itemData = Items.instance.GetItemByName("GAME_CONFIGS", "MAX_UNITS_COUNTS");
        // uc is a list of one-key objects whose key is a unit id as a string and whose value is
        // the cap. For example, an entry with key "3" and value 5 sets 5 as the cap of whichever
        // listed unit id equals 3; ids not listed are ignored.
        JSONObject unitCounts = Utils.GetObject(itemData.data, new List<string> { "data", "C", "uc" }, null);
        foreach (JSONObject unitCount in unitCounts.list)
        {
            int unitId = int.Parse(unitCount.keys[0]);
            int count = (int)unitCount.GetField(unitCount.keys[0]).i;

            switch (unitId)
            {
                case ((int)Data.SceneItemIDs.SOLDIER):
                    this.soldierMaxCount = count;
                    break;

                case ((int)Data.SceneItemIDs.OFFICER):
                    this.officerMaxCount = count;
                    break;

                case ((int)Data.SceneItemIDs.FLAMETHROWER):
                    this.flamethrowerMaxCount = count;
                    break;

                case ((int)Data.SceneItemIDs.SNIPER):
                    this.sniperMaxCount = count;
                    break;

                case ((int)Data.SceneItemIDs.MACHINEGUNGUY):
                    this.machinegunguyMaxCount = count;
                    break;

                default:
                    break;
            }
        }

        itemData = Items.instance.GetItemByName("GAME_CONFIGS", "BOOSTER_PACKS_INITIAL_COUNTS");
        JSONObject boosterPacks = Utils.GetObject(itemData.data, new List<string> { "data", "C", "bp" }, null);
        foreach (JSONObject boosterPack in boosterPacks.list)
        {
            int itemId = int.Parse(boosterPack.keys[0]);
            int count = (int)boosterPack.GetField(boosterPack.keys[0]).i;

            switch (itemId)
            {
                case ((int)Data.BoosterPackItemIDs.ATTACK_2X):
                    // LocalStore reports -1 when no count has ever been saved. On that first run
                    // the config count is used and written to storage; after that the stored count
                    // wins, so config changes no longer affect existing players.
                    if (LocalStore.instance.boosterAttack2xCount == -1)
                    {
                        boosterAttack2XCount = count;
                        LocalStore.instance.SetData("booster_attack_2x_count", count);
                    }
                    else
                    {
                        boosterAttack2XCount = LocalStore.instance.boosterAttack2xCount;
                    }

                    break;

                case ((int)Data.BoosterPackItemIDs.PRODUCTION_2X):
                    if (LocalStore.instance.boosterProduction2xCount == -1)
                    {
                        boosterProduction2XCount = count;
                        LocalStore.instance.SetData("booster_production_2x_count", count);
                    }
                    else
                    {
                        boosterProduction2XCount = LocalStore.instance.boosterProduction2xCount;
                    }

                    break;

                case ((int)Data.BoosterPackItemIDs.SHIELD):
                    if (LocalStore.instance.boosterShieldCount == -1)
                    {
                        boosterShieldCount = count;
                        // The shield count is read and written under the key
                        // "booster_shield_2x_count"; UseBoosterPack and PurchaseBoosterPack use
                        // the same key, so they stay consistent.
                        LocalStore.instance.SetData("booster_shield_2x_count", count);
                    }
                    else
                    {
                        boosterShieldCount = LocalStore.instance.boosterShieldCount;
                    }
                    break;

                default:
                    break;
            }
        }

        itemData = Items.instance.GetItemByName("GAME_CONFIGS", "SPECIAL_COIN_INITIAL_COUNT");
        if (itemData != null)
        {
            // Special coins follow the same -1 rule as the boosters, but here the config value is
            // not written back, so storage stays at -1 until UseSpecialCoin first saves a count.
            if (LocalStore.instance.specialCoinCount == -1)
                specialCoinCount = Utils.GetInt(itemData.data, new List<string> { "data", "C", "v" }, 0);
            else
                specialCoinCount = LocalStore.instance.specialCoinCount;
        }
        
    }

    /// <summary>
    /// The company logo and then the splash screen each stay for their configured wait time before
    /// the main menu shows.
    /// </summary>
    IEnumerator _Init()
    {
        // game configs
        float companyLogoWindowWaitTime = 1f;
        // Both waits start at 1 second and pass 1f as the fallback, so a missing config item or
        // value still gives a one-second window.
        Data.ItemData itemData = Items.instance.GetItemByName("GAME_CONFIGS", "COMPANY_LOGO_WINDOW_WAIT_TIME");
        if (itemData != null)
            companyLogoWindowWaitTime = Utils.GetFloat(itemData.data, new List<string> { "data", "C", "v" }, 1f);

        float splashScreenWindowWaitTime = 1f;
        itemData = Items.instance.GetItemByName("GAME_CONFIGS", "SPLASH_SCREEN_WINDOW_WAIT_TIME");
        if (itemData != null)
            splashScreenWindowWaitTime = Utils.GetFloat(itemData.data, new List<string> { "data", "C", "v" }, 1f);

        UIController.instance.ShowCompanyLogoWindow();
        yield return new WaitForSeconds(companyLogoWindowWaitTime);
        CompanyLogoWindowCtrl.instance.Close();

        UIController.instance.ShowSplashScreenWindow();
        yield return new WaitForSeconds(splashScreenWindowWaitTime);
        SplashScreenWindowCtrl.instance.Close();

        // go to main menu
        UIController.instance.ShowMainMenuWindow();
    }

    /// <summary>
    /// Invoked repeatedly by LoadLevel. Example: rate 5 with the production booster active adds 10,
    /// so 95 becomes 105 and is then clamped to a moneyMax of 100. A negative result would be
    /// raised to 0.
    /// </summary>
    void _RefillMoney()
    {
        this.currentMoney += moneyProductionRate * (isProduction2XBoosterPackActive ? 2 : 1);
        this.currentMoney = Mathf.Clamp(this.currentMoney, 0, moneyMax);
    }

    void Update()
    {

    }

    public void DropUnit(int itemId)
    {
        // Drops the unit at the stage's start waypoint.
        DropUnit(itemId, stage.WaypointsHelper.StartPoint.position);
    }

    public void DropUnit(int itemId, Vector3 position)
    {
        if (warEnded) return;
        Data.SceneItemData sceneItemData = Items.instance.GetSceneItemById(itemId);
        // Caps are checked before money, so a capped unit type costs nothing and shows only the
        // "Reached maximum!" message.
        if (!IsMaxCountReached(itemId))
        {
            // UseMoney deducts the cost only when it can be paid in full; if it cannot, the drop
            // silently does nothing.
            if (UseMoney(sceneItemData.cost))
            {
                // The unit always spawns at the start waypoint and walks from there.
                SceneItemBaseCtrl sceneItem = AddSceneItem(itemId, false, stage.WaypointsHelper.StartPoint.position);
                sceneItem.WalkHelper.StartWalk();
                // New user units inherit the player's current mask state, so units dropped during
                // an active mask are protected as well.
                sceneItem.ActivateMask(isMaskActivated);
                if (!string.IsNullOrEmpty(sceneItem.itemData.dropSound))
                {
                    SoundController.instance.PlaySound(sceneItem.itemData.dropSound, false, 1f);
                }
            }
        }
        else
        {
            UIController.instance.ShowMessageLog("Reached maximum!", Color.yellow, false);
        }
    }

    public SceneItemBaseCtrl AddAttackBuilding(int itemId, bool isEnemy, Vector3 position)
    {
        // The item is always drawn from the enemy pool; only the isEnemy flag is then overwritten
        // with the caller's value.
        SceneItemBaseCtrl sceneItem = AddSceneItem(itemId, true, position);
        sceneItem.isEnemy = isEnemy;

        return sceneItem;
    }

    /// <summary>
    /// The isEnemy flag selects the pool the object comes from and is also passed on to SetData
    /// along with the id and position.
    /// </summary>
    public SceneItemBaseCtrl AddSceneItem(int itemId, bool isEnemy, Vector3 position)
    {
        SceneItemBaseCtrl sceneItem = null;
        if (isEnemy)
        {

            sceneItem = enemyUnitsPooler.GetPooledItem();
        }
        else
        {
            sceneItem = userUnitsPooler.GetPooledItem();
        }

        // The pooled object is activated before SetData, so the active-unit counts include it from
        // this point on.
        sceneItem.gameObject.SetActive(true);

        sceneItem.SetData(itemId, isEnemy, position);

        return sceneItem;
    }

    /// <summary>
    /// Because the comparison is &gt;=, an id with no cap entry (max 0) always counts as reached.
    /// Example: 4 active soldiers against a cap of 4 returns true.
    /// </summary>
    public bool IsMaxCountReached(int unitId)
    {
        int currentCount = GetUserUnitCount(unitId);
        int maxCount = GetUnitMaxCount(unitId);

        return currentCount >= maxCount;
    }

    public int GetUnitMaxCount(int unitId)
    {
        switch (unitId)
        {
            case ((int)Data.SceneItemIDs.SOLDIER):
                return this.soldierMaxCount;

            case ((int)Data.SceneItemIDs.OFFICER):
                return this.officerMaxCount;

            case ((int)Data.SceneItemIDs.FLAMETHROWER):
                return this.flamethrowerMaxCount;

            case ((int)Data.SceneItemIDs.SNIPER):
                return this.sniperMaxCount;

            case ((int)Data.SceneItemIDs.MACHINEGUNGUY):
                return this.machinegunguyMaxCount;

            // Ids outside the five unit types have a cap of 0.
            default:
                return 0;
        }
    }

    /// <summary>
    /// Counts only active pooled units whose itemData id matches; inactive objects still hold the
    /// data of their last use and are skipped for that reason.
    /// </summary>
    public int GetUserUnitCount(int unitId)
    {
        int count = 0;
        for (int i = 0; i < userUnitsPooler.amountToPool; i++)
        {
            if (!userUnitsPooler.pooledItems[i].gameObject.activeInHierarchy)
                continue;

            if (userUnitsPooler.pooledItems[i].itemData.itemId == unitId)
            {
                count++;
            }
        }
        return count;
    }

    public int GetAllUserUnitsCount()
    {
        return userUnitsPooler.GetActiveCount();
    }

    public SceneItemBaseCtrl DropEnemy(int unitId)
    {
        // Enemies enter at the end waypoint, the opposite end from user units, and start walking
        // at once. The position overload leaves walking to its caller.
        SceneItemBaseCtrl sceneItem = DropEnemy(unitId, stage.WaypointsHelper.EndPoint.position);
        sceneItem.WalkHelper.StartWalk();

        return sceneItem;
    }

    public SceneItemBaseCtrl DropEnemy(int unitId, Vector3 position)
    {
        // Once the war has ended this returns null instead of a unit.
        if (warEnded) return null;
        
        SceneItemBaseCtrl sceneItem = AddSceneItem(unitId, true, position);
        // New enemies are masked only while a gas attack is in progress.
        sceneItem.ActivateMask(isGasAttack);

        return sceneItem;
    }

    public int GetEnemyUnitCount(int unitId)
    {
        int count = 0;
        for (int i = 0; i < enemyUnitsPooler.amountToPool; i++)
        {
            if (!enemyUnitsPooler.pooledItems[i].gameObject.activeInHierarchy)
                continue;

            if (enemyUnitsPooler.pooledItems[i].itemData.itemId == unitId)
            {
                count++;
            }
        }
        return count;
    }

    public int GetAllEnemyUnitsCount()
    {
        return enemyUnitsPooler.GetActiveCount();
    }

    public void OnUnitReachedTrench(SceneItemBaseCtrl unit)
    {
        if (warEnded) return;
        // Ignored once the war has ended; otherwise the stage handles the arrival.
        stage.OnUnitReachedTrench(unit);
    }

    public void OpenTrench(int trenchIndex)
    {
        if (warEnded) return;
        // Every active user unit waiting in the given trench is told to leave it. The whistle then
        // plays, and only after that is the stage told.
        for (int i = userUnitsPooler.pooledItems.Length - 1; i >= 0; i--)
        {
            SceneItemBaseCtrl sceneItem = userUnitsPooler.pooledItems[i];
            if (!sceneItem.gameObject.activeInHierarchy)
                continue;

            if (sceneItem.isInTrench && sceneItem.currentTrenchIndex == trenchIndex)
            {
                sceneItem.OpenTrench();
            }
        }

        SoundController.instance.PlaySound("whistle", false, 1f);
        stage.OpenTrench(trenchIndex);
    }

    /// <summary>
    /// Returns the first prefab whose name matches exactly, or null if none does.
    /// </summary>
    public SceneItemPrefabCtrl GetSceneItemPrefabByName(string name)
    {
        foreach (SceneItemPrefabCtrl sceneItemPrefab in sceneItemPrefabs)
        {
            if (sceneItemPrefab.name == name)
                return sceneItemPrefab;
        }
        return null;
    }

    /// <summary>
    /// Builds a new list of the active user units with this id, in pool order; the list is empty
    /// when none are active.
    /// </summary>
    public List<SceneItemBaseCtrl> GetUserUnits(int unitId)
    {
        List<SceneItemBaseCtrl> units = new List<SceneItemBaseCtrl>();
        for (int i = 0; i < userUnitsPooler.amountToPool; i++)
        {
            if (!userUnitsPooler.pooledItems[i].gameObject.activeInHierarchy)
                continue;

            if (userUnitsPooler.pooledItems[i].itemData.itemId == unitId)
            {
                units.Add(userUnitsPooler.pooledItems[i]);
            }
        }
        return units;
    }

    public bool UseMoney(int amount)
    {
        // An amount larger than currentMoney leaves every value unchanged and returns false.
        // Example: 30 money and a cost of 25 leave 5, add 25 to totalExpense and refresh the
        // overlay.
        if (this.currentMoney >= amount)
        {
            this.currentMoney -= amount;
            totalExpense += amount;

            GameOverlayWindowCtrl.instance.RefreshMoneyPanelAndItemButtons();

            return true;
        }
        return false;
    }

    public bool UseSpecialCoin(int amount)
    {
        if (specialCoinCount >= amount)
        {
            specialCoinCount -= amount;
            // The overlay refresh is skipped when no overlay instance exists, while the new count
            // is still persisted.
            if(GameOverlayWindowCtrl.instance != null)
                GameOverlayWindowCtrl.instance.RefreshSpecialCoinCountText();
            LocalStore.instance.SetData("special_coin_count", specialCoinCount);
            return true;
        }
        else
        {
            UIController.instance.ShowMessageLog("No Coins!", Color.red, true);
        }
        return false;
    }

    /// <summary>
    /// Must run after Init so that moneyMax and the unit caps are loaded.
    /// </summary>
    public void LoadLevel(int level)
    {
        TutorialController.instance.CheckTutorialNeededAndPlay(level);

        this.currentLevel = level;
        this.totalExpense = 0;
        this.deathCount = 0;
        this.warEnded = false;
        // Integer division: a moneyMax of 101 starts the level with 50.
        this.currentMoney = this.moneyMax / 2;
        this.isMaskActivated = false;
        this.isGasAttack = false;
        this.artilleryControllingOfficer = null;
        this.isOnArtilleryMode = false;

        this.isShieldBoosterPackActive = false;
        this.isAttack2XBoosterPackActive = false;
        this.isProduction2XBoosterPackActive = false;

        // Stopping the booster timers keeps one from the previous level from reaching its end and
        // clearing flags during the new level.
        if (_dropProduction2XCoroutine != null)
            StopCoroutine(_dropProduction2XCoroutine);
        if (_dropAttack2XCoroutine != null)
            StopCoroutine(_dropAttack2XCoroutine);
        if (_dropShieldCoroutine != null)
            StopCoroutine(_dropShieldCoroutine);

        Data.LevelItemData levelData = Items.instance.GetLevelItem(level);

        _LoadStage(levelData);
        stage.Init();

        CameraController.instance.OnLevelLoaded();

        UIController.instance.OnLevelLoaded();
        // The first refill happens immediately and then every moneyProductionTime seconds.
        // UnloadLevel cancels this repetition.
        InvokeRepeating("_RefillMoney", 0f, this.moneyProductionTime);

        SoundController.instance.StopAllSounds();
        SoundController.instance.PlaySound("war_horn", false, 1f);

        // Sends a Unity Analytics custom event named "Level" plus the level number.
        UnityEngine.Analytics.Analytics.CustomEvent("Level" + level.ToString());
    }

    public void UnloadLevel()
    {
        // Resetting the pools before the stage is destroyed returns all units. The trailing
        // CancelInvoke stops money production between levels.
        userUnitsPooler.Reset();
        enemyUnitsPooler.Reset();
        if (stage != null)
        {
            Destroy(stage.gameObject);
            stage = null;
        }

        UIController.instance.OnLevelUnloaded();
        TutorialController.instance.OnLevelUnloaded();

        CancelInvoke("_RefillMoney");
    }

    /// <summary>
    /// Instantiates the stage prefab whose name matches the level data under StageContainer, hands
    /// it the level data and sets it at the container's origin.
    /// </summary>
    void _LoadStage(Data.LevelItemData levelData)
    {
        GameObject stagePrefab = this.GetStagePrefabByName(levelData.prefabName);
        stage = Utils.CreateInstance(stagePrefab, this.StageContainer, true).GetComponent<StageItemBaseCtrl>();
        stage.SetLevelData(levelData);

        stage.transform.localPosition = Vector3.zero;
    }

    public GameObject GetStagePrefabByName(string name)
    {
        foreach (GameObject stagePrefab in stagePrefabs)
        {
            if (stagePrefab.name == name)
                return stagePrefab;
        }
        return null;
    }

    public void Victory()
    {
        warEnded = true;
        UIController.instance.ShowResultWindow(true);

        // levelWins keeps the highest level ever won. Replaying a lower level leaves both the
        // field and storage unchanged.
        if (currentLevel > this.levelWins)
        {
            LocalStore.instance.SetData("level_wins", currentLevel);
            this.levelWins = currentLevel;
        }
    }

    public void Defeated()
    {
        warEnded = true;
        UIController.instance.ShowResultWindow(false);
    }

    public GameObject GetParticleByName(string name)
    {
        foreach (GameObject particle in particles)
        {
            if (particle.name == name)
                return particle;
        }
        return null;
    }

    public GameObject ShowParticle(string prefabName, Vector3 position, bool flip = false, float time = 2f)
    {
        GameObject particle = GetParticleByName(prefabName);
        GameObject particleInstance = Utils.CreateInstance(particle, ParticlesContainer, true);
        particleInstance.transform.position = position;
        // flip sets a 180-degree rotation about the x axis and keeps the y and z angles. Each
        // instance destroys itself after time seconds, two by default.
        particleInstance.transform.localEulerAngles = new Vector3(flip ? 180 : 0, particleInstance.transform.localEulerAngles.y, particleInstance.transform.localEulerAngles.z);

        Destroy(particleInstance, time);

        return particleInstance;
    }

    /// <summary>
    /// First clip with a matching name, or null. SoundController.PlaySound treats null as nothing
    /// to play.
    /// </summary>
    public AudioClip GetSoundByName(string name)
    {
        foreach (AudioClip sound in sounds)
        {
            if (sound.name == name)
                return sound;
        }
        return null;
    }

    public void DropSpecialItem(int itemId)
    {
        if (warEnded) return;
        Data.SceneItemData specialItemData = Items.instance.GetSceneItemById(itemId);
        // Requirements are checked first. If they fail, only the artillery item reports it ("No
        // Officer!"); a mask that fails them shows no message.
        if (_IsSatisfyingRequirement(specialItemData))
        {
            if (specialItemData.itemId == ((int)Data.SceneItemIDs.MASK))
            {
                // The mask can be bought only during a gas attack and only while no mask is
                // active; money is taken only after both checks pass.
                if (!isGasAttack)
                    UIController.instance.ShowMessageLog("No Gas Attack!", Color.yellow, false);
                else if (!isMaskActivated)
                {
                    if (UseMoney(specialItemData.cost))
                    {
                        UseMask();

                        // Any earlier deactivation timer is stopped, so the new mask lasts its
                        // full specialItemDuration.
                        if (_maskDeactivationCoroutine != null)
                            StopCoroutine(_maskDeactivationCoroutine);
                        _maskDeactivationCoroutine = _DeactivateMask(specialItemData.specialItemDuration);
                        StartCoroutine(_maskDeactivationCoroutine);
                    }
                }
                else
                    UIController.instance.ShowMessageLog("Already used!", Color.yellow, false);
            }
            
            // Artillery is started only when it is not already on; it costs no money here.
            if (specialItemData.itemId == ((int)Data.SceneItemIDs.USER_ARTILLERY))
            {
                if (!isOnArtilleryMode)
                {
                    OnArtilleryMode();
                }
            }
        }
        else
        {
            if (specialItemData.itemId == ((int)Data.SceneItemIDs.USER_ARTILLERY))
                UIController.instance.ShowMessageLog("No Officer!", Color.yellow, false);
        }
    }

    /// <summary>
    /// requiredItems and numberOfItemsRequired are read as parallel arrays by index. Example:
    /// requiredItems [officer id] with numberOfItemsRequired [1] passes only when at least one
    /// officer is active. An empty list always passes.
    /// </summary>
    bool _IsSatisfyingRequirement(Data.SceneItemData specialItemData)
    {
        int count = 0;
        foreach (int requiredItemId in specialItemData.requiredItems)
        {
            int numberOfItemsRequired = specialItemData.numberOfItemsRequired[count];
            int itemCount = GetUserUnitCount(requiredItemId);
            if (itemCount < numberOfItemsRequired)
                return false;
            count++;
        }

        return true;
    }

    /// <summary>
    /// Masks only the user units active right now; units dropped later pick up the mask state in
    /// DropUnit.
    /// </summary>
    public void UseMask()
    {
        isMaskActivated = true;
        for (int i = 0; i < userUnitsPooler.amountToPool; i++)
        {
            if (!userUnitsPooler.pooledItems[i].gameObject.activeInHierarchy)
                continue;

            SceneItemBaseCtrl sceneItem = userUnitsPooler.pooledItems[i];
            sceneItem.ActivateMask(true);
        }
    }
    /// <summary>
    /// Clears the flag after time seconds of scaled game time and unmasks the active user units.
    /// Time spent paused does not count.
    /// </summary>
    IEnumerator _DeactivateMask(float time)
    {
        yield return new WaitForSeconds(time);
        isMaskActivated = false;
        for (int i = 0; i < userUnitsPooler.amountToPool; i++)
        {
            if (!userUnitsPooler.pooledItems[i].gameObject.activeInHierarchy)
                continue;

            SceneItemBaseCtrl sceneItem = userUnitsPooler.pooledItems[i];
            sceneItem.ActivateMask(false);
        }
    }

    public void OnArtilleryMode()
    {
        List<SceneItemBaseCtrl> officers = GetUserUnits((int)Data.SceneItemIDs.OFFICER);

        SceneItemBaseCtrl officerWithHighestX = null;
        // The officer furthest along the x axis takes control. Example: officers at x = -3 and 2
        // select the one at 2. If no active officer lies above -9999, the previous controlling
        // officer is kept.
        float posX = -9999;
        foreach (SceneItemBaseCtrl officer in officers)
        {
            if (officer.transform.position.x > posX)
            {
                posX = officer.transform.position.x;
                officerWithHighestX = officer;
            }
        }

        if (officerWithHighestX != null)
        {
            // The officer of an earlier artillery mode is let go, so its death ends no later one.
            if (artilleryControllingOfficer != null)
            {
                artilleryControllingOfficer.OnItemKilledEvent -= _OnOfficerKilledEvent;
                artilleryControllingOfficer.OnItemMovedEvent -= _OnOfficerMovedEvent;
            }
            this.artilleryControllingOfficer = officerWithHighestX;
            artilleryControllingOfficer.OnItemKilledEvent += _OnOfficerKilledEvent;
            artilleryControllingOfficer.OnItemMovedEvent += _OnOfficerMovedEvent;
        }

        // The mode turns on only half a second after the call. The pending timer is stopped by a
        // restart or by ExitArtillery.
        if (_OnArtilleryModeCoroutine != null)
            StopCoroutine(_OnArtilleryModeCoroutine);
        _OnArtilleryModeCoroutine = _OnArtilleryMode();
        StartCoroutine(_OnArtilleryModeCoroutine);

        GameOverlayWindowCtrl.instance.OnArtilleryMode();
    }

    /// <summary>
    /// When the controlling officer dies, artillery mode ends and both event subscriptions are
    /// removed, so the dead officer cannot trigger this again.
    /// </summary>
    void _OnOfficerKilledEvent()
    {
        ExitArtillery();
        if (artilleryControllingOfficer != null)
        {
            this.artilleryControllingOfficer.OnItemKilledEvent -= _OnOfficerKilledEvent;
            this.artilleryControllingOfficer.OnItemMovedEvent -= _OnOfficerMovedEvent;
            this.artilleryControllingOfficer = null;
        }
    }

    void _OnOfficerMovedEvent()
    {
        GameOverlayWindowCtrl.instance.ResetArtilleryRangeCirclePosition();
    }

    IEnumerator _OnArtilleryMode()
    {
        yield return new WaitForSeconds(0.5f);
        isOnArtilleryMode = true;
    }

    public void ExitArtillery()
    {
        // Stopping the pending timer keeps a recent OnArtilleryMode from turning the mode back on
        // after this exit.
        isOnArtilleryMode = false;

        if (_OnArtilleryModeCoroutine != null)
            StopCoroutine(_OnArtilleryModeCoroutine);
        GameOverlayWindowCtrl.instance.OnExitArtilleryMode();
    }

    public void Pause(bool isTrue)
    {
        if (isTrue)
        {
            // A time scale of 0 freezes WaitForSeconds, so the mask, artillery and booster timers
            // all stop while paused.
            Time.timeScale = 0;
            isPaused = true;
        }
        else
        {
            Time.timeScale = 1;
            isPaused = false;
        }
    }

    public void OnGasAttackStarted()
    {
        isGasAttack = true;
        UIController.instance.ShowMessageLog("GAS GAS GAS!", Color.white, false);

        
        // Only the enemies already active are masked here; later enemies are masked by DropEnemy
        // while isGasAttack is true.
        for (int i = 0; i < enemyUnitsPooler.amountToPool; i++)
        {
            if (!enemyUnitsPooler.pooledItems[i].gameObject.activeInHierarchy)
                continue;

            SceneItemBaseCtrl sceneItem = enemyUnitsPooler.pooledItems[i];
            sceneItem.ActivateMask(true);
        }
    }

    /// <summary>
    /// Ending the attack only clears the flag; enemies that are already masked stay masked.
    /// </summary>
    public void OnGasAttackEnded()
    {
        isGasAttack = false;
        
    }

    /// <summary>
    /// Consumes one pack unless that booster is already active. Returns true when the stock before
    /// the decrement was positive. Example: stock 1 gives 0 and true; stock 0 stays 0 after the
    /// clamp and gives false. An active booster or an unknown id also gives false without touching
    /// the stock.
    /// </summary>
    public bool UseBoosterPack(int itemId)
    {
        int count = 0;

        switch (itemId)
        {
            case ((int)Data.BoosterPackItemIDs.ATTACK_2X):
                if (!isAttack2XBoosterPackActive)
                {
                    count = boosterAttack2XCount;
                    boosterAttack2XCount--;
                    boosterAttack2XCount = Mathf.Clamp(boosterAttack2XCount, 0, 999);
                    LocalStore.instance.SetData("booster_attack_2x_count", boosterAttack2XCount);
                }
                break;

            case ((int)Data.BoosterPackItemIDs.PRODUCTION_2X):
                if (!isProduction2XBoosterPackActive)
                {
                    count = boosterProduction2XCount;
                    boosterProduction2XCount--;
                    boosterProduction2XCount = Mathf.Clamp(boosterProduction2XCount, 0, 999);
                    LocalStore.instance.SetData("booster_production_2x_count", boosterProduction2XCount);
                }
                break;

            case ((int)Data.BoosterPackItemIDs.SHIELD):
                if (!isShieldBoosterPackActive)
                {
                    count = boosterShieldCount;
                    boosterShieldCount--;
                    boosterShieldCount = Mathf.Clamp(boosterShieldCount, 0, 999);
                    LocalStore.instance.SetData("booster_shield_2x_count", boosterShieldCount);
                }
                break;

            default:
                break;
        }

        return count > 0;
    }

    /// <summary>
    /// On success this starts the booster timer and then calls OnSuccess. On failure the purchase
    /// window opens only when the booster is not already active, meaning the stock had run out;
    /// either way false is returned.
    /// </summary>
    public bool DropBoosterPacks(int itemId, System.Action OnSuccess)
    {
        Data.BoosterPackItemData boosterPackItemData = Items.instance.GetBoosterPackItem(itemId);
        if (UseBoosterPack(itemId))
        {

            switch (itemId)
            {
                case ((int)Data.BoosterPackItemIDs.PRODUCTION_2X):
                    _dropProduction2XCoroutine = _DropBoosterCoroutine(boosterPackItemData);
                    StartCoroutine(_dropProduction2XCoroutine);
                    break;

                case ((int)Data.BoosterPackItemIDs.ATTACK_2X):
                    _dropAttack2XCoroutine = _DropBoosterCoroutine(boosterPackItemData);
                    StartCoroutine(_dropAttack2XCoroutine);
                    break;

                case ((int)Data.BoosterPackItemIDs.SHIELD):
                    _dropShieldCoroutine = _DropBoosterCoroutine(boosterPackItemData);
                    StartCoroutine(_dropShieldCoroutine);
                    break;

                default:
                    break;
            }

            if (OnSuccess != null)
                OnSuccess();

            return true;
        }
        else
        {
            if((itemId == ((int)Data.BoosterPackItemIDs.PRODUCTION_2X) && !isProduction2XBoosterPackActive) || 
                (itemId == ((int)Data.BoosterPackItemIDs.ATTACK_2X) && !isAttack2XBoosterPackActive) || 
                (itemId == ((int)Data.BoosterPackItemIDs.SHIELD) && !isShieldBoosterPackActive))
                UIController.instance.ShowBoosterPackPurchaseWindow(itemId, OnSuccess);
        }

        return false;
    }

    /// <summary>
    /// Sets the matching active flag at once, waits the pack's duration in scaled time and then
    /// clears the flag and its stored handle.
    /// </summary>
    IEnumerator _DropBoosterCoroutine(Data.BoosterPackItemData boosterPackItemData)
    {
        switch (boosterPackItemData.itemId)
        {
            case ((int)Data.BoosterPackItemIDs.PRODUCTION_2X):
                isProduction2XBoosterPackActive = true;
                break;

            case ((int)Data.BoosterPackItemIDs.ATTACK_2X):
                isAttack2XBoosterPackActive = true;
                break;

            case ((int)Data.BoosterPackItemIDs.SHIELD):
                isShieldBoosterPackActive = true;
                break;

            default:
                break;
        }

        yield return new WaitForSeconds(boosterPackItemData.duration);

        switch (boosterPackItemData.itemId)
        {
            case ((int)Data.BoosterPackItemIDs.PRODUCTION_2X):
                isProduction2XBoosterPackActive = false;
                _dropProduction2XCoroutine = null;
                break;

            case ((int)Data.BoosterPackItemIDs.ATTACK_2X):
                isAttack2XBoosterPackActive = false;
                _dropAttack2XCoroutine = null;
                break;

            case ((int)Data.BoosterPackItemIDs.SHIELD):
                isShieldBoosterPackActive = false;
                _dropShieldCoroutine = null;
                break;

            default:
                break;
        }
    }

    public bool PurchaseBoosterPack(int itemId, bool withAd)
    {
        Data.BoosterPackItemData boosterPackItemData = Items.instance.GetBoosterPackItem(itemId);

        // Watching an ad skips the coin payment entirely. Otherwise UseSpecialCoin must succeed,
        // and it shows "No Coins!" when it fails.
        if(withAd || UseSpecialCoin(boosterPackItemData.cost))
        {
            switch (boosterPackItemData.itemId)
            {
                case ((int)Data.BoosterPackItemIDs.PRODUCTION_2X):
                    boosterProduction2XCount++;
                    LocalStore.instance.SetData("booster_production_2x_count", boosterProduction2XCount);
                    break;

                case ((int)Data.BoosterPackItemIDs.ATTACK_2X):
                    boosterAttack2XCount++;
                    LocalStore.instance.SetData("booster_attack_2x_count", boosterAttack2XCount);
                    break;

                case ((int)Data.BoosterPackItemIDs.SHIELD):
                    boosterShieldCount++;
                    LocalStore.instance.SetData("booster_shield_2x_count", boosterShieldCount);
                    break;

                default:
                    break;
            }

            GameOverlayWindowCtrl.instance.RefreshBoosterPackItemButtonsCount();

            return true;
        }
        
        return false;
    }
}
