namespace MathTest
{
    /// <summary>One question's result; a struct, so an unset slot of the array is usable as is.</summary>
    public struct ExamData
    {
        public bool isAnswer;

        public bool value;
    }

    public enum EffectType
    {
        Right,
        Wrong,
    }
}
