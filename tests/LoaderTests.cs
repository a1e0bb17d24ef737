/*
 * Tests Loader against file URLs in a new temporary folder. A standalone game loads a bundle that
 * was written or reports an error for a missing one. A hybrid game copies the bundle into the
 * bridge's cache folder under a name with the version in front, then loads that copy even after
 * the source file is deleted. Each loader is done as soon as it is constructed, so IsDone is
 * checked right away.
 */
using System;
using System.IO;
using Xunit;

public class LoaderTests : SceneTest
{
    private readonly string folder = Directory.CreateTempSubdirectory().FullName;

    private string Url(string fileName)
    {
        return new Uri(Path.Combine(folder, fileName)).AbsoluteUri;
    }

    private string Bundle(string fileName)
    {
        // The tests check only the loaded bundle's name, never these bytes.
        File.WriteAllBytes(Path.Combine(folder, fileName), new byte[] { 1, 2, 3 });
        return Url(fileName);
    }

    [Fact]
    public void StandaloneLoadsAPresentBundleAndReportsAMissingOne()
    {
        Scene.Build(AndroidPlatform.Google);

        using (var loader = new Loader(Bundle("coins.bundle"), 3))
        {
            Assert.True(loader.IsDone);
            Assert.Null(loader.Error);
            Assert.Equal("coins.bundle", loader.AssetBundle.name);
        }

        using (var loader = new Loader(Url("missing.bundle")))
        {
            Assert.True(loader.IsDone);
            Assert.NotNull(loader.Error);
            Assert.Null(loader.AssetBundle);
        }
    }

    [Fact]
    public void HybridCachesThenFindsTheCachedCopy()
    {
        Scene.Build(AndroidPlatform.Google);
        Configuration.Instance.gameType = GameType.Hybrid;
        SlibBridge.Instance.CacheFolder = Path.Combine(folder, "cache");
        var url = Bundle("fruit.bundle");

        using (var loader = new Loader(url, 2))
        {
            Assert.True(loader.IsDone);
            Assert.Null(loader.Error);
            // Version 2 and file fruit.bundle give the cached name 2_fruit.bundle.
            Assert.True(File.Exists(Path.Combine(folder, "cache", "2_fruit.bundle")));
        }

        File.Delete(Path.Combine(folder, "fruit.bundle"));
        using (var loader = new Loader(url, 2))
        {
            Assert.Null(loader.Error);
            Assert.NotNull(loader.AssetBundle);
        }

        using (var loader = new Loader(Url("missing.bundle"), 2))
        {
            Assert.True(loader.IsDone);
            Assert.NotNull(loader.Error);
            Assert.Null(loader.AssetBundle);
        }
    }

    [Fact]
    public void AssetNameIsVersionThenFileName()
    {
        // The host, path and query are dropped, so version 7 and coins.bundle join as
        // 7_coins.bundle.
        Assert.Equal("7_coins.bundle", Loader.GetAssetName("http://localhost/bundles/coins.bundle?v=1", 7));
    }
}
