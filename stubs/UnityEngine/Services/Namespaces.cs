// Stand-in for the Unity engine: UnityEngine.SceneManagement and UnityEngine.Networking, which the scripts import but do not call.
namespace UnityEngine.SceneManagement
{
    // Present so the namespace exists.
    public static class SceneManager { }
}

namespace UnityEngine.Networking
{
    // Present so the namespace exists.
    public class UnityWebRequest { }
}
