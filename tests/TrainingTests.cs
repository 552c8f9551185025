using System.Collections.Generic;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class TrainingTests
    {
        // The TrainingRoom scene with the rope game's content as the scene holds it, the rope game chosen.
        static Play StartJumping(float totalTime)
        {
            Play p = new Play().Do("wait 1");
            // The character's basic clothes are the dress area's; a recorded character with none loads at once.
            p.Get<GameRecordStateModel>().SetCharacterRecord(GameCharacterTypes.Ada, new List<string>());
            p.Do("load TrainingRoom",
                "set MainCharacter_Parent/MainCharacter Animator runtimeAnimatorController res:Training/CharacterAnimator",
                "add Training GameJumpTrainingView",
                "add Training GameTraningGoldView",
                "add Training GameTrainingTimerView totalTime=" + totalTime,
                "set Training/ropeTrans Animation animations res:Training/rope01;res:Training/rope02;res:Training/rope03",
                "wait 2");
            Host.Exceptions.Clear();
            p.Do("click Training_Jumping");
            return p;
        }

        static string Count()
        {
            return GameObject.Find("Training/JumpCountText").GetComponent<Text>().text;
        }

        static Animation Rope()
        {
            return GameObject.Find("Training/ropeTrans").GetComponent<Animation>();
        }

        [Fact]
        public void ATapInTimeCountsAJumpAndNoTapFalls()
        {
            Play p = StartJumping(30);
            int gold = 0;
            p.Get<GoldMoveFinishSignal>().AddListener(v => gold = v);
            p.Do("wait 3.2");
            Assert.Equal("0", Count());
            Assert.Equal("rope01", Rope().clip.name);

            // The first tip stops the rope before its first pass.
            p.Do("wait 1.6");
            Assert.True(p.Get<GameRecordStateModel>().firstTrainingJumpingTipShowed);
            Assert.True(GameObject.Find("Training/Tip").activeSelf);
            float stopped = Rope()["rope02"].normalizedTime;
            p.Do("wait 1");
            Assert.Equal(stopped, Rope()["rope02"].normalizedTime);

            p.Do("tap 640 360");
            Assert.False(GameObject.Find("Training/Tip").activeSelf);
            p.Do("wait 1");
            Assert.Equal("1", Count());
            Assert.Equal(20, gold);
            Assert.NotNull(GameObject.Find("scoreParentTrans/ScoreParent(Clone)"));

            // No tap on the next pass: she falls, the rope changes and the count stays.
            p.Do("wait 2");
            Assert.Equal("rope03", Rope().clip.name);
            Assert.Equal("1", Count());
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void TheTimeOutOpensTheFinishedPopupAndTapsDoNothingMore()
        {
            Play p = StartJumping(4);
            p.Do("wait 5");
            p.Do("tap 640 360");
            // The tip's pause held the clock: 4 s of play are still to run.
            p.Do("wait 3");
            Assert.False(p.Logged("Modal opened: UIPrefabs/TrainingFinishedPrefab"));
            p.Do("wait 3.5");
            Assert.True(p.Logged("Modal opened: UIPrefabs/TrainingFinishedPrefab"));
            Assert.False(GameObject.Find("Training/ropeTrans").activeSelf);

            string count = Count();
            int sounds = p.Lines.Count;
            p.Do("tap 640 360");
            p.Do("wait 2");
            Assert.Equal(count, Count());
            Assert.DoesNotContain(p.Lines.GetRange(sounds, p.Lines.Count - sounds), l => l.Contains("PlaySound [6.01]"));
            Assert.Empty(Host.Exceptions);
        }
    }
}
