/*
 * Drives an artillery piece that lobs a projectile in a parabolic arc at the trench the player
 * occupies. Start spawns a separate controller item, whose death marks the parent item destroyed,
 * and then sets IDLE. SetState forwards each state to the base class and to the controller's
 * renderer, and entering ATTACK picks a target and launches the projectile. While the projectile
 * is launched, Update moves it each frame and calls Arrived at the target, which shows the hit
 * effect, plays the sound and applies the building attack through the parent's attack helper.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Prefab controller that handles artillery state.
/// </summary>
public class ArtilleryPrefabCtrl : SceneItemPrefabCtrl
{
    public GameObject ArtilleryController;
    public GameObject Particle;
    public GameObject Projectile;

    public Transform ProjectileStartPosition;
    public Transform TargetPosition;
    public Transform ArtilleryControllerPosition;
    public float speed;
    public float arcHeight;

    private bool _projectileStarted = false;
    private SceneItemBaseCtrl _artilleryController;

    private void Awake()
    {
    }

    void Start()
	{
        _parent = GetComponentInParent<SceneItemBaseCtrl>();
        _InstantiateArtilleryController();

        SetState(Data.State.IDLE);
    }

    public override void SetState(Data.State state)
    {
        // State changes that arrive before Start has found the parent are ignored.
        if (_parent == null)
        {
            return;
        }

        _currentState = state;

        base.SetState(state);

        _artilleryController.RenderHelper.SetState(state);

        // Each entry into ATTACK retargets and relaunches from the start point; any other state
        // parks the projectile there, hidden.
        if (state == Data.State.ATTACK)
        {
            SetTarget();
            Projectile.transform.position = ProjectileStartPosition.position;
            Projectile.SetActive(true);
            _projectileStarted = true;
        }
        else
        {
            Projectile.transform.position = ProjectileStartPosition.position;
            Projectile.SetActive(false);
            _projectileStarted = false;
        }
    }

    private void _InstantiateArtilleryController()
    {
        // Spawns the artillery controller at the marker as a separate item. Its death marks
        // this artillery's parent as destroyed.
        _artilleryController = SceneController.instance.DropEnemy((int)Data.SceneItemIDs.ARTILLERY_CONTROLLER, ArtilleryControllerPosition.position);        
        _artilleryController.OnItemKilledEvent += () =>
        {
            _parent.isDestroyed = true;
        };
    }

    void Update()
    {
        if (!_projectileStarted)
        {
            return;
        }

        float startPositionX = ProjectileStartPosition.position.x;
        float endPositionX = TargetPosition.position.x;
        float distance = endPositionX - startPositionX;

        // X advances by speed units per second, and MoveTowards stops exactly on the target X so
        // the arrival check can match.
        float nextX = Mathf.MoveTowards(Projectile.transform.position.x, endPositionX, speed * Time.deltaTime);
        float baseY = Mathf.Lerp(ProjectileStartPosition.position.y, TargetPosition.position.y, (nextX - startPositionX) / distance);
        // The parabola is zero at both ends and equals arcHeight halfway: with start 0, end 10 and
        // arcHeight 2, x 5 gives 2*5*(-5)/(-25) = 2.
        float arc = arcHeight * (nextX - startPositionX) * (nextX - endPositionX) / (-0.25f * distance * distance);
        Vector3 nextPosition = new Vector3(nextX, baseY + arc, Projectile.transform.position.z);
        Projectile.transform.position = nextPosition;

        if (nextPosition == TargetPosition.position)
        {
            Arrived();
        }
    }

    public void Arrived()
    {
        SceneController.instance.ShowParticle("ArtilleryHitFX", Projectile.transform.position);
        SoundController.instance.PlaySound("artillery_hit");

        _parent.AttackHelper.AttackForBuilding(Projectile.transform.position);
        _parent.AttackHelper.ResetAttackForBuilding();
    }

    private IEnumerator _Restart()
    {
        yield return new WaitForSeconds(2f);
        SetState(Data.State.ATTACK);
    }

    public void SetTarget()
    {
        if (_parent == null)
        {
            return;
        }

        // A negative trench index is treated as the first trench.
        int occupiedTrenchIndex = SceneController.instance.stage.occuppiedTrench;
        if (occupiedTrenchIndex < 0)
        {
            occupiedTrenchIndex = 0;
        }

        // With integer arguments Random.Range excludes the upper bound, so the offset is -2, -1, 0
        // or 1.
        float randomOffset = UnityEngine.Random.Range(-2, 2);
        Transform occupiedTrenchTransform = SceneController.instance.stage.WaypointsHelper.Trenches[occupiedTrenchIndex];
        TargetPosition.position = new Vector3(occupiedTrenchTransform.position.x + randomOffset, TargetPosition.position.y, TargetPosition.position.z);
    }
}
