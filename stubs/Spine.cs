// Stand-in for the Spine runtime's SkeletonAnimation: keeps the animation name and time scale, draws nothing.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        [SerializeField]
        string _animationName;
        public float timeScale = 1f;

        // Null halts the animation.
        public string AnimationName
        {
            get { return _animationName; }
            set
            {
                if (value == _animationName)
                {
                    return;
                }
                _animationName = value;
                if (value != null)
                {
                    Engine.Print("[anim] " + name + " " + value);
                }
            }
        }
    }
}
