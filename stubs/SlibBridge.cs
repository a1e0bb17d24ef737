// Stand-in for the hybrid host app's bridge: it caches asset files in a folder of its own.
using System;
using System.IO;

public class CacheAssetData
{
    public string AssetName { get; set; }

    public string LocalUrl { get; set; }

    public bool HasError { get; set; }

    public string Error { get; set; }
}

public class SlibBridge
{
    private static readonly SlibBridge instance = new SlibBridge();

    public SlibBridge()
    {
        CacheFolder = Path.Combine(Path.GetTempPath(), "SlibBridgeCache");
    }

    public event Action<CacheAssetData> AssetCached;

    public static SlibBridge Instance
    {
        get { return instance; }
    }

    public string CacheFolder { get; set; }

    public string GetAssetLocalUrl(string assetName)
    {
        var path = Path.Combine(CacheFolder, assetName);
        return File.Exists(path) ? new Uri(path).AbsoluteUri : null;
    }

    public void CacheAsset(string assetName, string url)
    {
        var data = new CacheAssetData { AssetName = assetName };
        try
        {
            var path = Path.Combine(CacheFolder, assetName);
            Directory.CreateDirectory(CacheFolder);
            File.Copy(new Uri(url).LocalPath, path, true);
            data.LocalUrl = new Uri(path).AbsoluteUri;
        }
        catch (Exception e)
        {
            data.HasError = true;
            data.Error = e.Message;
        }

        var handler = AssetCached;
        if (handler != null) handler(data);
    }
}
