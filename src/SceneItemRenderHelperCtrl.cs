/*
 * Builds and manages the visual part of a scene item. Init, called through SetParent, picks a
 * sorting order from current unit counts, instantiates the armature prefab named in the item's
 * render data under RenderContainer, and flips the parent for enemies. State and mask changes are
 * forwarded to that prefab, and Unload destroys everything under RenderContainer.
 */
using UnityEngine;

public class SceneItemRenderHelperCtrl : MonoBehaviour
{
    public const int sortingOrderStartIndex = 20;
    public SceneItemPrefabCtrl prefab;

    private SceneItemBaseCtrl _parent;

    private Data.State _currentState;

    private int _sortingOrder;

    public void SetParent(SceneItemBaseCtrl parent)
    {
        this._parent = parent;
        Init();
    }

    public void Init()
    {
        // äº‚æ•°å€¼æ…‹
        _sortingOrder = sortingOrderStartIndex + (SceneController.instance.GetAllUserUnitsCount() + SceneController.instance.GetAllEnemyUnitsCount()) % 100;

        if(_parent.itemData.renderData.armaturePrefabName != null)
        {
            var prefab = SceneController.instance.GetSceneItemPrefabByName(_parent.itemData.renderData.armaturePrefabName);

            var instance = Utils.CreateInstance(prefab.gameObject, _parent.RenderContainer.gameObject, true);
            instance.transform.localPosition = Vector3.zero;

            this.prefab = instance.GetComponentInChildren<SceneItemPrefabCtrl>();
            this.prefab.SetSortingOrder(_sortingOrder);
        }

        Flip(_parent.isEnemy);
    }

    public void Unload()
    {
        foreach(Transform child in _parent.RenderContainer)
        {
            Destroy( child.gameObject );
        }
    }

    public void Update()
    {

    }

    public void SetState(Data.State state)
    {
        _currentState = state;
        // Items with no armature prefab skip the animation call.
        if(prefab != null && prefab.gameObject != null)
        {
            prefab.SetState(state);
        }

        if(_parent.itemData.itemId == (int)Data.SceneItemIDs.MACHINEGUNGUY)
        {
            // The machine-gun guy also drives a MachineGunCtrl child, which is expected to
            // exist for that item.
            GetComponentInChildren<MachineGunCtrl>().SetState(state);
        }
    }

    public void ResetAnimation()
    {

    }

    public void Flip(bool isTrue)
    {
        // Enemies get x scale -1 on the whole item, mirroring it to face the opposite way.
        _parent.transform.localScale = new Vector3(isTrue ? -1 : 1, 1, 1);
    }

    public void WearMask(bool isTrue)
    {
        if(prefab != null)
        {
            prefab.WearMask(isTrue);
        }
    }
}
