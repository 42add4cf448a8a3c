/// <summary>
/// Constants shared by the path helpers.
/// </summary>
public class GlobalConst
{
    public static string FileProtocolAndroid = "file://";
}
