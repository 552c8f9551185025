using System.Collections.Generic;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ShowTests
    {
        // The Show scene started at its first step (the scene sets initDanceStep to Start).
        static Play StartShow()
        {
            Play p = new Play().Do("wait 1");
            // The character's basic clothes are the dress area's; a recorded character with none loads at once.
            p.Get<GameRecordStateModel>().SetCharacterRecord(GameCharacterTypes.Ada, new List<string>());
            p.Do("load Show", "set GameShowSceneManager GameShowSceneManager initDanceStep Start", "wait 2");
            return p;
        }

        [Fact]
        public void TheFinalScoreCountsTheScenesAndPicksTheStarTier()
        {
            Play p = StartShow();
            Host.Exceptions.Clear();
            GameData data = p.Get<GameData>();
            data.MakeUpScore = 1500;
            data.HairSalonScore = 480;
            data.StageScore = 400;
            data.DanceScore = 3200;
            data.EffectsScore = 1720;
            p.Get<ProcessDanceStepSignal>().Dispatch(DanceStep.ShowFinalScore);
            p.Do("wait 6");
            Assert.True(p.Logged("Modal opened: UIPrefabs/ShowFinalScoreUIPrefab"));
            GameTShowFinalPopupsView view = Object.FindObjectOfType<GameTShowFinalPopupsView>();
            // The dress score is the character's own (200 with no clothes): 7,500 in all.
            Assert.Equal(7500, data.TotalScore);
            Assert.Equal("7500", view.mTotalScore.text);
            Assert.Equal(new[] { true, true, true, true, false }, System.Array.ConvertAll(view.mStars, s => s.activeSelf));
            Assert.True(view.totalTitle[1].activeSelf);
            Assert.Equal(PhoneMsgType.WinMain, data.curMsg);
            Assert.True(p.Logged("Fashion_Show_Winning_Animation"));
            Assert.Empty(Host.Exceptions);
        }
    }
}
