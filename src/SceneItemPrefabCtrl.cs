/*
 * Animation and layering wrapper for one DragonBones armature. It maps scene item states to
 * armature animations, toggles an optional mask object, and applies a sorting order to the
 * armature and one order higher to the mask. Start finds _parent as the nearest SceneItemBaseCtrl
 * up the hierarchy.
 */
using DragonBones;
using UnityEngine;

public class SceneItemPrefabCtrl : MonoBehaviour
{
    public UnityArmatureComponent Armature;
    public GameObject Mask;
    public GameObject GunPoint;

    public SceneItemBaseCtrl _parent;

    public Data.State _currentState;

    private void Start()
    {
        _parent = gameObject.GetComponentInParent<SceneItemBaseCtrl>();
    }

    public virtual void SetState(Data.State state)
    {
        _currentState = state;
        if(Armature != null)
        {
            switch(state)
            {
                case Data.State.ATTACK:
                    // Attack plays once; walk and idle use the animation's default play count.
                    // Other states, such as DESTROYED, leave the current animation running.
                    Armature.animation.Play("attack", 1);
                    break;
                case Data.State.WALK://walk
                    Armature.animation.Play("walk");
                    break;
                case Data.State.IDLE:
                    Armature.animation.Play("idle");
                    break;
            }
        }
    }

    public void WearMask(bool isTrue)
    {
        if(Mask != null)
        {
            Mask.SetActive(isTrue);
        }
    }

    public void SetSortingOrder(int sortingOrder)
    {
        if(Armature == null)
        {
            return;
        }

        var armatureOptimizer = Armature.GetComponent<ArmatureOptimizer>();
        if(armatureOptimizer != null)
        {
            // With an optimizer, its order is set and refreshed as well as the armature's own
            // order.
            armatureOptimizer.orderInLayer = sortingOrder;
            armatureOptimizer.RefreshOrder();
            Armature.sortingOrder = sortingOrder;
        }
        else
        {
            Armature.sortingOrder = sortingOrder;
        }

        if(Mask != null)
        {
            // The mask draws one order above the armature so it stays on top.
            Mask.GetComponent<SpriteRenderer>().sortingOrder = sortingOrder + 1;
        }
    }
}
