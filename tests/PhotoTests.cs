using System.IO;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class PhotoTests
    {
        // What the PhotoStudio scene holds: the canvas with three image backgrounds, the two camera
        // backgrounds and the buttons the tests press.
        static readonly string[] StudioScene =
        {
            "add Canvas UnityEngine.UI.CanvasScaler",
            "add Canvas UnityEngine.RectTransform sizeDelta=1280,720",
            "add Canvas/Bg0 GamePhotoBgImageView selfBgIndex=0",
            "add Canvas/Bg1 GamePhotoBgImageView selfBgIndex=1",
            "add Canvas/Bg2 GamePhotoBgImageView selfBgIndex=2",
            "add Canvas/BackCamera GamePhotoRealBgImageView selfBgType=RealBg_BackCamera",
            "add Canvas/FrontCamera GamePhotoRealBgImageView selfBgType=RealBg_FrontCamera",
            "add Canvas/Button_ScreenShot GameCommonIdButtonView selfButtonId=Photo_ScreenShot",
            "add Canvas/Button_Camera GameCommonIdButtonView selfButtonId=Photo_SwitchToCamera",
            "add Canvas/Button_Album GameCommonIdButtonView selfButtonId=Photo_PickImageByAlbum",
            // A point of the backdrop beside the doll, for drags on the background.
            "set Backdrop UnityEngine.Transform position 18,15,0",
            "wait 2",
        };

        // No script exception in this area's code (other places' faults are theirs).
        static void NoPhotoExceptions()
        {
            Assert.DoesNotContain(Host.Exceptions, e => e.StackTrace != null
                && (e.StackTrace.Contains("Photo") || e.StackTrace.Contains("CoverShoot") || e.StackTrace.Contains("CoverView")));
        }

        // Entered as the map and the other places send the player there; the scene's content is there
        // before its manager starts.
        static Play Studio()
        {
            Play play = new Play().Do("wait 1");
            play.Get<GameLoadLevelSignal>().Dispatch(TabTale.Zenmenia.GameSceneId.PhotoStudio);
            for (int i = 0; i < 300 && SceneManager.GetActiveScene().name != "PhotoStudio"; i++)
                Host.Step(Host.FrameStep);
            play.Do(StudioScene);
            return play;
        }

        [Fact]
        public void EnteringLoadsThreeBackgroundsAndADragPastAThirdMovesToTheNext()
        {
            Play play = Studio();
            GameData data = play.Get<GameData>();
            Assert.True(play.Logged("photo/photo_bg_003"));
            Assert.Equal(1, data.PhotoStudioCenterImageIndex);
            Assert.True(play.Get<GameMainController>().SceneTranstionFinished);
            Assert.Null(GameObject.Find("UI Scene Transition(Clone)"));
            // Unpaid, the studio is locked: the lock mask and the mini store open, and it runs behind them.
            play.Do("wait 3");
            Assert.True(play.Logged("Modal opened: UIPrefabs/SceneLockMaskPerfab"));
            Assert.True(play.Logged("Modal opened: UIPrefabs/MiniStorePopup"));

            // A short drag on the background snaps back.
            play.Do("drag Backdrop -300 0 1", "wait 1");
            Assert.Equal(1, data.PhotoStudioCenterImageIndex);

            play.Do("drag Backdrop -500 0 1.5", "wait 1");
            Assert.Equal(2, data.PhotoStudioCenterImageIndex);
            string tips = play.Get<GameRecordStateModel>().GetFinishedPhotoGestureTips();
            Assert.Contains("bgTip", tips);
            Assert.Contains("oneFingerDragTip", tips);
            NoPhotoExceptions();
        }

        [Fact]
        public void TheDollMovesThePinchZoomsTheCameraAndTheAlbumAndCameraBackgroundsShow()
        {
            Play play = Studio();
            GameData data = play.Get<GameData>();
            Transform root = GameObject.Find("MainCharacter_Parent").transform;
            Vector3 before = root.position;
            play.Do("drag MainCharacter_Parent/MainCharacter 200 50 1", "wait 0.5");
            Assert.True(root.position.x != before.x);
            Assert.Equal(1, data.PhotoStudioCenterImageIndex);

            // A pinch as the gesture bridge hands it on.
            PinchGestureSignal pinch = play.Get<PinchGestureSignal>();
            pinch.Dispatch(new PinchGesture { Phase = ContinuousGesturePhase.Started });
            pinch.Dispatch(new PinchGesture { Phase = ContinuousGesturePhase.Updated, Delta = 100000 });
            Assert.Equal(9f, Camera.main.transform.localPosition.z);

            // An empty album gives an empty pick, which is ignored; a picture joins the backgrounds.
            play.Do("click Canvas/Button_Album", "wait 1");
            Assert.Equal(3, data.listPhotoImageData.Count);
            Directory.CreateDirectory(Host.AlbumFolder);
            File.WriteAllBytes(Path.Combine(Host.AlbumFolder, "me.png"), new Texture2D(4, 3).EncodeToPNG());
            play.Do("click Canvas/Button_Album", "wait 1");
            Assert.Equal(4, data.listPhotoImageData.Count);
            Assert.Equal(4, play.Runner.Object("Canvas/Bg1").GetComponent<RawImage>().texture.width);

            play.Do("click Canvas/Button_Camera", "wait 1");
            GameObject back = play.Runner.Object("Canvas/BackCamera");
            Assert.Equal(0f, back.transform.localPosition.y);
            Assert.True(((WebCamTexture)back.GetComponent<RawImage>().texture).isPlaying);
            Assert.Equal(1000f, play.Runner.Object("Canvas/Bg1").transform.localPosition.y);
            NoPhotoExceptions();
        }

        [Fact]
        public void TheSnapshotWritesAPngAndSaveCopiesItIntoTheAlbum()
        {
            Play play = Studio().Do("click Canvas/Button_ScreenShot", "wait 1");
            string shot = Path.Combine(play.DataFolder, "cache", "ZenmeNia_SuperModel_PhotoStudio_ZenmeNia.png.png");
            Assert.True(File.Exists(shot));
            Texture2D png = new Texture2D(2, 2);
            png.LoadImage(File.ReadAllBytes(shot));
            Assert.Equal(Screen.width / 2, png.width);

            play.Do("click Button_SavePhoto", "wait 1");
            Assert.True(File.Exists(Path.Combine(Host.AlbumFolder, Path.GetFileName(shot))));

            // Closed, then Next goes to the training room the first time.
            play.Do("call PhotoStudio_Photo_Prefab(Clone) PhotoStudioPhotoPrefabView prefabViewDisAppear", "wait 1",
                "click GamePhotoSceneManager/gameLoadButton", "wait 3", "scene");
            Assert.Null(GameObject.Find("PhotoStudio_Photo_Prefab(Clone)"));
            Assert.True(play.Logged("scene: TrainingRoom"));
            NoPhotoExceptions();
        }

        // What the CoverShoot scene holds: the main camera's three viewpoints (set here: the player's paths cannot
        // name "Main Camera") and the camera button with its cover frame and the three cover sprites.
        static Play CoverShoot()
        {
            Play play = new Play().Do("load CoverShoot");
            Host.AddComponent(Camera.main.gameObject, typeof(CoverShootCameraAni), c =>
            {
                CoverShootCameraAni ani = (CoverShootCameraAni)c;
                ani.mCameraPos = new[] { new Vector3(0, 10, 25), new Vector3(2, 10, 20), new Vector3(-2, 12, 18) };
                ani.mCameraAngel = new[] { new Vector3(10, -180, 0), new Vector3(10, -170, 0), new Vector3(15, -190, 0) };
            });
            play.Do("add Canvas/PhotoFrame/Cover UnityEngine.UI.Image",
                "add Canvas/Button_TakePhoto GameCameraPhotoButtonView mPhotoBG=Canvas/PhotoFrame"
                + " mCoverSprs=res:CoverShoot/photo_cover1;res:CoverShoot/photo_cover2;res:CoverShoot/photo_cover3"
                + " targetPrefabStr=UIPrefabs/CoverShoot_SelectPhoto_Prefab");
            // The transition's end, as the level-loading command sends it.
            play.Get<GameLoadLevelFinishedSignal>().Dispatch();
            return play;
        }

        [Fact]
        public void ThreeShotsWithTheChosenCoverFillTheSlotsAndTheBestIsSaved()
        {
            Play play = CoverShoot().Do("wait 1", "call Cover_Ella CoverView CoverClicked");
            GameData data = play.Get<GameData>();
            Assert.Equal(CoverIndex.Visionplay_ID, data.CurSelectCoverIndex);
            play.Do("wait 1", "call Cover_Ella CoverView CoverClicked");
            Assert.Equal(CoverIndex.Ella_ID, data.CurSelectCoverIndex);
            Assert.True(play.Logged("Cover_Shoot_Selection : <Selected, Pink_Magazine>"));
            play.Do("call CoverShoot_SelectCover_Prefab(Clone) GameCoverShootCoverPopupView selectCoverShoot", "wait 2");

            Image frame = play.Runner.Object("Canvas/PhotoFrame/Cover").GetComponent<Image>();
            // A second click within 1.2 s of the first is ignored.
            play.Do("click Canvas/Button_TakePhoto", "wait 0.5", "click Canvas/Button_TakePhoto", "wait 0.3");
            Assert.Equal(PhotoIndex.Photo0_ID, data.CurSelectPhotoIndex);
            Assert.Null(data.getPhotoSprite(PhotoIndex.Photo1_ID));
            Assert.Equal("photo_cover2", frame.sprite.name);
            play.Do("wait 0.5", "click Canvas/Button_TakePhoto", "wait 1.5", "click Canvas/Button_TakePhoto", "wait 1.5");
            Assert.Equal(PhotoIndex.Photo2_ID, data.CurSelectPhotoIndex);
            for (int i = 0; i < 3; i++)
            {
                string shot = Path.Combine(play.DataFolder, "cache", "ZenmeNia_SuperModel_CoverShoot_" + i + ".png");
                Assert.True(File.Exists(shot));
                Assert.NotNull(data.getPhotoSprite((PhotoIndex)i));
            }
            Assert.False(play.Runner.Object("Canvas/Button_TakePhoto").activeSelf);
            Assert.NotNull(GameObject.Find("CoverShoot_SelectPhoto_Prefab(Clone)"));
            Texture2D png = new Texture2D(2, 2);
            png.LoadImage(File.ReadAllBytes(Path.Combine(play.DataFolder, "cache", "ZenmeNia_SuperModel_CoverShoot_2.png")));
            Assert.Equal((int)(562f * Screen.height / 768f), png.width);

            play.Do("wait 3");
            Assert.Equal("00:29", GameObject.Find("Clock").GetComponent<Text>().text);
            play.Do("call Photo_0 PhotoView PhotoClicked",
                "call CoverShoot_SelectPhoto_Prefab(Clone) GameCoverShootPhotoPopupView BtnSelectShotOKClick", "wait 2",
                "click Button_CoverSave", "wait 1");
            Assert.True(File.Exists(Path.Combine(Host.AlbumFolder, "ZenmeNia_SuperModel_CoverShoot_0.png")));
            Assert.Same(data.getPhotoSprite(PhotoIndex.Photo0_ID), GameObject.Find("ShowPhoto").GetComponent<Image>().sprite);
            NoPhotoExceptions();
        }
    }
}
