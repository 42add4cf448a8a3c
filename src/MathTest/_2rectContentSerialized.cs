/*
 * Marker component for a result row; its Start and Update are empty.
 */
using UnityEngine;

namespace MathTest
{
    public class _2rectContentSerialized : MonoBehaviour
    {
        void Start()
        {

        }

        void Update()
        {

        }
    }
}
