// Stand-in for the Unity engine: UIBehaviour and EventSystem, whose pointer-over-UI state the host sets.
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        public static bool hostPointerOverUI;

        public bool IsPointerOverGameObject() => hostPointerOverUI;
        public bool IsPointerOverGameObject(int pointerId) => hostPointerOverUI;
    }
}
