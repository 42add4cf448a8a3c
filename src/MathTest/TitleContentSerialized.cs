/*
 * Writes the user's name and score into the title texts of the results page; OverPageManager
 * supplies both.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MathTest
{
    public class TitleContentSerialized : MonoBehaviour
    {

        public Text userName;

        public Text userScore;

        public void UpdateUserName(string value)
        {
            userName.text = value;
        }

        public void UpdateUserScore(string value)
        {
            userScore.text = value;
        }
    }
}
