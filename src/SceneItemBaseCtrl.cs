/*
 * Central component of a pooled scene item. SetData resets it for reuse, loads its data by id and
 * wires the render, walk and attack helpers in that order; the render helper reads itemData and
 * isEnemy, so those must be set first. It tracks trench and guard-position progress, reacting to
 * walk helper callbacks by stopping or resuming walking and by notifying the scene controller.
 * Hits subtract the attacker's hitPoints, adjusted for masks and booster packs, and at zero Kill
 * hides and unloads the item before OnUnitKilled informs the stage and raises OnItemKilledEvent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneItemBaseCtrl : MonoBehaviour
{

    public UnityEngine.Events.UnityAction OnItemKilledEvent;
    public UnityEngine.Events.UnityAction OnItemMovedEvent;

    public Transform RenderContainer;
    public SceneItemRenderHelperCtrl RenderHelper;
    public SceneItemWalkHelperCtrl WalkHelper;
    public SceneItemAttackHelperCtrl AttackHelper;

    public Data.SceneItemData itemData;
    public bool isEnemy;

    /// <summary>
    /// Set to -1 by SetData until the item reaches a trench.
    /// </summary>
    public int currentTrenchIndex;
    public bool isInTrench;
    public float healthPoints;
    public bool isDestroyed;
    public bool isMaskActivated;

    /// <summary>
    /// Trench whose guard point was last assigned. It is -1 after SetData, so the first assignment
    /// can pass.
    /// </summary>
    private int _targetGuardTrench;
    public bool guardPositionReached;

    private GameObject _attackFx;

    public void SetData(int itemId, bool isEnemy, Vector3 position)
    {
        isDestroyed = false;
        this.isEnemy = isEnemy;
        isInTrench = false;
        currentTrenchIndex = -1;
        this.itemData = Items.instance.GetSceneItemById(itemId);

        // Kill and move listeners are cleared on reuse, before SetPosition raises the move event, so
        // handlers from the pooled item's previous life never fire.
        OnItemKilledEvent = null;
        OnItemMovedEvent = null;

        SetPosition(position);

        RenderHelper.SetParent(this);

        _targetGuardTrench = -1;
        WalkHelper.SetParent(this);

        // WalkHelper.SetParent drops the handlers of the pooled item's earlier life, so each is
        // added once.
        if(isEnemy)
        {
            WalkHelper.OnReachedTrench += OnEnemyUnitReachedTrench;
        }
        else
        {
            WalkHelper.OnReachedTrench += OnUserUnitReachedTrench;

            if(!isEnemy && !itemData.runAndHit && itemData.isWalkable)
            {
                AssignNewGuardDistance();
                WalkHelper.OnReachedGuardPosition += OnUserUnitReachedGuardPosition;
            }
        }

        AttackHelper.SetParent(this);

        healthPoints = itemData.healthPoints;
        isMaskActivated = false;

        Init();
    }

    public void Init()
    {
        // éœ€è¦åšéšæœºä½ç§»ï¼Œä½†æ˜¯æœºæªå¤´å­ä¸éœ€ä½ç§»
        if(itemData.itemId != (int)Data.SceneItemIDs.MACHINEGUNGUY)
        {
            // A small random x offset keeps stacked units from overlapping exactly. The
            // machine-gun guy is left unshifted.
            RenderContainer.localPosition = new Vector3(UnityEngine.Random.Range(-0.05f, 0.05f), 0, 0);
        }
    }
    //check new guard distance ===================================================================

    public bool AssignNewGuardDistance()
    {
        // The guard point lies guardDistance short of the occupied trench's x, using trench 0 when
        // none is occupied. It is taken only for a different trench and only if it lies further
        // along x. For example, a trench at 10 with guardDistance 2 gives 8, which replaces a
        // current 5 but not 9. Returns whether the point changed.
        var occuppiedTrench = SceneController.instance.stage.occuppiedTrench;
        if(occuppiedTrench == -1)
        {
            occuppiedTrench = 0;
        }
        var guardPositionX = SceneController.instance.stage.WaypointsHelper.Trenches[occuppiedTrench].position.x - itemData.guardDistance;

        if(this._targetGuardTrench != occuppiedTrench && guardPositionX > WalkHelper.guardPositionX)
        {
            WalkHelper.guardPositionX = guardPositionX;
            this._targetGuardTrench = occuppiedTrench;
            guardPositionReached = false;
            return true;
        }
        return false;
    }

    public void OnUserUnitReachedTrench(int trenchIndex)
    {
        isInTrench = true;
        currentTrenchIndex = trenchIndex;

        // Stop walk after arrive trench
        if(itemData.runAndHit)
        {
            // runAndHit units hold the trench; other units keep walking toward their guard point.
            WalkHelper.StopWalk();
        }
        else
        {
            WalkHelper.StartWalk();
        }

        //check if there is no enemy for occupy trench
        SceneController.instance.OnUnitReachedTrench(this);
    }

    public void OnEnemyUnitReachedTrench(int trenchIndex)
    {
        isInTrench = true;
        currentTrenchIndex = trenchIndex;
        WalkHelper.StopWalk();
        // Enemies wait a random time from the level data, then open the trench if they are still
        // alive.
        StartCoroutine(_OnEnemyUnitReachedTrench());
    }

    public void OnUserUnitReachedGuardPosition()
    {
        WalkHelper.StopWalk();
        guardPositionReached = true;
    }

    //wait and open trench

    private IEnumerator _OnEnemyUnitReachedTrench()
    {
        var waitTime = UnityEngine.Random.Range(SceneController.instance.stage.levelData.waitTimeMin, SceneController.instance.stage.levelData.waitTimeMax);
        yield return new WaitForSeconds(waitTime);

        if(!isDestroyed)
        {
            OpenCurrentTrenchAndTriggerWalk();
        }
    }

    public void OpenTrench()
    {
        // Only runAndHit items leave the trench; other items stay with isInTrench still set.
        if(!itemData.runAndHit)
        {
            return;
        }

        isInTrench = false;

        WalkHelper.StartWalk();
    }

    //receive hit ==========================================
    public void OnReceiveHit(SceneItemBaseCtrl attacker)
    {
        // Hits on a destroyed item are ignored, so OnUnitKilled runs once per life.
        if(isDestroyed)
        {
            return;
        }

        // ä¸æ©¡çš®è‰ä¸¸ Building çš„ HP ä¸å‡

        if(attacker.itemData.itemId == (int)Data.SceneItemIDs.GAS && isMaskActivated)
        {
            // Gas hits on masked items deal no damage.
            return;
        }

        // User items take no damage while the shield pack is active.
        if(!isEnemy && SceneController.instance.isShieldBoosterPackActive)
        {
            return;
        }

        var hitPoints = attacker.itemData.hitPoints;
        // Enemies take double damage under the attack booster; for example, hitPoints 5 removes
        // 10.
        if(isEnemy && SceneController.instance.isAttack2XBoosterPackActive)
        {
            hitPoints *= 2;
        }
        healthPoints -= hitPoints;

        if(healthPoints <= 0)
        {
            // Kill runs before OnUnitKilled, so kill handlers see the item already destroyed and
            // inactive.
            Kill();
            OnUnitKilled();
        }
    }

    //kill ==========================================

    public void Kill()
    {
        // Does not notify the stage or raise OnItemKilledEvent; only the hit path calls
        // OnUnitKilled after it.
        healthPoints = 0;
        WalkHelper.StopWalk();
        RenderHelper.SetState(Data.State.DESTROYED);
        isDestroyed = true;
        Unload();
    }

    public void Unload()
    {
        RenderHelper.Unload();
        WalkHelper.Unload();
        AttackHelper.Unload();

        // The object is deactivated rather than destroyed, which also drops it from the
        // active-only target scans.
        gameObject.SetActive(false);
    }

    public void OnUnitKilled()
    {
        SceneController.instance.stage.OnUnitKilled(this);
        SceneController.instance.ShowParticle( "DeadStateParticleSystem", transform.position, false, 1.5f );

        if(!isEnemy)
        {
            // Only user losses are counted.
            SceneController.instance.deathCount++;
        }

        if(OnItemKilledEvent != null)
        {
            OnItemKilledEvent();
        }
    }

    //occupy trench
    public void OpenCurrentTrenchAndTriggerWalk()
    {
        // The item leaves only when the stage reports more enemy units than stationary units at
        // this trench.
        var count = SceneController.instance.stage.GetUnitsCountEnemy( currentTrenchIndex );
        if(count > SceneController.instance.stage.GetStationaryUnitsCount( currentTrenchIndex ))
        {
            OpenTrench();
        }
    }

    public void OnOccuppiedNewTrench()
    {
        // Walking guard units move only when the newly occupied trench gives them a guard point
        // further ahead.
        if(!itemData.runAndHit && itemData.isWalkable)
        {
            //not was on target position
            if(AssignNewGuardDistance())
            {
                WalkHelper.StartWalk();
            }
        }
    }

    //others ==============================================================

    public void ActivateMask(bool isTrue)
    {
        isMaskActivated = isTrue;
        RenderHelper.WearMask( isTrue );
    }

    public void PlayAttackEffects()
    {
        if(itemData.attackSound != null)
        {
            SoundController.instance.PlaySound( itemData.attackSound, false, 1.0f );
        }

        if(itemData.attackFX != null && RenderHelper.prefab != null)
        {
            _attackFx = SceneController.instance.ShowParticle( itemData.attackFX, RenderHelper.prefab.GunPoint.transform.position, isEnemy, 2.0f );

            // Hides whichever effect _attackFx refers to when the kill event fires.
            OnItemKilledEvent += () => {
                if( _attackFx != null )
                {
                    _attackFx.SetActive( false );
                }
            };
        }
    }

    //position ================================================

    private Vector3 _currentPosition;
    public float currentPositionX;

    public Vector3 GetPosition()
    {
        return _currentPosition;
    }

    public float GetPositionX()
    {
        return currentPositionX;
    }

    public void SetPosition(Vector3 position)
    {
        // Keeps the cached position, the currentPositionX used by unit targeting, and the
        // transform in step, then raises OnItemMovedEvent.
        _currentPosition = position;
        currentPositionX = position.x;
        transform.position = position;

        if(OnItemMovedEvent != null)
        {
            OnItemMovedEvent();
        }
    }
}
