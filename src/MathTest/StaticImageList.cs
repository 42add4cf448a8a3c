/*
 * Shared sprite list: the result rows use images[0] for right marks, images[1] for wrong marks and
 * images[2] for selected answers.
 */
using UnityEngine;

namespace MathTest
{
    public class StaticImageList : MonoBehaviour
    {

        public static StaticImageList ProxyFace { get; private set; }

        public Sprite[] images;

        void Awake()
        {
            ProxyFace = this;
        }

        void OnDestroy()
        {
            ProxyFace = null;
        }
    }
}
