/*
 * Holds the question bank set up on the scene object and exposes it through the ProxyFace
 * singleton. MathGameManager reads questionFields by step for the question count, the layout type
 * and the sprites. Each question's kind is taken from the type of its first sprite. A separate
 * re_questionFields list is read the same way through the Re methods.
 */
using UnityEngine;
using System.Collections.Generic;
using MathTest.Model;

namespace MathTest
{
    public class StaticConfig : MonoBehaviour
    {

        void Awake()
        {
            ProxyFace = this;
        }
        void OnDestroy()
        {
            ProxyFace = null;
        }
        /// <summary>
        /// 题库ID，类型，正确答案
        /// </summary>
        public static StaticConfig ProxyFace { get; private set; }

        /// <summary>
        /// 所有题目类型的数量
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public int getCount(int index)
        {
            // Returns the number of sprites in question index, not the number of questions.
            return questionFields[index].Length;
        }


        /// <summary>
        /// 题库,题目的类型根据第一张图的类型判定
        /// </summary>
        public QuestionField[] questionFields = new QuestionField[1];


        [System.Obsolete("use getQuestion First")]
        public SpriteField[] getSprite(int index) { return questionFields[index].sprites; }

        /// <summary>
        /// index is zero-based and must be below questionFields.Length.
        /// </summary>
        public QuestionField getQuestion(int index) { return questionFields[index]; }

        public List<QuestionField> re_questionFields { get; set; } = new List<QuestionField>();//错题集

        /// <summary>
        /// 返回错题集合的数量
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public int getReCount(int index)
        {
            return re_questionFields[index].Length;
        }

        /// <summary>
        /// 获取错题集合中的题目
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public QuestionField getReQuestion(int index)
        {
            return re_questionFields[index];
        }
    }
}
