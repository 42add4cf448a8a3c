using UnityEngine;

namespace MathTest.Model
{
    /// <summary>A clip and its length in seconds.</summary>
    public class AudioInfos
    {
        public AudioClip clip;

        public float length;
    }
}
