/// <summary>
/// Kinds of gold reward; the lower-case name is the type sent to the server.
/// </summary>
public enum AddGoldType
{
    Game
}
