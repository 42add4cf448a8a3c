/// <summary>
/// The loading transitions; each name is the prefab under Prefabs/Loading that shows it.
/// </summary>
public enum LoadingType
{
    TransitionMath,
}
