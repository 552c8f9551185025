using System.IO;
using TabTale.Zenmenia;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PhotoTests
    {
        // What the PhotoStudio scene holds: the canvas with three image backgrounds, the two camera
        // backgrounds and the buttons the tests press.
        static readonly string[] StudioScene =
        {
            "load PhotoStudio",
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
            "wait 2",
        };

        static Play Studio()
        {
            Play play = new Play().Do(StudioScene);
            Assert.Empty(Host.Exceptions);
            return play;
        }

        // The DragGesture the gesture bridge sends for a one-finger drag from a screen point.
        static void Drag(Play play, Vector2 from, float dx)
        {
            DragGestureSignal signal = play.Get<DragGestureSignal>();
            Host.Touches.Add(new Touch());
            DragGesture gesture = new DragGesture { StartPosition = from, Position = from, Phase = ContinuousGesturePhase.Started };
            signal.Dispatch(gesture);
            for (int i = 0; i < 4; i++)
            {
                gesture.Phase = ContinuousGesturePhase.Updated;
                gesture.DeltaMove = new Vector2(dx / 4, 0);
                gesture.Position += gesture.DeltaMove;
                signal.Dispatch(gesture);
                Host.Step(Host.FrameStep);
            }
            gesture.Phase = ContinuousGesturePhase.Ended;
            signal.Dispatch(gesture);
            Host.Touches.Clear();
        }

        [Fact]
        public void EnteringLoadsThreeBackgroundsAndADragPastAThirdMovesToTheNext()
        {
            Play play = Studio();
            GameData data = play.Get<GameData>();
            Assert.True(play.Logged("photo/photo_bg_003"));
            Assert.Equal(1, data.PhotoStudioCenterImageIndex);
            Assert.True(play.Get<GameMainController>().SceneTranstionFinished);

            // A short drag on the background snaps back.
            Drag(play, new Vector2(100, 600), -300);
            play.Do("wait 1");
            Assert.Equal(1, data.PhotoStudioCenterImageIndex);

            Drag(play, new Vector2(100, 600), -500);
            play.Do("wait 1");
            Assert.Equal(2, data.PhotoStudioCenterImageIndex);
            string tips = play.Get<GameRecordStateModel>().GetFinishedPhotoGestureTips();
            Assert.Contains("bgTip", tips);
            Assert.Contains("oneFingerDragTip", tips);
            Assert.Empty(Host.Exceptions);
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
            Assert.Empty(Host.Exceptions);
        }
    }
}
