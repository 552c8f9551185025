/*
 * Tests for the MakeUp scene, where categories and items are clicked by their paths under
 * GameMakeupSceneManager. Drawing tools are moved with drag commands that StrokeTo builds from the
 * tool's resting position. Painting is checked by reading pixels from the character's
 * SkinnedMeshRenderer textures, scores through a GenerateStarSingal listener, and progress through
 * GameData fields such as MakeupToolsRecordList. Most tests note Host.Exceptions.Count after
 * entering the scene and assert that no exception was added after that point.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class MakeupTests
    {
        const string Scene = "GameMakeupSceneManager";
        /// <summary>
        /// Every path below starts at the scene manager object, so all tool and item lookups depend
        /// on that root name.
        /// </summary>
        const string Tool = Scene + "/RightAnchor/DragTool";
        const string Items = Scene + "/UIItemParent";

        // The MakeUp scene with its lipstick category open.
        static Play EnterMakeUp(Play play)
        {
            // Loads MakeUp, waits for it to settle, opens the lipstick category and returns the
            // same Play for chaining.
            return play.Do("load MakeUp",
                "wait 3",
                "click " + Scene + "/UICategoryParent/Makeup_Lipstick",
                "wait 1");
        }

        // A stroke of the tool from where it rests to a screen point.
        static string StrokeTo(float x, float y)
        {
            // The drag is relative, so the target becomes an offset from the tool's current
            // position. For a tool resting at (1100, 300), StrokeTo(1200, 480) gives "drag <tool>
            // 100 180 1".
            Vector3 rest = GameObject.Find(Tool).transform.position;
            // InvariantCulture writes fractional offsets with a dot whatever the machine's
            // culture.
            return string.Format(CultureInfo.InvariantCulture, "drag {0} {1} {2} 1", Tool, x - rest.x, y - rest.y);
        }

        static Material Skin(string model)
        {
            // GameObject.Find returns null for a missing part, and the GetComponent call then
            // throws.
            return GameObject.Find("MainCharacter_Parent/MainCharacter/" + model).GetComponent<SkinnedMeshRenderer>().material;
        }

        static Color32[] FacePixels(string model = "model_basic_001_head_001")
        {
            return ((Texture2D)Skin(model).mainTexture).GetPixels32();
        }

        [Fact]
        public void LipstickStrokePaintsTheFaceAndScoresOnce()
        {
            Play play = new Play();
            var stars = new List<string>();
            // Each star signal is recorded as its two arguments joined by a comma, for comparison
            // with the expected score text.
            play.Get<GenerateStarSingal>().AddListener((a, b) => stars.Add(a + "," + b));
            EnterMakeUp(play);
            // Exceptions raised while entering the scene are left out, and only those after this
            // count fail the test.
            int before = Host.Exceptions.Count;
            Assert.NotNull(GameObject.Find(Items + "/makeup_lipstick_item_001"));
            Assert.NotNull(GameObject.Find(Items + "/makeup_lipstick_item_002"));

            // A skin-coloured face, so that the (blank, white) lipstick shows.
            Skin("model_basic_001_head_001").mainTexture = SkinTexture();

            play.Do("click " + Items + "/makeup_lipstick_item_001", "wait 1");
            // The first stroke ends at (1200, 480). Every face pixel must still be the skin
            // colour, with no star and no record.
            play.Do(StrokeTo(1200, 480), "wait 1");
            Assert.All(FacePixels(), c => Assert.Equal(new Color32(230, 180, 160, 255), c));
            Assert.Empty(stars);
            Assert.Empty(play.Get<GameData>().MakeupToolsRecordList);

            // A stroke to (800, 250) must leave a pixel with red and green at 255, earn one star
            // and record Makeup_Lipstick once.
            play.Do(StrokeTo(800, 250), "wait 1");
            Assert.Contains(FacePixels(), c => c.r == 255 && c.g == 255);
            Assert.Equal(new[] { "5,35" }, stars);
            Assert.Equal(new[] { AssetCategoryType.Makeup_Lipstick }, play.Get<GameData>().MakeupToolsRecordList);

            // Repeating the same stroke must not add a second star or a duplicate record.
            play.Do(StrokeTo(800, 250), "wait 1");
            Assert.Single(stars);
            Assert.Single(play.Get<GameData>().MakeupToolsRecordList);
            Assert.Empty(Host.Exceptions.Skip(before));
        }

        static Texture2D SkinTexture()
        {
            // Builds a 64 by 64 texture, 4096 pixels, all in the colour the lipstick test checks
            // for.
            var skin = new Texture2D(64, 64);
            skin.SetPixels32(Enumerable.Repeat(new Color32(230, 180, 160, 255), 64 * 64).ToArray());
            return skin;
        }

        [Fact]
        public void GlossCheekEyeLineAndEyeShadowStrokesAreRecorded()
        {
            Play play = EnterMakeUp(new Play());
            int before = Host.Exceptions.Count;
            // A skin-coloured eye layer, so that the (blank, white) eye shadow shows.
            Skin("model_basic_001_eyeshadow_001").mainTexture = SkinTexture();
            // Each category is opened, its first item picked and one stroke drawn, and the record
            // list must follow this click order.
            foreach (string category in new[] { "EyeShadow", "Lipgloss", "Cheek", "Eyeline" })
            {
                play.Do("click " + Scene + "/UICategoryParent/Makeup_" + category, "wait 1",
                    "click " + Items + "/makeup_" + category.ToLower() + "_item_001", "wait 1");
                play.Do(StrokeTo(800, 250), "wait 1");
                // Only eye shadow gets a pixel check, on the eye layer that was given the skin
                // texture.
                if (category == "EyeShadow")
                    Assert.Contains(FacePixels("model_basic_001_eyeshadow_001"), c => c.r == 255 && c.g == 255);
            }
            Assert.Equal(new[] { AssetCategoryType.Makeup_EyeShadow, AssetCategoryType.Makeup_Lipgloss, AssetCategoryType.Makeup_Cheek,
                AssetCategoryType.Makeup_Eyeline }, play.Get<GameData>().MakeupToolsRecordList);
            Assert.Empty(Host.Exceptions.Skip(before));
        }

        [Fact]
        public void LockedLipstickWithoutAVideoAsksForTheMiniStore()
        {
            Play play = new Play();
            // With ads turned off no rewarded video is offered. The listener collects the bool the
            // mini store signal carries, and exactly one false is expected.
            play.Get<GameRecordStateModel>().CanShowAds = false;
            var store = new List<bool>();
            play.Get<GameShowMiniStoreSignal>().AddListener(store.Add);
            EnterMakeUp(play);
            int before = Host.Exceptions.Count;

            play.Do("click " + Items + "/makeup_lipstick_item_002", "wait 1");
            Assert.Equal(new[] { false }, store);
            // After the click the item still shows its Locked child and not its Select child.
            Assert.True(GameObject.Find(Items + "/makeup_lipstick_item_002").transform.Find("Locked").gameObject.activeSelf);
            Assert.False(GameObject.Find(Items + "/makeup_lipstick_item_002").transform.Find("Select").gameObject.activeSelf);
            Assert.Empty(Host.Exceptions.Skip(before));
        }

        [Fact]
        public void StickerSetsTheFaceDetailAndASecondClickClearsIt()
        {
            Play play = EnterMakeUp(new Play());
            int before = Host.Exceptions.Count;
            string sticker = Items + "/makeup_painting_item_001";
            // The sticker is checked in two places: the body material's _DetailTex3 slot and
            // GameData.lastPaintingData.
            Material body = GameObject.Find("MainCharacter_Parent/MainCharacter/model_basic_001_body_001").GetComponent<SkinnedMeshRenderer>().material;
            play.Do("click " + Scene + "/UICategoryParent/Makeup_Painting", "wait 1",
                "click " + sticker, "wait 1");
            Assert.NotNull(body.GetTexture("_DetailTex3"));
            Assert.Equal("makeup_painting_item_001", play.Get<GameData>().lastPaintingData);

            // Clicking the same sticker again clears the slot and sets lastPaintingData to an
            // empty string.
            play.Do("click " + sticker, "wait 1");
            Assert.Null(body.GetTexture("_DetailTex3"));
            Assert.Equal("", play.Get<GameData>().lastPaintingData);
            Assert.Empty(Host.Exceptions.Skip(before));
        }

        [Fact]
        public void WearItemPutsOnAClothAndASecondClickTakesItOff()
        {
            Play play = EnterMakeUp(new Play());
            int before = Host.Exceptions.Count;
            string brow = Items + "/makeup_eyebrow_item_002";
            // A worn eyebrow shows up as an object named after the item under MainCharacter, which
            // the second click removes.
            string worn = "MainCharacter_Parent/MainCharacter/makeup_eyebrow_item_002";
            play.Do("click " + Scene + "/UICategoryParent/Makeup_Eyebrow", "wait 1",
                "click " + brow, "wait 2");
            Assert.NotNull(GameObject.Find(worn));

            play.Do("click " + brow, "wait 2");
            Assert.Null(GameObject.Find(worn));
            Assert.Empty(Host.Exceptions.Skip(before));
        }

        [Fact]
        public void FromTheSecondVisitTheSpaButtonLeadsToTheLockedSpa()
        {
            // The first visit hides it.
            new Play().Do("load MakeUp", "wait 3");
            Assert.False(Object.FindObjectOfType<GameMakeupSceneManager>().transform.Find("Button_Next_Spa").gameObject.activeSelf);

            // Adding MakeUp to the entered scenes of the second-day record makes this a later
            // visit. The long wait covers the map's building delay and the scene load.
            Play play = MapTests.WithRecord(MapTests.SecondDay.Replace(";Home", ";Home;MakeUp"))
                .Do("wait 5", "click GameImageMapSceneManager/Buildings/MakeUp", "wait 8");
            Assert.True(GameObject.Find(Scene + "/Button_Next_Spa").activeSelf);
            // Spa is locked (unpaid): the switch shows its lock mask, then the mini store.
            play.Do("click " + Scene + "/Button_Next_Spa", "wait 7");
            // The switch reaches Spa, where the lock mask opens and then the mini store appears.
            Assert.Equal("Spa", SceneManager.GetActiveScene().name);
            Assert.True(play.Logged("Modal opened: UIPrefabs/SceneLockMaskPerfab"));
            Assert.NotNull(Object.FindObjectOfType<GameMiniStoreManager>());
            Assert.Empty(Host.Exceptions);
        }
    }
}
