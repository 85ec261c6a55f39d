/*
 * Spawns one attack building at this object's position after a delay, then puts it into attack
 * state. The building is masked if a gas attack is already under way.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AttackBuildingInstantiatorCtrl : MonoBehaviour
{
    public int buildingId = -1;

    public float instantiationTime;

    SceneItemBaseCtrl _itemInstance;

    private void Start()
    {
        // A buildingId of -1 means no building is configured, so nothing is spawned.
        if (buildingId == -1)
            return;

        StartCoroutine(_Start());
    }

    IEnumerator _Start()
    {
        yield return new WaitForSeconds(instantiationTime);

        _itemInstance = SceneController.instance.AddAttackBuilding(buildingId, true, this.transform.position);
        _itemInstance.ActivateMask(SceneController.instance.isGasAttack);

        _itemInstance.RenderHelper.SetState(Data.State.ATTACK);
    }
}
