/*
 * Ties a Dropdown to MathGameManager.test_mode. The flag is set true on Start; after that, option
 * 0 sets it true and any other option sets it false.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MathTest
{
    public class TestMode : MonoBehaviour
    {
        void Start()
        {
            // Needs MathGameManager.ProxyFace to be set, which its Awake does before any Start
            // runs.
            MathGameManager.ProxyFace.test_mode = true;
            gameObject.GetComponent<Dropdown>().onValueChanged.AddListener(delegate (int value)
            {
                if (value == 0)
                {
                    MathGameManager.ProxyFace.test_mode = true;
                }
                else
                {
                    MathGameManager.ProxyFace.test_mode = false;
                }

                Debug.Log(value);
            });
        }

        void Update()
        {

        }
    }
}
