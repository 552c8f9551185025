// Dress-up: the doll in the default outfit, categories and items from the item data, the dressing rules, the score
// and the saved outfit.
using System;
using System.IO;
using System.Linq;
using TabTale.Zenmenia;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit makes a new instance for each test and disposes it afterwards, so Host.Reset runs
    /// after every test.
    /// </summary>
    public class DressTests : IDisposable
    {
        const string Scene = "GameDressupSceneManager/";

        // Ends the game while its data folder is still set: leaving Dressup saves the outfit, and a game ended by the
        // next Play (which sets its new folder first) would save it into that folder.
        public void Dispose()
        {
            Host.Reset();
        }

        /// <summary>
        /// Sorts the worn asset ids so that comparisons do not depend on the order of the status
        /// dictionary.
        /// </summary>
        static string[] Worn(Play play)
        {
            return play.Get<GamePlayerDressController>().mCharacterController.GetDressupStatusDic.Values
                .Select(d => d.targetAssetId).OrderBy(id => id).ToArray();
        }

        /// <summary>
        /// Builds a click command on a category button, for example "click
        /// GameDressupSceneManager/UICategoryParent/Dressup_Skirts".
        /// </summary>
        static string Open(string category)
        {
            return "click " + Scene + "UICategoryParent/" + category;
        }

        static string Choose(string itemId)
        {
            return "click " + Scene + "UIItemParent/" + itemId;
        }

        [Fact]
        public void TheDollIsDressedByTheRulesOfItsCategories()
        {
            Play play = new Play().Do("wait 2", "load Dressup", "wait 3");
            Assert.Empty(Host.Exceptions);
            // The default outfit of nine items, listed in sorted order to match Worn.
            Assert.Equal(new[] { "dressup_leotards_item_001_1", "dressup_shoes_item_001_1", "hairsalon_hair_item_002_1",
                "model_basic_001_body_001", "model_basic_001_eyeshadow_001", "model_basic_001_head_001",
                "model_makeup_001_eyebrow_001", "model_makeup_001_eyecolor_001", "model_makeup_001_eyelash_001" }, Worn(play));
            Assert.Equal(1, play.Get<GameRecordStateModel>().currentStar);
            Assert.True(play.Logged("Dressup_duration_unlocked"));
            // The first category lists its items, the worn one chosen.
            Transform items = GameObject.Find(Scene + "UIItemParent").transform;
            Assert.Equal(new[] { "dressup_leotards_item_001_1", "dressup_leotards_item_002_1", "dressup_leotards_item_003_1" },
                Enumerable.Range(0, items.childCount).Select(i => items.GetChild(i).name).ToArray());
            // Only the first item, the worn leotard, shows its Select marker.
            Assert.True(items.GetChild(0).Find("Select").gameObject.activeSelf);

            // A tutu takes the leotard off; a skirt brings it back; the worn leotard chosen again changes nothing.
            play.Do(Open("Dressup_Tutus"), "wait 1", Choose("dressup_tutus_item_001_1"), "wait 2");
            Assert.Contains("dressup_tutus_item_001_1", Worn(play));
            // Tutu and leotard exclude each other: choosing the tutu takes the leotard off.
            Assert.DoesNotContain("dressup_leotards_item_001_1", Worn(play));
            play.Do(Open("Dressup_Skirts"), "wait 1", Choose("dressup_skirts_item_001_1"), "wait 2");
            Assert.Contains("dressup_leotards_item_001_1", Worn(play));
            Assert.Contains("dressup_skirts_item_001_1", Worn(play));
            // The skirt puts the leotard back on and takes the tutu off.
            Assert.DoesNotContain("dressup_tutus_item_001_1", Worn(play));
            // The camera stays where the category put it.
            Assert.True(Vector3.Distance(new Vector3(-0.81f, 11.65f, 28.01f), Camera.main.transform.localPosition) < 0.01f);
            string[] before = Worn(play);
            play.Do(Open("Dressup_Leotards"), "wait 1", Choose("dressup_leotards_item_001_1"), "wait 2");
            // Choosing the worn leotard again leaves the outfit as it was and only logs the
            // message.
            Assert.Equal(before, Worn(play));
            Assert.True(play.Logged(" Already wear dressup_leotards_item_001_1"));

            // A tap on a worn garment opens its category.
            play.Do(Open("Dressup_Hairdeco"), "wait 1");
            Camera camera = Camera.main;
            Vector3 doll = play.Get<GamePlayerDressController>().mCharacterTrans.position;
            // Aims 0.3 world units above the doll's root, projected to screen pixels.
            Vector2 point = camera.WorldToScreenPoint(doll + Vector3.up * 0.3f);
            // Invariant formatting keeps '.' as the decimal point, so the tap coordinates do not
            // depend on the machine's culture.
            play.Do(FormattableString.Invariant($"tap {point.x} {point.y}"), "wait 0.5");
            // Takes the object name after ": " from the last "Tapped Object : " log line. The
            // category that opened, lower-cased, must be the start of that name.
            string tapped = play.Lines.Last(l => l.Contains("Tapped Object : ")).Split(": ").Last();
            string opened = play.Get<GameData>().lastSceneUICategoryData.categoryName;
            Assert.StartsWith(opened.ToLower(), tapped);

            Assert.Equal(300, play.Get<GamePlayerDressController>().mCharacterController.GetDressScore());

            // Earrings, necklace and gloves together count 100 once.
            play.Do(Open("Dressup_Earrings"), "wait 1", Choose("dressup_earrings_item_001_1"), "wait 2",
                Choose("dressup_necklace_item_001_1"), "wait 2", Choose("dressup_gloves_item_001_1"), "wait 2");
            Assert.Contains("dressup_gloves_item_001_1", Worn(play));
            // The three accessories together raise the score from 300 to 400, once.
            Assert.Equal(400, play.Get<GamePlayerDressController>().mCharacterController.GetDressScore());
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void TheRingsAdPopupClosesByItsButtonAndTakesTheMaskDown()
        {
            Play play = new Play().Do("wait 2", "load Dressup", "wait 3", Open("Dressup_Ring"), "wait 1");
            Assert.True(GameObject.Find(Scene + "Mask").activeSelf);
            Assert.NotNull(GameObject.Find("AdsBannerPopupPrefab(Clone)"));
            play.Do("click AdsBannerPopupPrefab(Clone)/Close", "wait 1");
            Assert.Null(GameObject.Find("AdsBannerPopupPrefab(Clone)"));
            Assert.False(GameObject.Find(Scene + "Mask").activeSelf);
            Assert.True(play.Logged("Modal closed: UIPrefabs/AdsBannerPopupPrefab"));
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void LeavingSavesTheOutfitAndTheAvatarAndTheNextRunWearsIt()
        {
            Play play = new Play().Do("wait 2", "load Dressup", "wait 3",
                Open("Dressup_Skirts"), "wait 1", Choose("dressup_skirts_item_001_1"), "wait 2",
                "click " + Scene + "MapButton", "wait 5");
            // Only exceptions whose stack trace mentions "Dress" fail this test; others are
            // tolerated.
            Assert.DoesNotContain(Host.Exceptions, e => e.StackTrace.Contains("Dress"));
            Assert.True(play.Logged("Dressup score 300"));
            Assert.Equal(300, play.Get<GameData>().DressUpScore);
            Texture2D avatar = new Texture2D(2, 2);
            // LoadImage resizes the texture to the image it reads, so the width checked next is
            // that of the saved avatar file.
            Assert.True(avatar.LoadImage(File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "characterAvatarImage.png"))));
            Assert.Equal(80, avatar.width);
            // The avatar's corner pixel is fully transparent.
            Assert.Equal(0f, avatar.GetPixel(0, 0).a);
            TallenorCharacterRecordData record = play.Get<GameRecordStateModel>().GetCharacterRecordData;
            Assert.Equal(GameCharacterTypes.Ada, record.GetRecordCharacterType());
            Assert.Contains("dressup_skirts_item_001_1", record.GetRecordClothesList());
            Assert.Equal("Ballerina", record.GetRecordCharacterName());

            // A new game on the same folder reads the saved record back and wears the skirt
            // together with the leotard.
            Play next = new Play(play.DataFolder).Do("wait 2", "load Dressup", "wait 3");
            Assert.Contains("dressup_skirts_item_001_1", Worn(next));
            Assert.Contains("dressup_leotards_item_001_1", Worn(next));
            Assert.Equal(1, next.Get<GameRecordStateModel>().currentStar);
        }
    }
}
