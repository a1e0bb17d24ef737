/*
 * Loads an asset bundle through WWW in one of three ways. The single-argument constructor opens a
 * local URL directly. A non-hybrid game uses Unity's versioned cache. A hybrid game asks
 * SlibBridge for a cached local copy; if none exists, it subscribes to AssetCached, requests
 * caching, and creates the WWW only when the matching asset arrives. The state properties read
 * from the WWW once it exists and from the cache result before that. Dispose releases the WWW and
 * removes the subscription.
 */
using System;
using System.IO;
using UnityEngine;

public class Loader : IDisposable
{
    private readonly string assetName;
    private readonly SlibBridge bridge;

    private CacheAssetData data;

    private WWW www;

    public Loader(string localUrl)
    {
        www = new WWW(localUrl);
    }

    public Loader(string url, int version)
    {
        assetName = GetAssetName(url, version);
        bridge = SlibBridge.Instance;

        if (Configuration.Instance.gameType == GameType.Hybrid)
        {
            var localUrl = bridge.GetAssetLocalUrl(assetName);

            if (!string.IsNullOrEmpty(localUrl))
            {
                www = new WWW(localUrl);
            }
            else
            {
                bridge.AssetCached += BridgeOnAssetCached;
                bridge.CacheAsset(assetName, url);
            }
        }
        else
        {
            www = WWW.LoadFromCacheOrDownload(url, version);
        }
    }

    public AssetBundle AssetBundle
    {
        get { return www != null ? www.assetBundle : null; }
    }

    public string Error
    {
        get { return www != null ? www.error : data != null ? data.Error : null; }
    }

    /// <summary>
    /// Before a WWW exists, this reports done only when caching has failed, so a pending cache
    /// request reads as not done.
    /// </summary>
    public bool IsDone
    {
        get { return www != null ? www.isDone : data != null && data.HasError; }
    }

    /// <summary>
    /// Stays at 0 while waiting for the bridge, because no WWW exists yet.
    /// </summary>
    public float Progress
    {
        get { return www != null ? www.progress : 0; }
    }

    public void Dispose()
    {
        if (www != null)
        {
            www.Dispose();
            www = null;
        }

        if (bridge != null)
        {
            bridge.AssetCached -= BridgeOnAssetCached;
        }
    }

    public static void CacheAsset(string url, int version)
    {
        var assetName = GetAssetName(url, version);

        SlibBridge.Instance.CacheAsset(assetName, url);
    }

    /// <summary>
    /// Example: version 3 and a URL whose path ends in "/bundles/level.unity3d" give
    /// "3_level.unity3d". The query is ignored because only AbsolutePath is used. A relative URL
    /// makes new Uri throw UriFormatException.
    /// </summary>
    public static string GetAssetName(string url, int version)
    {
        var uri = new Uri(url);
        var fileName = Path.GetFileName(uri.AbsolutePath);

        return string.Format("{0}_{1}", version, fileName);
    }

    private void BridgeOnAssetCached(CacheAssetData cacheAssetData)
    {
        // The event fires for every cached asset, so only the matching name is taken. The handler
        // then unsubscribes itself, and no WWW is created when caching reported an error.
        if (cacheAssetData.AssetName == assetName)
        {
            data = cacheAssetData;

            if (!cacheAssetData.HasError)
            {
                www = new WWW(cacheAssetData.LocalUrl);
            }

            bridge.AssetCached -= BridgeOnAssetCached;
        }
    }
}
