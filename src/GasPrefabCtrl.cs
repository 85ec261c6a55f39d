/*
 * Turns a gas particle effect on in ATTACK and off in other states, sizing it from the parent
 * item's splash attack data; Start finds the parent and sets IDLE.
 */
using UnityEngine;

/// <summary>
/// Prefab controller that handles gas state.
/// </summary>
public class GasPrefabCtrl : SceneItemPrefabCtrl
{
    public GameObject Particle;

    void Awake()
    {
    }

    void Start()
	{
        _parent = GetComponentInParent<SceneItemBaseCtrl>();

        SetState(Data.State.IDLE);
    }

    public override void SetState(Data.State state)
    {
        if (_parent == null)
        {
            return;
        }

        _currentState = state;

        if (Particle == null)
        {
            return;
        }

        Particle.SetActive(state == Data.State.ATTACK);

        var particleSystem = Particle.GetComponent<ParticleSystem>();
        var particleSystemMain = particleSystem.main;

        if (state == Data.State.ATTACK)
        {
            particleSystem.Play();
            particleSystemMain.startSpeed = _parent.itemData.splashAttackRadiusSpeed;
            // Lifetime is radius divided by speed, so particles stop at the splash radius: radius
            // 3 at speed 1.5 gives 2 seconds.
            particleSystemMain.startLifetime = _parent.itemData.splashAttackRadius / _parent.itemData.splashAttackRadiusSpeed;
        }
        else
        {
            particleSystemMain.startLifetime = 0;
        }
    }
}
