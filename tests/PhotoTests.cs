/*
 * Plays the photo studio and the cover shoot through the host's runner, sending drag, click and
 * wait commands, then checks the game's bound data, scene objects, cache and album files and log
 * after each step. The studio tests enter through SalonTests.Enter, which starts from a second-day
 * map record and first buys the Photo product, so the studio opens unlocked. The cover-shoot tests
 * instead load CoverShoot directly on a new Play. Most tests end by checking that no exception
 * recorded by the host came from photo or cover code.
 */
using System.IO;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class PhotoTests
    {
        // No script exception in this area's code (other places' faults are theirs).
        static void NoPhotoExceptions()
        {
            // An exception counts when any frame of its stack trace contains one of the three
            // words as a substring. An exception with no stack trace is never counted.
            Assert.DoesNotContain(Host.Exceptions, e => e.StackTrace != null
                && (e.StackTrace.Contains("Photo") || e.StackTrace.Contains("CoverShoot") || e.StackTrace.Contains("CoverView")));
        }

        // Bought, and entered through the map's building.
        static Play Studio()
        {
            // Giving a product makes Enter buy the studio in the map's store while billing answers
            // paid, so no lock mask stands between the test and the studio.
            return SalonTests.Enter("PhotoStudio", "Photo");
        }

        [Fact]
        public void EnteringLoadsThreeBackgroundsAndADragPastAThirdMovesToTheNext()
        {
            Play play = Studio();
            GameData data = play.Get<GameData>();
            // On entry the centre index is 1, and Bg2 already carries the texture named
            // photo_bg_003.
            Assert.Equal("photo_bg_003", play.Runner.Object("Bg2").GetComponent<RawImage>().texture.name);
            Assert.Equal(1, data.PhotoStudioCenterImageIndex);
            Assert.True(play.Get<GameMainController>().SceneTranstionFinished);
            // SceneTranstionFinished being true goes with the transition's prefab instance having
            // been destroyed.
            Assert.Null(GameObject.Find("UI Scene Transition(Clone)"));
            // Bought, the studio opens no lock mask.
            play.Do("wait 3");
            Assert.False(play.Logged("Modal opened: UIPrefabs/SceneLockMaskPerfab"));

            // A short drag on the background snaps back.
            play.Do("drag Backdrop -300 0 1", "wait 1");
            // The 300-unit drag leaves the index at 1; the longer 500-unit drag below moves it
            // from 1 to 2.
            Assert.Equal(1, data.PhotoStudioCenterImageIndex);

            play.Do("drag Backdrop -500 0 1.5", "wait 1");
            Assert.Equal(2, data.PhotoStudioCenterImageIndex);
            // After the two drags, the finished-tips string from the record contains both gesture
            // tip names; only containment is checked.
            string tips = play.Get<GameRecordStateModel>().GetFinishedPhotoGestureTips();
            Assert.Contains("bgTip", tips);
            Assert.Contains("oneFingerDragTip", tips);
            NoPhotoExceptions();
        }

        [Fact]
        public void TheDollMovesAndTheAlbumAndCameraBackgroundsShow()
        {
            Play play = Studio();
            GameData data = play.Get<GameData>();
            // The drag is aimed at the child MainCharacter, but it is the parent's position that
            // is compared.
            Transform root = GameObject.Find("MainCharacter_Parent").transform;
            Vector3 before = root.position;
            play.Do("drag MainCharacter_Parent/MainCharacter 200 50 1", "wait 0.5");
            // Only x is compared, because the drag is mostly horizontal; the background index must
            // stay at 1 while the doll moves.
            Assert.True(root.position.x != before.x);
            Assert.Equal(1, data.PhotoStudioCenterImageIndex);

            // An empty album gives an empty pick, which is ignored; a picture joins the backgrounds.
            play.Do("click Button_PickImageFromAlbum", "wait 1");
            // With no album folder the pick returns nothing, and the list keeps its three entries.
            Assert.Equal(3, data.listPhotoImageData.Count);
            // A 4x3 PNG written into the host's album folder is what the next pick returns,
            // raising the count to 4.
            Directory.CreateDirectory(Host.AlbumFolder);
            File.WriteAllBytes(Path.Combine(Host.AlbumFolder, "me.png"), new Texture2D(4, 3).EncodeToPNG());
            play.Do("click Button_PickImageFromAlbum", "wait 1");
            Assert.Equal(4, data.listPhotoImageData.Count);
            // Bg1 now shows the picked picture, recognised by its texture width of 4.
            Assert.Equal(4, play.Runner.Object("Bg1").GetComponent<RawImage>().texture.width);
            // Cropped for the screen's 16:9, the 4:3 picture shows three quarters of its height.
            Assert.Equal(0.75f, play.Runner.Object("Bg1").GetComponent<RawImage>().uvRect.height, 3);

            // Switching to the camera brings BackCamera to y 0 and moves Bg1 out of view to y
            // 1000.
            play.Do("click Button_SwitchToCameraImageBg", "wait 1");
            GameObject back = play.Runner.Object("BackCamera");
            Assert.Equal(0f, back.transform.localPosition.y);
            // The cast throws, failing the test, if BackCamera's RawImage shows anything other
            // than a WebCamTexture.
            WebCamTexture webCam = (WebCamTexture)back.GetComponent<RawImage>().texture;
            Assert.True(webCam.isPlaying);
            Assert.Equal(1000f, play.Runner.Object("Bg1").transform.localPosition.y);
            // Back on the pictures, the camera stops.
            play.Do("click Button_SwitchToImageBg", "wait 1");
            Assert.False(webCam.isPlaying);
            NoPhotoExceptions();
        }

        [Fact]
        public void TheSnapshotWritesAPngAndSaveCopiesItIntoTheAlbum()
        {
            Play play = Studio().Do("click Button_ScreenShot", "wait 1");
            // The snapshot lands in the data folder's cache under a name ending in .png.png, which
            // is the exact name checked here.
            string shot = Path.Combine(play.DataFolder, "cache", "ZenmeNia_SuperModel_PhotoStudio_ZenmeNia.png.png");
            Assert.True(File.Exists(shot));
            Texture2D png = new Texture2D(2, 2);
            png.LoadImage(File.ReadAllBytes(shot));
            // The saved picture is half the screen's width: on a 1920-wide screen it is 960 pixels
            // wide.
            Assert.Equal(Screen.width / 2, png.width);

            play.Do("click Button_SavePhoto", "wait 1");
            // Saving copies the snapshot into the album folder under the same file name.
            Assert.True(File.Exists(Path.Combine(Host.AlbumFolder, Path.GetFileName(shot))));

            // Closed, then Next goes to the training room the first time, and to the restaurant after.
            play.Do("click Button_ClosePhoto", "wait 1", "click Button_Next", "wait 3", "scene");
            Assert.Null(GameObject.Find("PhotoStudio_Photo_Prefab(Clone)"));
            Assert.True(play.Logged("scene: TrainingRoom"));
            // FirstPhotoNextButton turns false after the first Next, so a later Next no longer
            // takes the first-time route to the training room.
            Assert.False(play.Get<GameRecordStateModel>().FirstPhotoNextButton);
            NoPhotoExceptions();
        }

        [Fact]
        public void ThreeShotsWithTheChosenCoverFillTheSlotsAndTheBestIsSaved()
        {
            // The load ends the transition: the cover popup opens. A cover tapped in its first 1.6 s is not taken.
            Play play = new Play().Do("load CoverShoot", "wait 1", "click Cover_Ella");
            GameData data = play.Get<GameData>();
            Assert.Equal(CoverIndex.Visionplay_ID, data.CurSelectCoverIndex);
            play.Do("wait 1", "click Cover_Ella");
            Assert.Equal(CoverIndex.Ella_ID, data.CurSelectCoverIndex);
            Assert.True(play.Logged("Cover_Shoot_Selection : <Selected, Pink_Magazine>"));
            play.Do("click Button_SelectCover", "wait 2");
            Assert.Null(GameObject.Find("CoverShoot_SelectCover_Prefab(Clone)"));

            GameCameraPhotoButtonView camera = Object.FindObjectOfType<GameCameraPhotoButtonView>();
            // Passing true makes GetComponentInChildren also search inactive children, so the
            // frame is found even while hidden.
            Image frame = camera.mPhotoBG.GetComponentInChildren<Image>(true);
            // A second click within 1.2 s of the first is ignored.
            play.Do("click Button_TakePhoto", "wait 0.5", "click Button_TakePhoto", "wait 0.3");
            Assert.Equal(PhotoIndex.Photo0_ID, data.CurSelectPhotoIndex);
            Assert.Null(data.getPhotoSprite(PhotoIndex.Photo1_ID));
            Assert.Equal("photo_cover2", frame.sprite.name);
            // Each of these clicks comes more than 1.2 s after the one before, giving the second
            // and third shots.
            play.Do("wait 0.5", "click Button_TakePhoto", "wait 1.5", "click Button_TakePhoto", "wait 1.5");
            Assert.Equal(PhotoIndex.Photo2_ID, data.CurSelectPhotoIndex);
            // Each PhotoIndex 0 to 2 has its own cache file,
            // ZenmeNia_SuperModel_CoverShoot_<i>.png, and a sprite in GameData.
            for (int i = 0; i < 3; i++)
            {
                string shot = Path.Combine(play.DataFolder, "cache", "ZenmeNia_SuperModel_CoverShoot_" + i + ".png");
                Assert.True(File.Exists(shot));
                Assert.NotNull(data.getPhotoSprite((PhotoIndex)i));
            }
            // After the third shot the camera button hides and the photo selection popup opens.
            Assert.False(camera.gameObject.activeSelf);
            Assert.NotNull(GameObject.Find("CoverShoot_SelectPhoto_Prefab(Clone)"));
            Texture2D png = new Texture2D(2, 2);
            png.LoadImage(File.ReadAllBytes(Path.Combine(play.DataFolder, "cache", "ZenmeNia_SuperModel_CoverShoot_2.png")));
            // The shot's width scales 562 by the screen's height over 768: on a 1080-high screen,
            // (int)(562 × 1080 / 768) = 790 pixels.
            Assert.Equal((int)(562f * Screen.height / 768f), png.width);

            play.Do("wait 3");
            Assert.Equal("00:29", GameObject.Find("Clock").GetComponent<Text>().text);
            // Picking Photo_0 and saving copies its cache file into the album, and ShowPhoto
            // displays the very same sprite object.
            play.Do("click Photo_0", "click Button_PhotoOK", "wait 2", "click Button_CoverSave", "wait 1");
            Assert.True(File.Exists(Path.Combine(Host.AlbumFolder, "ZenmeNia_SuperModel_CoverShoot_0.png")));
            Assert.Same(data.getPhotoSprite(PhotoIndex.Photo0_ID), GameObject.Find("ShowPhoto").GetComponent<Image>().sprite);
            // Done leaves for the map, and the popup with it.
            play.Do("click Button_CoverDone", "wait 5", "scene");
            Assert.True(play.Logged("scene: Map"));
        }

        [Fact]
        public void EachShotMovesTheCameraToTheNextViewpointWhereItSways()
        {
            // Two shots, with twelve seconds after the first and two after the second, then the
            // camera's local position is read.
            Play play = new Play().Do("load CoverShoot", "wait 2", "click Cover_Ella", "click Button_SelectCover", "wait 2",
                "click Button_TakePhoto", "wait 12", "click Button_TakePhoto", "wait 2");
            Vector3 at = Object.FindObjectOfType<CoverShootCameraAni>().transform.localPosition;
            // The bounds allow ±0.01 around (-2, 12), so a sway must stay that close to the
            // viewpoint at the moment it is read.
            Assert.InRange(at.y, 11.99f, 12.01f);
            Assert.InRange(at.x, -2.01f, -1.99f);
            // Two shots are not enough to open the photo selection popup.
            Assert.Null(GameObject.Find("CoverShoot_SelectPhoto_Prefab(Clone)"));
            NoPhotoExceptions();
        }
    }
}
