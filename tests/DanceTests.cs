/*
 * Tests of the show scene's dance design, effects and stage, plus the theatre scene's dance clips,
 * driven through the Play harness. ShowTests.InTheShow gives a game already in the show, and
 * Play.Do runs text commands such as "click path", "wait seconds", "drag path dx dy ..." and "key
 * name". Each test then reads GameData, GameRecordStateModel and scene objects found by path.
 * Where Host.Exceptions is cleared first, the closing Assert.Empty counts only exceptions raised
 * by that test's own steps.
 */
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class DanceTests
    {
        /// <summary>
        /// Path prefix of the dance design panel. It ends in a slash so that child paths can be
        /// appended straight to it.
        /// </summary>
        const string Design = "GameShowSceneManager/UICamera/Canvas/DesignDance/";

        [Fact]
        public void PressedSkillsFillTheFreeSlotsAndOkWaitsForAllOfThem()
        {
            Play p = ShowTests.InTheShow();
            GameRecordStateModel record = p.Get<GameRecordStateModel>();
            GameData data = p.Get<GameData>();
            Host.Exceptions.Clear();
            p.Do("click GameShowSceneManager/UICamera/Canvas/DesignStage/Next", "wait 1");
            // The OK button's raycastTarget stands in for whether it is enabled: it takes touches
            // only while the slots hold enough skills.
            Image ok = GameObject.Find(Design + "Buttons/SwitchToPlayDance").GetComponent<Image>();
            // Builds a click command on the grid's Skill i; for example, Skill(2) gives "click
            // GameShowSceneManager/UICamera/Canvas/DesignDance/Skills/Scroll/Grid/Skill2".
            string Skill(int i) => "click " + Design + "Skills/Scroll/Grid/Skill" + i;

            // The first time only the first skill answers (the drag tip's step).
            p.Do(Skill(1), "wait 0.5");
            // -1 marks an empty slot, so this press of Skill1 was ignored.
            Assert.Equal(-1, data.designDanceDataArray[0]);
            p.Do(Skill(0), "wait 0.5");
            // A slot stores the skill's index plus one (Skill0 gives 1, Skill1 gives 2, Skill2
            // gives 3), so 0 never appears as a filled value.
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

            p.Do("click MiniStorePopup(Clone)/ScaleParent/Close", "wait 1", Skill(2), "wait 0.5");
            // There are eight slots, filled front to back; with three of them filled, OK starts
            // taking touches.
            Assert.Equal(new[] { 1, 2, 3, -1, -1, -1, -1, -1 }, data.designDanceDataArray);
            Assert.True(ok.raycastTarget);

            // A slot's delete button empties that slot, and OK stops taking touches again.
            p.Do("click " + Design + "DanceList/Slot1/Delete", "wait 0.5");
            // Deleting Slot1 leaves a hole at index 1 instead of shifting the 3 down.
            Assert.Equal(new[] { 1, -1, 3, -1, -1, -1, -1, -1 }, data.designDanceDataArray);
            Assert.False(ok.raycastTarget);
            Assert.Empty(Host.Exceptions);
        }
    
        [Fact]
        public void AnEffectWorksOnceTheCurtainIsOpenScoresOnceAndIsRecorded()
        {
            Play p = ShowTests.InTheShow();
            GameData data = p.Get<GameData>();
            // The effect's sound waits for the effect.
            AudioSource effectSound = GameObject.Find("GameShowSceneManager/Effects/Particle_01/Particles").GetComponent<AudioSource>();
            Assert.False(effectSound.isPlaying);
            Assert.Empty(Host.Exceptions);
            // The effects category loads its list; an item of it picks the effect of its name.
            p.Do("click GameShowSceneManager/UICamera/Canvas/PlayDance/Particles", "wait 0.5");
            const string list = "click GameShowSceneManager/UICamera/Canvas/PlayDance/Show_Items_Particles(Clone)/Grid/";
            const string button = list + "Particle_01";
            // Counts the ';'-terminated records. RemoveEmptyEntries drops the empty piece after
            // the final ';', so "x,Particle_01;" counts as 1.
            int Entries() => data.curRecordVideoData.danceEffectData.Split(';', System.StringSplitOptions.RemoveEmptyEntries).Length;

            // Before the play step's curtain opens the effect does nothing.
            p.Do(button);
            Assert.Equal("", data.curRecordVideoData.danceEffectData);
            ShowTests.Perform(p);
            p.Do("wait 1");
            Assert.True(data.canPlayDanceEffect);
            // Two taps 0.5 s apart give one record and one score: the second tap falls within the
            // effect's 5 s and is not recorded.
            p.Do(button, "wait 0.5", button);
            Assert.Equal(40, data.EffectsScore);
            Assert.Equal(1, Entries());
            Assert.EndsWith(",Particle_01;", data.curRecordVideoData.danceEffectData);
            Assert.True(effectSound.isPlaying);

            // The audience's sound plays its clip; the light shows its shadow.
            AudioSource sound = GameObject.Find("GameShowSceneManager/Effects/Viewer/Viewer_Effect_1").GetComponent<AudioSource>();
            Transform shadow = GameObject.Find("GameShowSceneManager/Effects/Light_Effect_1").transform;
            Assert.Equal(Vector3.zero, shadow.localScale);
            p.Do(list + "Viewer_Effect_1", list + "Light_Effect_1", "wait 0.1");
            Assert.True(sound.isPlaying);
            Assert.Equal(Vector3.one, shadow.localScale);
            // The viewer and light effects add 80 together: 40 + 80 = 120.
            Assert.Equal(120, data.EffectsScore);
            Assert.Contains(",Viewer_Effect_1;", data.curRecordVideoData.danceEffectData);
            Assert.EndsWith(",Light_Effect_1;", data.curRecordVideoData.danceEffectData);

            // Played again after its 5 s: recorded again, scored once.
            p.Do("wait 5", button);
            Assert.Equal(120, data.EffectsScore);
            Assert.Equal(4, Entries());
            // The light's shadow goes after its 8 s.
            p.Do("wait 3.1");
            Assert.Equal(Vector3.zero, shadow.localScale);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void AStageItemSwapsItsCategorysModelAndScoresOncePerCategory()
        {
            Play p = ShowTests.InTheShow();
            GameData data = p.Get<GameData>();
            Assert.Equal(DanceStep.DesignStage, data.curDanceStep);
            Transform stage = GameObject.Find("GameShowSceneManager/Environment/Stage").transform;
            int score = data.StageScore;

            p.Do("click GameShowSceneManager/UICamera/Canvas/DesignStage/Show_Items_Bgs(Clone)/Grid/Stage_Bg_02", "wait 0.1");
            // The chosen stage model replaces the old one instead of being added next to it, so
            // the Stage keeps exactly one child.
            Assert.Equal("Stage_Bg_02", stage.GetChild(0).name);
            Assert.Equal(1, stage.childCount);
            Assert.Equal(score + 80, data.StageScore);
            p.Do("click GameShowSceneManager/UICamera/Canvas/DesignStage/Show_Items_Bgs(Clone)/Grid/Stage_Bg_03", "wait 0.1");
            Assert.Equal("Stage_Bg_03", stage.GetChild(0).name);
            // A second item of the same category swaps the model but adds no score.
            Assert.Equal(score + 80, data.StageScore);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void InTheTheatreKeyAPlaysTheClipsInSequence()
        {
            Play p = new Play().Do("wait 1", "load Theatre", "key A");
            Animation dance = GameObject.Find("GameTheatreSceneManager/Character").GetComponent<Animation>();
            var played = new System.Collections.Generic.List<string>();
            // Samples for 6 s (60 steps of 0.1 s) and records a clip name only when it differs
            // from the last recorded one, so played lists the clips in the order they ran.
            for (int i = 0; i < 60; i++)
            {
                p.Do("wait 0.1");
                if (played.Count == 0 || played[played.Count - 1] != dance.clip.name)
                    played.Add(dance.clip.name);
            }
            Assert.Equal(new[] { "dance_002", "dance_007", "dance_010", "dance_011", "dance_012" }, played);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void ASkillDroppedShortOfTheSlotsFillsNoneAndASlotDraggedAwayEmpties()
        {
            // Slot 0 is already filled with Skill0 (value 1) before any drag.
            Play p = ShowTests.InTheShow().Do("click GameShowSceneManager/UICamera/Canvas/DesignStage/Next", "wait 1", "click " + Design + "Skills/Scroll/Grid/Skill0", "wait 0.5");
            GameData data = p.Get<GameData>();
            // The slots are 650 px above the skills.
            p.Do("drag " + Design + "Skills/Scroll/Grid/Skill1 0 350 1", "wait 0.5");
            // The range 0..2 takes the first two slots. A drop 350 px up, short of the 650 px to
            // the slots, fills nothing.
            Assert.Equal(new[] { 1, -1 }, data.designDanceDataArray[0..2]);
            p.Do("drag " + Design + "Skills/Scroll/Grid/Skill1 0 650 1", "wait 0.5");
            Assert.Equal(new[] { 1, 2 }, data.designDanceDataArray[0..2]);

            // A slot dropped on its neighbour swaps with it; dropped 300 px away it empties.
            p.Do("drag " + Design + "DanceList/Slot0 100 0 1", "wait 0.5");
            Assert.Equal(new[] { 2, 1 }, data.designDanceDataArray[0..2]);
            // Slot1 dragged 300 px down leaves the slots and empties: [2, 1] becomes [2, -1].
            p.Do("drag " + Design + "DanceList/Slot1 0 -300 1", "wait 0.5");
            Assert.Equal(new[] { 2, -1 }, data.designDanceDataArray[0..2]);
        }
    }
}
