using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The cross-promotion icon: the index and its icon come from the download folder that stands in for the network.
    public class AppShelfTests
    {
        static void WriteIndex(string version, string time)
        {
            string folder = Path.Combine(Host.DownloadFolder, "unity_more_apps");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "ballerina_moreapps.json"), "{\"version\":\"" + version + "\",\"time\":\"" + time
                + "\",\"main_app_id\":0,\"loop_delay\":5,\"more_apps\":[{\"id\":7,\"bundle_id\":\"com.example.other\",\"icon\":\"http://moreapps.example/icons/icon.png\"}]}");
            Texture2D icon = new Texture2D(4, 2);
            Directory.CreateDirectory(Path.Combine(Host.DownloadFolder, "icons"));
            File.WriteAllBytes(Path.Combine(Host.DownloadFolder, "icons", "icon.png"), icon.EncodeToPNG());
        }

        static Texture Shown(Play play)
        {
            play.Do("add Shelf TallenorAppShelfFadeDisplay", "wait 5");
            return GameObject.Find("Shelf").GetComponent<RenreRia.EmbeddedAdvertising.TallenorAppShelfFadeDisplay>().mIconRawTexture.texture;
        }

        [Fact]
        public void TheIconIsShownAndCachedAndANewIndexTimeRaisesTheVersion()
        {
            Play play = new Play();
            WriteIndex("0.1", "2026-01-01 10:00");
            Assert.Equal(4, Shown(play).width);
            Assert.True(File.Exists(Path.Combine(Application.temporaryCachePath, "icon_0.png")));
            Assert.Equal("2026-01-01 10:00", PlayerPrefs.GetString("tallenor_ad_update_time"));
            Assert.Equal(0, PlayerPrefs.GetInt("tallenor_ad_update_version"));

            Play next = new Play(play.DataFolder);
            WriteIndex("0.1", "2026-02-01 10:00");
            Assert.NotNull(Shown(next));
            Assert.Equal(1, PlayerPrefs.GetInt("tallenor_ad_update_version"));
            Assert.True(File.Exists(Path.Combine(Application.temporaryCachePath, "icon_1.png")));
        }

        [Fact]
        public void AnIndexOfAnotherVersionShowsNoIcon()
        {
            Play play = new Play();
            WriteIndex("0.2", "2026-01-01 10:00");
            Assert.IsNotType<Texture2D>(Shown(play));
            Assert.True(play.Logged("data version [0.2] NOT matched"));
        }
    }
}
