using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The cover page's cross-promotion icon: the index and its icon come from the download folder that stands in for the network.
    public class AppShelfTests
    {
        // A game on the folder, started once the index and its icon are in its download folder.
        static Play WithIndex(string folder, string version, string time)
        {
            string download = Path.Combine(folder, "download");
            Directory.CreateDirectory(Path.Combine(download, "unity_more_apps"));
            File.WriteAllText(Path.Combine(download, "unity_more_apps", "ballerina_moreapps.json"), "{\"version\":\"" + version + "\",\"time\":\"" + time
                + "\",\"main_app_id\":0,\"loop_delay\":5,\"more_apps\":[{\"id\":7,\"bundle_id\":\"com.example.other\",\"icon\":\"http://moreapps.example/icons/icon.png\""
                + ",\"promotion_url\":\"https://play.google.com/store/apps/details?id=com.example.other\"}]}");
            Directory.CreateDirectory(Path.Combine(download, "icons"));
            File.WriteAllBytes(Path.Combine(download, "icons", "icon.png"), new Texture2D(4, 2).EncodeToPNG());
            return new Play(folder).Do("wait 5");
        }

        static UnityEngine.UI.RawImage Shelf()
        {
            return GameObject.Find("CoverUI/AppShelf").GetComponent<UnityEngine.UI.RawImage>();
        }

        static Texture Shown()
        {
            return Shelf().texture;
        }

        // A game started offline (Application.internetReachability NotReachable, as GAME_NETWORK=offline makes it).
        static Play Offline(string folder, string version, string time)
        {
            Host.Reachability = NetworkReachability.NotReachable;
            try { return WithIndex(folder, version, time); }
            finally { Host.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        [Fact]
        public void TheIconIsShownAndTouchedAndCachedForOfflineAndANewIndexTimeRaisesTheVersion()
        {
            Play play = WithIndex(Play.NewFolder(), "0.1", "2026-01-01 10:00");
            Assert.Equal(4, Shown().width);
            Assert.Equal(1f, Shelf().color.a);
            Assert.True(File.Exists(Path.Combine(Application.temporaryCachePath, "icon_0.png")));
            Assert.Equal("2026-01-01 10:00", PlayerPrefs.GetString("tallenor_ad_update_time"));
            Assert.Equal(0, PlayerPrefs.GetInt("tallenor_ad_update_version"));

            // A touch on the shelf, the age gate answered, opens the shown app's store page.
            play.Do("click AgeGate/Age30", "click CoverUI/AppShelf");
            Assert.True(play.Logged("EtceteraAndroid.showWebView https://play.google.com/store/apps/details?id=com.example.other"));

            // Offline the cached index and icon are shown; the new index is not read.
            Offline(play.DataFolder, "0.1", "2026-02-01 10:00");
            Assert.Equal(4, Shown().width);
            Assert.Equal(0, PlayerPrefs.GetInt("tallenor_ad_update_version"));

            WithIndex(play.DataFolder, "0.1", "2026-02-01 10:00");
            Assert.Equal(4, Shown().width);
            Assert.Equal(1, PlayerPrefs.GetInt("tallenor_ad_update_version"));
            Assert.True(File.Exists(Path.Combine(Application.temporaryCachePath, "icon_1.png")));
        }

        [Fact]
        public void WithoutAnIndexOrWithOneOfAnotherVersionTheShelfShowsNothing()
        {
            // Offline with nothing cached: no index, and the shelf stays clear.
            Play play = Offline(Play.NewFolder(), "0.1", "2026-01-01 10:00");
            Assert.IsNotType<Texture2D>(Shown());
            Assert.Equal(0f, Shelf().color.a);
            Assert.True(play.Logged("index data download failed"));

            play = WithIndex(Play.NewFolder(), "0.2", "2026-01-01 10:00");
            Assert.IsNotType<Texture2D>(Shown());
            Assert.True(play.Logged("data version [0.2] NOT matched"));
        }
    }
}
