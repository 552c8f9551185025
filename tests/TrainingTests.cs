/*
 * Plays the training room's rope game with timed waits and screen taps. It checks the jump count,
 * the rope's animation clips, the gold reward and the finished and gift popups. StartJumping loads
 * the room and picks the rope game. At, Count and Rope read objects under
 * GameTrainingSceneManager, so they work only while that scene is loaded.
 */
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class TrainingTests
    {
        // The TrainingRoom scene with the rope game chosen.
        static Play StartJumping()
        {
            Play p = new Play().Do("wait 1", "load TrainingRoom", "wait 2");
            // Cleared after the load, so only exceptions from the game itself are counted.
            Host.Exceptions.Clear();
            p.Do("click Training_Jumping");
            return p;
        }

        static GameObject At(string path)
        {
            // Transform.Find also reaches inactive children, which lets the tests check that
            // objects such as the tip or the rope are hidden.
            return GameObject.Find("GameTrainingSceneManager").transform.Find(path).gameObject;
        }

        static string Count()
        {
            return At("Training/JumpCount").GetComponent<Text>().text;
        }

        static Animation Rope()
        {
            return At("Training/Rope").GetComponent<Animation>();
        }

        [Fact]
        public void ATapInTimeCountsAJumpAndNoTapFalls()
        {
            Play p = StartJumping();
            int gold = 0;
            // gold keeps the last value the gold-move signal sends.
            p.Get<GoldMoveFinishSignal>().AddListener(v => gold = v);
            p.Do("wait 3.2");
            Assert.True(p.Logged("Modal closed: UIPrefabs/TrainingSelectPrefab"));
            Assert.Equal("0", Count());
            Assert.Equal("rope01", Rope().clip.name);

            // The first tip stops the rope before its first pass.
            p.Do("wait 1.6");
            Assert.True(p.Get<GameRecordStateModel>().firstTrainingJumpingTipShowed);
            Assert.True(At("Training/Tip").activeSelf);
            // rope02's normalizedTime stays the same through another second of waiting, which
            // shows the rope is stopped.
            float stopped = Rope()["rope02"].normalizedTime;
            p.Do("wait 1");
            Assert.Equal(stopped, Rope()["rope02"].normalizedTime);

            // A tap at (640, 360) hides the tip; a second later one jump is counted, 20 gold lands
            // and a score item appears.
            p.Do("tap 640 360");
            Assert.False(At("Training/Tip").activeSelf);
            p.Do("wait 1");
            Assert.Equal("1", Count());
            Assert.Equal(20, gold);
            Assert.NotNull(At("ScoreParent/ScoreParent(Clone)"));

            // No tap on the next pass: she falls, the rope changes and the count stays.
            p.Do("wait 2");
            Assert.Equal("rope03", Rope().clip.name);
            Assert.Equal("1", Count());
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void TheTimeOutOpensTheFinishedPopupAndTapsDoNothingMore()
        {
            Play p = StartJumping();
            p.Do("wait 5");
            p.Do("tap 640 360");
            // The tip's pause held the clock: the 30 s of play are still to run.
            p.Do("wait 28");
            // 5 + 28 = 33 seconds after choosing, the popup is still closed; by 37 seconds it has
            // opened and the rope is hidden.
            Assert.False(p.Logged("Modal opened: UIPrefabs/TrainingFinishedPrefab"));
            p.Do("wait 4");
            Assert.True(p.Logged("Modal opened: UIPrefabs/TrainingFinishedPrefab"));
            Assert.False(At("Training/Rope").activeSelf);

            string count = Count();
            // Marks how many log lines exist, so that only lines logged after the next tap are
            // searched for the sound logged as PlaySound [6.01].
            int sounds = p.Lines.Count;
            p.Do("tap 640 360");
            p.Do("wait 2");
            Assert.Equal(count, Count());
            Assert.DoesNotContain(p.Lines.GetRange(sounds, p.Lines.Count - sounds), l => l.Contains("PlaySound [6.01]"));

            // The popup's map button leaves the room, and the popup with it.
            p.Do("click TrainingFinishedPrefab(Clone)/MapButton", "wait 5", "scene");
            Assert.True(p.Logged("scene: Map"));
            Assert.True(p.Logged("Modal closed: UIPrefabs/TrainingFinishedPrefab"));
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void FiveJumpsOpenTheGiftWhoseGoldEndsTheRoom()
        {
            // Enters through the map's building rather than loading the room directly, so the room
            // is added to sceneIdList.
            Play p = new Play().Do("wait 1", "load Map", "wait 5", "click GameImageMapSceneManager/Buildings/TrainingRoom", "wait 6");
            Host.Exceptions.Clear();
            // After a 4.9-second wait, the five taps come 2.3 seconds apart.
            p.Do("click Training_Jumping", "wait 4.9");
            for (int i = 0; i < 5; i++)
                p.Do("tap 640 360", "wait 2.3");
            Assert.Equal("5", Count());
            Assert.True(p.Logged("Modal opened: UIPrefabs/Gift"));
            Assert.Contains(TabTale.Zenmenia.GameSceneId.TrainingRoom, p.Get<GameData>().sceneIdList);
            Assert.False(p.Logged("Modal opened: UIPrefabs/TrainingFinishedPrefab"));

            // The gift's gold lands: the times rise and the room ends long before its clock would.
            p.Do("wait 3");
            // Three seconds after the gift, ropeJumpSceneTimes reads 2 and the finished popup
            // opens.
            Assert.Equal(2, p.Get<GameRecordStateModel>().ropeJumpSceneTimes);
            Assert.True(p.Logged("Modal opened: UIPrefabs/TrainingFinishedPrefab"));
            Assert.Empty(Host.Exceptions);
        }
    }
}
