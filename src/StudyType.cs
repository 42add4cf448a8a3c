/// <summary>
/// Which part of a level a progress update is for: the level's game or its exam.
/// </summary>
public enum StudyType
{
    Game,
    Exam
}
