/*
 * Xunit tests that drive the game through a Play session by feeding it text commands such as wait,
 * click, tap, drag, pinch, key, load, tree and scene. After each run, the tests check Unity
 * objects, the session's logged lines and the models fetched with Get. Some tests start from
 * helpers in other test classes, SalonTests.Enter and ShowTests.InTheShow. One test changes the
 * static NetworkCheck.Connected flag and restores it in a finally block, so later tests run
 * connected again.
 */
using TabTale;
using TabTale.Zenmenia;
using SceneId = TabTale.Zenmenia.GameSceneId;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Jobs that rest on the engine stand-in and the host behaving as the Unity player does.
    public class EngineTests
    {
        [Fact]
        public void ThePhotoStudiosBackgroundsAreTexturesAndAPinchZoomsWithinBounds()
        {
            // The three backgrounds carry textures with a 1-based suffix, so Bg0 must hold
            // photo_bg_001 and Bg2 photo_bg_003.
            Play play = SalonTests.Enter("PhotoStudio", "Photo");
            for (int i = 0; i < 3; i++)
                Assert.Equal("photo_bg_00" + (i + 1), play.Runner.Object("Bg" + i).GetComponent<UnityEngine.UI.RawImage>().texture.name);

            // The zoom is read from the main camera's local z, recorded before any pinch so the
            // first pinch can be compared with it.
            Transform camera = Camera.main.transform;
            float z = camera.localPosition.z;
            play.Do("pinch 640 200 0.5 0.5", "wait 0.2");
            Assert.True(camera.localPosition.z > z);
            // A pinch far past the limit must stop at exactly z = 9, and the gesture must then be
            // listed among the finished photo tips.
            play.Do("pinch 640 200 10 1", "wait 0.2");
            Assert.Equal(9f, camera.localPosition.z);
            Assert.Contains("pinchTip", play.Get<GameRecordStateModel>().GetFinishedPhotoGestureTips());
        }

        [Fact]
        public void AClickTheRaycastWouldMissDoesNothingAndTreeMakesNoMissingPath()
        {
            const string ui = "GameShowSceneManager/UICamera/Canvas/", grid = ui + "DesignDance/Skills/Scroll/Grid/";
            // The tree command names DialogCanvas before anything creates it.
            Play play = ShowTests.InTheShow().Do("tree DialogCanvas", "click " + ui + "DesignStage/Next", "wait 1",
                "click " + grid + "Skill0", "wait 0.5", "click " + grid + "Skill2", "wait 1",
                "click " + ui + "DesignDance/Buttons/SwitchToPlayDance", "wait 1");
            // A log line must report that DialogCanvas is missing, and FindExisting must still
            // find nothing, so the lookup did not create the path.
            Assert.True(play.Logged("no object at DialogCanvas"));
            Assert.Null(Host.FindExisting("DialogCanvas"));
            // Two of three slots: the OK button's image takes no raycast yet.
            Assert.Equal(DanceStep.DesignDance, play.Get<GameData>().curDanceStep);
        }

        [Fact]
        public void ALoadedPlaceIsTheCurrentSceneAndItsCoinsGoToIt()
        {
            // The session loads TrainingRoom straight from the cover page, clicks a training and
            // taps. That must credit 20 to the training room's scene value and 0 to the cover
            // page, while the cover page becomes the last scene.
            Play play = new Play().Do("wait 1", "load TrainingRoom", "wait 2", "click Training_Jumping", "wait 4.9", "tap 640 360",
                "wait 3");
            GameData data = play.Get<GameData>();
            Assert.Equal(SceneId.TrainingRoom, data.currentSceneId);
            Assert.Equal(SceneId.CoverPage, data.lastSceneId);
            Assert.Equal(20f, data.GetSceneValue(SceneId.TrainingRoom));
            Assert.Equal(0f, data.GetSceneValue(SceneId.CoverPage));
        }

        [Fact]
        public void ALoadedLockedPlaceOpensItsLockMaskWhichTakesTheClicksMeantForThePlace()
        {
            Play play = new Play().Do("wait 1", "load PhotoStudio", "wait 2");
            // The lock mask covers the locked PhotoStudio, so a drag on the backdrop misses the
            // raycast and the centre image index stays at 1.
            Assert.True(play.Logged("Modal opened: UIPrefabs/SceneLockMaskPerfab"));
            play.Do("drag Backdrop -500 0 1.5", "wait 1");
            Assert.True(play.Logged("Host: the raycast does not hit Backdrop"));
            Assert.Equal(1, play.Get<GameData>().PhotoStudioCenterImageIndex);
            // The back key closes the mini store (the mask comes back), then leaves through the mask's map button with it.
            play.Do("key Escape", "wait 1");
            Assert.True(play.Logged("Modal closed: UIPrefabs/MiniStorePopup"));
            play.Do("key Escape", "wait 5", "scene");
            Assert.True(play.Logged("scene: Map"));
            // No AppModalView is left under DialogCanvas once the map is reached, so the mask and
            // the store were both closed.
            Assert.Empty(GameObject.Find("DialogCanvas").GetComponentsInChildren<TabTale.AppModalView>());
        }

        [Fact]
        public void OfflineNoRewardedVideoIsReadySoALockedDressOpensTheMiniStore()
        {
            // With no connection no rewarded video can be ready, and the finally block restores
            // the flag even when an assertion fails.
            NetworkCheck.Connected = false;
            try
            {
                Play play = new Play().Do("wait 2", "load Dressup", "wait 3",
                    "click GameDressupSceneManager/UICategoryParent/Dressup_Tutus", "wait 1",
                    "click GameDressupSceneManager/UIItemParent/dressup_tutus_item_002_1", "wait 1");
                Assert.True(play.Logged("Modal opened: UIPrefabs/MiniStorePopup"));
                // No RewardedAds line is logged at all, so the locked tutu opens the mini store
                // directly.
                Assert.False(play.Logged("RewardedAds"));
            }
            finally
            {
                NetworkCheck.Connected = true;
            }
        }
    }
}
