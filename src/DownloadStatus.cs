/// <summary>
/// Where a resource package stands on the device. Saved as its number in the config lists.
/// </summary>
public enum DownloadStatus
{
    WaitDownload,
    Downloading,
    WaitVerify,
    DownloadComplete,
}
