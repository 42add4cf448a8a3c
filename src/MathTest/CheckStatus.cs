/*
 * Holds an inject switch that gates Update, where a left-click branch is reached only while inject
 * is true but does nothing; Start, Course2 and Course3 are empty, Course1 only logs, and
 * InitPosition creates an empty position map.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MathTest
{
    public class CheckStatus : MonoBehaviour
    {
        public bool inject = true;
        public GameObject panel;

        private void Start()
        {
        }

        //放置物体的对应位置的坐标
        private Dictionary<int, Vector3> pos;

        private void InitPosition()
        {
            pos = new Dictionary<int, Vector3>();
        }

        private void Course1(string m)
        {
            Debug.Log("course1~" + m);
        }

        private void Course2()
        {

        }

        private void Course3()
        {

        }

        private void Update()
        {
            if (!inject)
            {
                return;
            }

            if (Input.GetMouseButtonDown(0))
            {
            }
        }

    } 
}
