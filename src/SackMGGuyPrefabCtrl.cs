/*
 * Places a controller enemy, taken from the scene's drop logic, at a marked transform when this
 * prefab starts. Every state change of this prefab is mirrored onto that controller's renderer,
 * and the controller is killed when the parent scene item is killed.
 */
using UnityEngine;

public class SackMGGuyPrefabCtrl : SceneItemPrefabCtrl
{
    public Transform SackMGGuyControllerPosition;

    private SceneItemBaseCtrl _sackMGGuyController;

    private void Awake()
    {
    }

    private void Start()
    {
        _parent = gameObject.GetComponentInParent<SceneItemBaseCtrl>();

        _InstantiateSackMGGuyController();

        SetState(Data.State.IDLE);

    }

    /// <summary>
    /// Ignored until Start has found _parent. Start creates the controller before its first
    /// SetState call, so the controller exists whenever this runs past the guard.
    /// </summary>
    public override void SetState(Data.State state)
    {
        if(_parent == null)
        {
            return;
        }
        _currentState = state;
        base.SetState(state);
        _sackMGGuyController.RenderHelper.SetState(state);
    }

    private void _InstantiateSackMGGuyController()
    {
        _sackMGGuyController = SceneController.instance.DropEnemy((int)Data.SceneItemIDs.ARTILLERY_CONTROLLER);
        _sackMGGuyController.transform.position = SackMGGuyControllerPosition.position;
        _parent.OnItemKilledEvent += () =>
        {
            _sackMGGuyController.Kill();
        };
    }
}
