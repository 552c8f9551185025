using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class DanceTests
    {
        const string Design = "GameShowSceneManager/Canvas/DesignDance/";

        [Fact]
        public void PressedSkillsFillTheFreeSlotsAndOkWaitsForAllOfThem()
        {
            Play p = new Play().Do("wait 1");
            GameRecordStateModel record = p.Get<GameRecordStateModel>();
            record.currentStar = record.maxStar;
            p.Do("load Show", "wait 2");
            GameData data = p.Get<GameData>();
            Host.Exceptions.Clear();
            p.Get<ProcessDanceStepSignal>().Dispatch(DanceStep.DesignDance);
            p.Do("wait 1");
            Image ok = GameObject.Find(Design + "Buttons/SwitchToPlayDance").GetComponent<Image>();
            string Skill(int i) => "click " + Design + "Skills/Scroll/Grid/Skill" + i;

            // The first time only the first skill answers (the drag tip's step).
            p.Do(Skill(1), "wait 0.5");
            Assert.Equal(-1, data.designDanceDataArray[0]);
            p.Do(Skill(0), "wait 0.5");
            Assert.Equal(1, data.designDanceDataArray[0]);
            Assert.Equal(1, record.ShowTeachStep);
            Assert.False(ok.raycastTarget);

            p.Do(Skill(1), "wait 0.5");
            Assert.Equal(2, data.designDanceDataArray[1]);
            // A locked skill asks for the mini store and fills nothing.
            p.Do(Skill(3), "wait 0.5");
            Assert.Equal(GameProductId.DanceMoves, data.LimitShowSceneProductId);
            Assert.True(p.Logged("Modal opened: UIPrefabs/MiniStorePopup"));
            Assert.Equal(-1, data.designDanceDataArray[2]);
            Assert.False(ok.raycastTarget);

            p.Do(Skill(2), "wait 0.5");
            Assert.Equal(new[] { 1, 2, 3, -1, -1, -1, -1, -1 }, data.designDanceDataArray);
            Assert.True(ok.raycastTarget);
            Assert.Empty(Host.Exceptions);
        }
    
        [Fact]
        public void AnEffectWorksOnceTheCurtainIsOpenScoresOnceAndIsRecorded()
        {
            Play p = new Play().Do("wait 1");
            GameRecordStateModel record = p.Get<GameRecordStateModel>();
            record.currentStar = record.maxStar;
            p.Do("load Show", "wait 2");
            GameData data = p.Get<GameData>();
            data.designDanceDataArray[0] = 3;
            // The effect's sound view (on the particles) is joined and plays with them.
            Assert.Empty(Host.Exceptions);
            const string button = "click GameShowSceneManager/Canvas/PlayDance/Particle_01";

            // Before the play step's curtain opens the effect does nothing.
            p.Do(button);
            Assert.Equal("", data.curRecordVideoData.danceEffectData);
            p.Get<ProcessDanceStepSignal>().Dispatch(DanceStep.PlayDance);
            p.Do("wait 1");
            Assert.True(data.canPlayDanceEffect);
            p.Do(button, "wait 0.5", button);
            Assert.Equal(40, data.EffectsScore);
            Assert.Single(data.curRecordVideoData.danceEffectData.Split(';', System.StringSplitOptions.RemoveEmptyEntries));
            Assert.EndsWith(",Particle_01;", data.curRecordVideoData.danceEffectData);

            // Played again after its 5 s: recorded again, scored once.
            p.Do("wait 5", button);
            Assert.Equal(40, data.EffectsScore);
            Assert.Equal(2, data.curRecordVideoData.danceEffectData.Split(';', System.StringSplitOptions.RemoveEmptyEntries).Length);
            Assert.Empty(Host.Exceptions);
        }
    }
}
