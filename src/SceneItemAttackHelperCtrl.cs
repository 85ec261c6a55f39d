/*
 * Drives attacking for one scene item each frame, choosing one of three cycles by item id: user
 * artillery, gas and enemy artillery buildings, or ordinary units. Units scan the opposing pool
 * along x and hit either every target within splash radius or the nearest target in range, then
 * block themselves for hitSpeed plus jitter through canAttack and the reload fields. Buildings and
 * user artillery start a coroutine that waits a random delay and then opens an active phase,
 * during which per-frame calls apply radius hits, with _radius growing when the item has a radius
 * speed. SetParent must run before Update, since every path reads _parent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneItemAttackHelperCtrl : MonoBehaviour
{
    public System.Action OnFinishAttack;

    /// <summary>
    /// Cleared by _ReloadAttackInTime and set again by _ReloadAttackUpdate once the reload time has
    /// passed.
    /// </summary>
    public bool canAttack = true;
    private SceneItemBaseCtrl _parent;
    public bool isAttacking;
    private float _nextReloadAttackTime;
    private bool _reloadAttackTriggered;
    private bool _isAttackStartedForBuilding;
    /// <summary>
    /// Counts finished building phases or user-artillery shots, compared against attackCycles,
    /// where -1 means unlimited.
    /// </summary>
    private int _attackCycle;
    private IEnumerator _doAttackForAttackBuildingCoroutine;
    private float _lastHitTime;
    private float _attackStartTime;
    /// <summary>
    /// Splash radius used by building and artillery hits. It starts at 0 and grows when
    /// splashAttackRadiusSpeed is positive; otherwise it is set to the full splashAttackRadius.
    /// Hits clamp it to splashAttackRadius.
    /// </summary>
    private float _radius;
    private bool _isAttackStartedForUserArtillery;
    private IEnumerator _doAttackForUserArtilleryCoroutine;

    /// <summary>
    /// Also resets the cycle count, last hit time and radius through Init, so a reused item starts
    /// fresh.
    /// </summary>
    public void SetParent(SceneItemBaseCtrl parent)
    {
        this._parent = parent;
        Init();
    }

    public void Init()
    {
        _attackCycle = 0;
        _lastHitTime = 0;
        _radius = 0;
    }

    public void Unload()
    {
    }

    public void Update()
    {

        // No attack logic runs while paused, after the war ends, or once the parent is destroyed.
        if(SceneController.instance.isPaused)
        {
            return;
        }

        if(SceneController.instance.warEnded)
        {
            return;
        }

        if(_parent.isDestroyed)
        {
            return;
        }

        // User artillery uses the timed cycle, gas and enemy artillery use the building cycle, and
        // every other item uses the per-target unit logic.
        if(_parent.itemData.itemId == (int)Data.SceneItemIDs.USER_ARTILLERY)
        {
            UpdateAttackForUserArtillery();
        } else if(_parent.itemData.itemId == (int)Data.SceneItemIDs.GAS || _parent.itemData.itemId == (int)Data.SceneItemIDs.ARTILLERY)
        {
            UpdateAttackForAttackBuilding();
        }
        else
        {
            UpdateAttackForUnit();
        }
    }

    //æ”»å‡» unit==================================================================

    public void UpdateAttackForUnit()
    {

        // Runs first so that a reload which expired since the last frame frees canAttack in this
        // same frame.
        _ReloadAttackUpdate();

        if(canAttack)
        {
            // æ”»å‡»å‰å»æˆ˜å£æ‰å¯ä»¥æ”»å‡» unit
            if(_parent.itemData.isWalkable && !_parent.itemData.runAndHit && !_parent.guardPositionReached)
            {
                return;
            }

            List<SceneItemBaseCtrl> attackableUnits = new List<SceneItemBaseCtrl>();

            var currentPositionX = _parent.currentPositionX;

            // Enemies target the user pool and user items target the enemy pool. Inactive pooled
            // entries are skipped below.
            SceneItemBaseCtrl[] opponents = _parent.isEnemy ? SceneController.instance.userUnitsPooler.pooledItems : SceneController.instance.enemyUnitsPooler.pooledItems;

            var isSplashAttack = _parent.itemData.splashAttackRadius > 0;

            if(isSplashAttack)
            {
                // è®¾ç½® splash attack

                for(var i = opponents.Length - 1; i >= 0; i--)
                {
                    if(!opponents[i].gameObject.activeInHierarchy)
                    {
                        continue;
                    }

                    var target = opponents[i];

                    if(target.itemData.healthPoints == 0)
                    {
                        continue;
                    }

                    if(!target.itemData.isAttackableByUnits)
                    {
                        continue;
                    }

                    // Only targets ahead count: user items face increasing x, enemies decreasing
                    // x. For example, a user item at x 2 ignores a target at x 1.5, since the
                    // distance is -0.5.
                    var distance = target.currentPositionX - currentPositionX;
                    if(!_parent.isEnemy && distance < 0)
                    {
                        continue;
                    }

                    if(_parent.isEnemy && distance > 0)
                    {
                        continue;
                    }

                    distance = Mathf.Abs(distance);
                    // Every forward target within splashAttackRadius is hit; attackRange is not
                    // used on this path.
                    if(distance <= _parent.itemData.splashAttackRadius)
                    {
                        attackableUnits.Add(target);
                    }
                }

                if(attackableUnits.Count > 0)
                {
                    // Items flagged inTrenchAttack fire only from inside a trench; other items
                    // fire anywhere.
                    if((_parent.itemData.inTrenchAttack && _parent.isInTrench) || (!_parent.itemData.inTrenchAttack))
                    {
                        Attack( attackableUnits );
                    }
                }
                else
                {
                    isAttacking = false;
                    // With nothing in reach, the item resumes walking unless it sits in a trench.
                    if(!_parent.isInTrench)
                    {
                        _parent.WalkHelper.StartWalk();
                    }
                }
            }
            else
            {
                // å•ä¸€ attack
                SceneItemBaseCtrl attackUnit = null;
                // Any in-range target closer than this replaces the current pick, so the nearest
                // one wins. For example, targets at 1.2 and 0.8 with range 1.5 pick the one at
                // 0.8.
                float attackUnitDistance = 9999;

                for(var i = opponents.Length - 1; i >= 0; i--)
                {


                    if(!opponents[i].gameObject.activeInHierarchy)
                    {
                        continue;
                    }

                    var target = opponents[i];

                    if(target.itemData.healthPoints == 0)
                    {
                        continue;
                    }

                    if(!target.itemData.isAttackableByUnits)
                    {
                        continue;
                    }

                    var distance = target.currentPositionX - currentPositionX;
                    if(!_parent.isEnemy && distance < 0)
                    {
                        continue;
                    }

                    if(_parent.isEnemy && distance > 0)
                    {
                        continue;
                    }

                    if(distance < 0)
                    {
                        distance = -distance;
                    }

                    if(distance <= _parent.itemData.attackRange)
                    {
                        if(distance < attackUnitDistance)
                        {
                            attackUnitDistance = distance;
                            attackUnit = target;
                        }
                    }
                }

                if(attackUnit != null)
                {
                    if((_parent.itemData.inTrenchAttack && _parent.isInTrench) || (!_parent.itemData.inTrenchAttack))
                    {
                        attackableUnits.Add(attackUnit);
                        Attack(attackableUnits);
                    }
                }
                else
                {
                    // Unlike the splash path, only walkable runAndHit items resume walking here,
                    // so units holding a guard position stay put.
                    isAttacking = false;
                    if(!_parent.isInTrench)
                    {
                        if(_parent.itemData.runAndHit && _parent.itemData.isWalkable)
                        {
                            _parent.WalkHelper.StartWalk();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stops walking, shows the attack state, hits each listed unit once and plays effects. It then
    /// schedules the next shot after hitSpeed plus a random -0.2 to 0.2 seconds; for example,
    /// hitSpeed 1 gives a reload between 0.8 and 1.2 seconds.
    /// </summary>
    public void Attack(List<SceneItemBaseCtrl> attackableUnits)
    {
        isAttacking = true;
        _parent.WalkHelper.StopWalk();
        _parent.RenderHelper.SetState(Data.State.ATTACK);

        foreach(var unit in attackableUnits)
        {
            unit.OnReceiveHit(_parent);
        }
        _parent.PlayAttackEffects();
        _ReloadAttackInTime(_parent.itemData.hitSpeed + UnityEngine.Random.Range(-0.2f, 0.2f));
    }

    /// <summary>
    /// Blocks UpdateAttackForUnit until Time.time passes the stored deadline.
    /// </summary>
    private void _ReloadAttackInTime(float time)
    {
        canAttack = false;
        _nextReloadAttackTime = Time.time + time;
        _reloadAttackTriggered = true;
    }

    private void _ReloadAttackUpdate()
    {
        if(!_reloadAttackTriggered)
        {
            return;
        }

        // The comparison is strict, so the reload ends on the first frame after the deadline.
        if(Time.time > _nextReloadAttackTime)
        {
            _reloadAttackTriggered = false;
            canAttack = true;
        }
    }

    //æ”»å‡» Building =============================================================================

    public void UpdateAttackForAttackBuilding()
    {
        // Once the coroutine has opened the phase, non-projectile buildings hit around their own
        // position every frame. Projectile buildings do no radius hits here.
        if(_isAttackStartedForBuilding)
        {
            if(!_parent.itemData.isProjectile)
            {
                AttackForBuilding(_parent.transform.position);
            }
        }
        else
        {
            // A new phase starts only while cycles remain (-1 means unlimited) and no coroutine is
            // pending, so at most one delay coroutine runs at a time.
            if(_parent.itemData.attackCycles == -1 || _attackCycle < _parent.itemData.attackCycles)
            {
                // å¼€å§‹æ”»å‡»
                if(_doAttackForAttackBuildingCoroutine == null)
                {
                    _doAttackForAttackBuildingCoroutine = _DoAttackForAttackBuilding();
                    StartCoroutine(_doAttackForAttackBuildingCoroutine);
                }
            }
        }
    }

    /// <summary>
    /// Waits a random delay between attackStartTimeMin and attackStartTimeMax, then opens the
    /// phase. With a positive hitTime the phase closes after that many seconds; otherwise it stays
    /// open until ResetAttackForBuilding is called. If the parent is destroyed during the delay,
    /// the coroutine field stays set, so no further phase starts.
    /// </summary>
    private IEnumerator _DoAttackForAttackBuilding()
    {
        var attackStartTime = UnityEngine.Random.Range(_parent.itemData.attackStartTimeMin, _parent.itemData.attackStartTimeMax);
        yield return new WaitForSeconds(attackStartTime);

        if(!_parent.isDestroyed)
        {
            _isAttackStartedForBuilding = true;

            if(_parent.itemData.splashAttackRadiusSpeed > 0)
            {
                _radius = 0;
            }
            else
            {
                _radius = _parent.itemData.splashAttackRadius;
            }

            _parent.RenderHelper.SetState(Data.State.ATTACK);

            // Gas also notifies the scene controller when its phase starts and ends.
            if(_parent.itemData.itemId == (int)Data.SceneItemIDs.GAS)
            {
                SceneController.instance.OnGasAttackStarted();
            }

            if(_parent.itemData.hitTime > 0)
            {
                yield return new WaitForSeconds(_parent.itemData.hitTime);
                ResetAttackForBuilding();

                if(_parent.itemData.itemId == (int)Data.SceneItemIDs.GAS)
                {
                    SceneController.instance.OnGasAttackEnded();
                }
            }
        }
    }

    /// <summary>
    /// Ends a building phase: returns to idle, counts one more cycle and clears the coroutine slot,
    /// so UpdateAttackForAttackBuilding can start the next delay.
    /// </summary>
    public void ResetAttackForBuilding()
    {
        _parent.RenderHelper.SetState(Data.State.IDLE);

        _attackCycle++;
        _isAttackStartedForBuilding = false;
        _doAttackForAttackBuildingCoroutine = null;
    }

    /// <summary>
    /// Grows the radius every frame by speed times frame time, but hits only once per hitSpeed
    /// seconds. For example, with speed 2, hitSpeed 0.5 and splashAttackRadius 3, the radius
    /// reaches 3 after 1.5 seconds, while each hit uses the radius of that moment. Because
    /// _lastHitTime starts at 0, the first hit lands as soon as Time.time is at least hitSpeed.
    /// </summary>
    public void AttackForBuilding(Vector3 point)
    {
        if(_parent.itemData.splashAttackRadiusSpeed > 0)
        {
            _radius += Time.deltaTime * _parent.itemData.splashAttackRadiusSpeed;
        }

        if(Time.time - _lastHitTime >= _parent.itemData.hitSpeed)
        {
            _lastHitTime = Time.time;

            var hitRadius = Mathf.Clamp(_radius, 0, _parent.itemData.splashAttackRadius);
            // Passing false limits hits to units in the user pool.
            foreach(var unit in _GetOpponentsOnRadius(point, hitRadius, false))
            {
                unit.OnReceiveHit(_parent);
            }
        }
    }

    /// <summary>
    /// Collects active, living units whose x lies within radius of the point; y and z are ignored.
    /// The user pool is scanned up to amountToPool, and the enemy pool is added only when allUnits
    /// is true. This reads transform x, not currentPositionX.
    /// </summary>
    private List<SceneItemBaseCtrl> _GetOpponentsOnRadius(Vector3 point, float radius, bool allUnits)
    {
        List<SceneItemBaseCtrl> units = new List<SceneItemBaseCtrl>();
        for(var i = 0; i < SceneController.instance.userUnitsPooler.amountToPool; i++)
        {
            var unit = SceneController.instance.userUnitsPooler.pooledItems[i];
            if(!unit.gameObject.activeInHierarchy)
            {
                continue;
            }
            if(unit.itemData.healthPoints == 0)
            {
                continue;
            }

            var distance = Mathf.Abs(unit.transform.position.x - point.x);

            if(distance <= radius)
            {
                units.Add(unit);
            }
        }

        if(allUnits)
        {
            for(var i = SceneController.instance.enemyUnitsPooler.pooledItems.Length - 1; i >= 0; i--)
            {
                var unit = SceneController.instance.enemyUnitsPooler.pooledItems[i];
                if(!unit.gameObject.activeInHierarchy)
                {
                    continue;
                }
                if(unit.itemData.healthPoints == 0)
                {
                    continue;
                }

                var distance = Mathf.Abs(unit.transform.position.x - point.x);
                if(distance <= radius)
                {
                    units.Add(unit);
                }
            }
        }

        return units;
    }

    //æ”»å‡» User Artillery =======================================================================

    public void UpdateAttackForUserArtillery()
    {
        // While the firing window is open, each frame may fire a shot. Otherwise a new window is
        // requested while cycles remain.
        if(_isAttackStartedForUserArtillery)
        {
            AttackForUserArtillery(_parent.transform.position);
        }
        else
        {
            if(_parent.itemData.attackCycles == -1 || _attackCycle < _parent.itemData.attackCycles)
            {
                // å¼€å§‹æ”»å‡»
                if(_doAttackForUserArtilleryCoroutine == null)
                {
                    _doAttackForUserArtilleryCoroutine = _DoAttackForUserArtillery();
                    StartCoroutine(_doAttackForUserArtilleryCoroutine);
                }
            }
        }
    }

    /// <summary>
    /// Splits hitSpeed into attackCycles shots; for example, hitSpeed 3 with attackCycles 6 fires
    /// every 0.5 seconds. Each shot moves this helper to the parent's position shifted along +x by
    /// a random amount between 0 and half of attackRange, plays effects there and hits units of
    /// both sides within the clamped radius.
    /// </summary>
    public void AttackForUserArtillery(Vector3 point)
    {
        if(_parent.itemData.splashAttackRadiusSpeed > 0)
        {
            _radius += Time.deltaTime * _parent.itemData.splashAttackRadiusSpeed;
        }

        if(Time.time - _lastHitTime >= _parent.itemData.hitSpeed / _parent.itemData.attackCycles)
        {
            point.x += UnityEngine.Random.Range(0, _parent.itemData.attackRange / 2);
            transform.position = point;
            _parent.PlayAttackEffects();
            _lastHitTime = Time.time;

            var hitRadius = Mathf.Clamp(_radius, 0, _parent.itemData.splashAttackRadius);
            foreach(var unit in _GetOpponentsOnRadius(point, hitRadius, true))
            {
                unit.OnReceiveHit(_parent);
            }
            // One cycle is counted per shot, so the update stops opening windows after
            // attackCycles shots.
            _attackCycle++;
        }
    }

    /// <summary>
    /// Opens a firing window of hitSpeed seconds after a random start delay. It then clears the
    /// flag and the slot, so another window can start if cycles remain.
    /// </summary>
    private IEnumerator _DoAttackForUserArtillery()
    {
        var attackStartTime = UnityEngine.Random.Range(_parent.itemData.attackStartTimeMin, _parent.itemData.attackStartTimeMax);
        yield return new WaitForSeconds(attackStartTime);

        if(!_parent.isDestroyed)
        {
            _isAttackStartedForUserArtillery = true;

            if(_parent.itemData.splashAttackRadiusSpeed > 0)
            {
                _radius = 0;
            }
            else
            {
                _radius = _parent.itemData.splashAttackRadius;
            }

            yield return new WaitForSeconds(_parent.itemData.hitSpeed);

            _doAttackForUserArtilleryCoroutine = null;
            _isAttackStartedForUserArtillery = false;
        }
    }
}
