using System;

/// <summary>
/// One package of an exam (v1/test/package) or a single module (v1/module/package), keyed by the
/// exam or module id in LevelId, with its local download state.
/// </summary>
[Serializable]
public class ModuleResInfo : ListItemInfo
{
    public int Id;

    public string FileUrl;

    /// <summary>The zip's file name, "md5.zip", as FileUtil.CheckZipMd5 checks it.</summary>
    public string LevelFile;

    public string Md5;

    public int Size;

    public int Version;

    /// <summary>The version of the package that was last verified on the device.</summary>
    public int LocalVersion;

    public string SavePath;

    public DownloadStatus DownloadStatus = DownloadStatus.WaitDownload;

    public bool IsUnZiped;

    public bool IsNoBgDownload;

    public override void JsonMap(LitJson.JsonData data)
    {
        Id = JsonDataConverter.GetInt(data, "id");
        LevelId = JsonDataConverter.GetInt(data, "test_id", JsonDataConverter.GetInt(data, "module_id"));
        FileUrl = JsonDataConverter.GetString(data, "file_url");
        LevelFile = JsonDataConverter.GetString(data, "file_name");
        Md5 = JsonDataConverter.GetString(data, "md5");
        Size = JsonDataConverter.GetInt(data, "size");
        Version = JsonDataConverter.GetInt(data, "version");
    }
}
