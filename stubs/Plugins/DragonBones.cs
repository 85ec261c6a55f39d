// Stand-in for the DragonBones plug-in: a plain skeletal-animation renderer that only records what it plays and its order.
using UnityEngine;

namespace DragonBones
{
	public class Animation
	{
		public string lastAnimationName { get; private set; }

		public void Play(string animationName, int playTimes = -1)
		{
			lastAnimationName = animationName;
		}
	}

	public class UnityArmatureComponent : MonoBehaviour
	{
		public int sortingOrder;
		public Animation animation { get; } = new Animation();
	}

	public class ArmatureOptimizer : MonoBehaviour
	{
		public int orderInLayer;

		public void RefreshOrder()
		{
			var armature = GetComponent<UnityArmatureComponent>();
			if (armature != null)
			{
				armature.sortingOrder = orderInLayer;
			}
		}
	}
}
