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
                + "\",\"main_app_id\":0,\"loop_delay\":5,\"more_apps\":[{\"id\":7,\"bundle_id\":\"com.example.other\",\"icon\":\"http://moreapps.example/icons/icon.png\"}]}");
            Directory.CreateDirectory(Path.Combine(download, "icons"));
            File.WriteAllBytes(Path.Combine(download, "icons", "icon.png"), new Texture2D(4, 2).EncodeToPNG());
            return new Play(folder).Do("wait 5");
        }

        static Texture Shown()
        {
            return GameObject.Find("CoverUI/AppShelf").GetComponent<UnityEngine.UI.RawImage>().texture;
        }

        [Fact]
        public void TheIconIsShownAndCachedAndANewIndexTimeRaisesTheVersion()
        {
            Play play = WithIndex(Play.NewFolder(), "0.1", "2026-01-01 10:00");
            Assert.Equal(4, Shown().width);
            Assert.True(File.Exists(Path.Combine(Application.temporaryCachePath, "icon_0.png")));
            Assert.Equal("2026-01-01 10:00", PlayerPrefs.GetString("tallenor_ad_update_time"));
            Assert.Equal(0, PlayerPrefs.GetInt("tallenor_ad_update_version"));

            WithIndex(play.DataFolder, "0.1", "2026-02-01 10:00");
            Assert.Equal(4, Shown().width);
            Assert.Equal(1, PlayerPrefs.GetInt("tallenor_ad_update_version"));
            Assert.True(File.Exists(Path.Combine(Application.temporaryCachePath, "icon_1.png")));
        }

        [Fact]
        public void AnIndexOfAnotherVersionShowsNoIcon()
        {
            Play play = WithIndex(Play.NewFolder(), "0.2", "2026-01-01 10:00");
            Assert.IsNotType<Texture2D>(Shown());
            Assert.True(play.Logged("data version [0.2] NOT matched"));
        }
    }
}
