/*
 * Drives the Show scene with scripted input and checks each stage: the entry gate on a fresh
 * record, the stage and dance design, the performance and its pause popup, the vote on a rival's
 * video, the final score and the saved videos on the map. StartShow enters with no saved record
 * and InTheShow with one that names the first star. Perform builds on either to get a dance
 * playing, so later tests chain their own steps after it. Several tests clear Host.Exceptions
 * first, so their last check covers only their own steps.
 */
using System.Linq;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ShowTests
    {
        /// <summary>
        /// Loads the Show from a fresh start with no saved record; the waits before and after the
        /// load give the scene time to come up.
        /// </summary>
        static Play StartShow()
        {
            return new Play().Do("wait 1", "load Show", "wait 2");
        }

        // A saved record with the star the first show asks for, in the Show.
        internal static Play InTheShow()
        {
            return MapTests.WithRecord("\"currentStar\":1").Do("wait 1", "load Show", "wait 2");
        }

        /// <summary>
        /// While the limit gate is open the dance stays at its Start step. Closing the gate leads
        /// to the map, and after the message popup is dismissed the Dress building still reaches
        /// Dressup.
        /// </summary>
        [Fact]
        public void OnAFreshRecordTheStarGateOpensAndItsCloseGoesToTheMap()
        {
            Play p = StartShow();
            Assert.True(p.Logged("Modal opened: UIPrefabs/ShowEnterLimitUIPrefab"));
            Assert.Equal(DanceStep.Start, p.Get<GameData>().curDanceStep);
            p.Do("click ShowLimitClose", "wait 3", "scene");
            Assert.True(p.Logged("scene: Map"));
            Assert.True(p.Logged("Modal closed: UIPrefabs/ShowEnterLimitUIPrefab"));
            p.Do("wait 5", "click MobileMessagePopup(Clone)/Message/Message/CloseButton", "wait 1", "click GameImageMapSceneManager/Buildings/Dress", "wait 8", "scene");
            Assert.True(p.Logged("scene: Dressup"));

            // The back key: the gate answers it as its close.
            p = StartShow().Do("key Escape", "wait 3", "scene");
            Assert.True(p.Logged("Modal closed: UIPrefabs/ShowEnterLimitUIPrefab"));
            Assert.True(p.Logged("scene: Map"));
        }

        /// <summary>
        /// Paths are relative to the Show's UI canvas; Skills points into the dance design's grid,
        /// whose children Skill0 to Skill2 are the first three moves.
        /// </summary>
        const string UI = "GameShowSceneManager/UICamera/Canvas/";
        const string Skills = UI + "DesignDance/Skills/Scroll/Grid/";

        // In the Show: the stage designed, three moves chosen (the second one dragged onto its slot) and played.
        internal static Play Perform(Play show = null)
        {
            // Each drag command takes the x and y offsets in pixels and then the seconds, so
            // Skill1 moves 650 pixels up over 1 second instead of being clicked; the half-second
            // waits let each choice settle.
            return (show ?? InTheShow()).Do("click " + UI + "DesignStage/Next", "wait 1", "click " + Skills + "Skill0", "wait 0.5",
                "drag " + Skills + "Skill1 0 650 1", "wait 0.5", "click " + Skills + "Skill2", "wait 1",
                "click " + UI + "DesignDance/Buttons/SwitchToPlayDance");
        }

        [Fact]
        public void APerformanceScoresItsDanceAndSavesItsVideoRecord()
        {
            Host.Exceptions.Clear();
            Play p = Perform();
            GameRecordStateModel record = p.Get<GameRecordStateModel>();
            GameData data = p.Get<GameData>();
            // The three chosen moves fill the first three of eight slots with 1, 2 and 3, in the
            // order chosen; the five slots left empty hold -1.
            Assert.Equal(new[] { 1, 2, 3, -1, -1, -1, -1, -1 }, data.designDanceDataArray);
            p.Do("wait 20");
            Assert.Equal(DanceStep.PlayDance, data.curDanceStep);

            // The back button pauses it in its popup; the popup's close resumes it.
            p.Do("key Escape");
            Assert.True(p.Logged("Modal opened: UIPrefabs/ShowPauseUIPrefab"));
            // The pause shows in Time.timeScale: 0 while the popup is open, back to 1 once it
            // closes.
            Assert.Equal(0f, Time.timeScale);
            p.Do("click ShowPauseClose");
            Assert.Equal(1f, Time.timeScale);
            Assert.True(p.Logged("Modal closed: UIPrefabs/ShowPauseUIPrefab"));
            p.Do("wait 40");

            // After 40 more seconds the dance has reached Finished and scored 300, and the record
            // counts the show, its completion and one saved video.
            Assert.Equal(DanceStep.Finished, data.curDanceStep);
            Assert.Equal(300, data.DanceScore);
            Assert.Equal(2, record.showTimes);
            Assert.Equal(1, record.ShowCompleteTimes);
            Assert.Equal(1, record.ShowVideoTotalNum);
            // ShowRecordList holds each video as a JSON string, read back with LitJson;
            // Assert.Single also proves exactly one was saved. Its name 1_0 matches the thumbnail
            // file checked below, and animOrderIndex lists the three moves in order, each followed
            // by a semicolon.
            RecordVideoData video = LitJson.JsonMapper.ToObject<RecordVideoData>(Assert.Single(record.ShowRecordList));
            Assert.Equal("1_0", video.showName);
            Assert.Equal("1;2;3;", video.animOrderIndex);
            // The show's new fans are the player's.
            Assert.Equal(video.fansNum, record.fansValue.ToString());
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(Application.persistentDataPath, "ShowRecordTexture_1_0.png")));
            Assert.True(p.Logged("Modal opened: UIPrefabs/ShowViewVideoUIPrefab"));
            Assert.Empty(Host.Exceptions);
        }

        /// <summary>
        /// Closing the performance's video popup and pressing the judge's play button starts the
        /// rival's recorded video, shown by isPlayingRecord.
        /// </summary>
        [Fact]
        public void TheVoteOnTheRivalsVideoEndsInTheFinalScoreWhoseCloseShowsTheNewRankOnTheMap()
        {
            Host.Exceptions.Clear();
            Play p = Perform().Do("wait 60", "click ViewVideoClose", "wait 1",
                "click " + UI + "Voting/Judge/Dialog/VotingPlayButton", "wait 1");
            GameData data = p.Get<GameData>();
            Assert.True(data.isPlayingRecord);
            p.Do("wait 60");
            GameObject[] stars = Object.FindObjectOfType<GameShowSceneManager>().votingStars;
            // The rival's video has played to its end: the stars are up.
            Assert.Equal(Vector3.one, stars[0].transform.parent.localScale);

            p.Do("click " + UI + "Voting/Stars/VotingStar2", "wait 0.5");
            // Clicking VotingStar2, the third star counting from 0, fills stars 0 to 2: each
            // star's first child has an x scale of 1 and the other two have 0.
            Assert.Equal(new[] { 1f, 1f, 1f, 0f, 0f }, System.Array.ConvertAll(stars, s => s.transform.GetChild(0).localScale.x));
            // Confirming the vote ends the recording and opens the final score; closing that
            // returns to the map with rank 19 and the ShowRankFirst message.
            p.Do("click " + UI + "Voting/Stars/VotingStarFinished", "wait 6");
            Assert.False(data.isPlayingRecord);
            Assert.True(p.Logged("Modal opened: UIPrefabs/ShowFinalScoreUIPrefab"));
            p.Do("wait 5", "click ShowFinalScoreClose", "wait 5", "scene");
            Assert.True(p.Logged("scene: Map"));
            Assert.Equal(19, p.Get<GameRecordStateModel>().rankValue);
            Assert.Equal(PhoneMsgType.ShowRankFirst, data.curMsg);
            Assert.Empty(Host.Exceptions);
        }

        /// <summary>
        /// Sets each part score directly instead of playing the earlier scenes, then dispatches the
        /// ShowFinalScore step so the popup adds them up.
        /// </summary>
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
            // With the character's own dress score, 7,500 in all.
            data.EffectsScore = 7500 - 1500 - 480 - 400 - 3200 - p.Get<GamePlayerDressController>().mCharacterController.GetDressScore();
            p.Get<ProcessDanceStepSignal>().Dispatch(DanceStep.ShowFinalScore);
            p.Do("wait 10");
            Assert.True(p.Logged("Modal opened: UIPrefabs/ShowFinalScoreUIPrefab"));
            GameTShowFinalPopupsView view = Object.FindObjectOfType<GameTShowFinalPopupsView>();
            Assert.Equal(7500, data.TotalScore);
            Assert.Equal("7500", view.mTotalScore.text);
            // At 7500, four of the five stars are lit and the second title, index 1, shows; this
            // result also sets WinMain as the message and logs the winning animation event.
            Assert.Equal(new[] { true, true, true, true, false }, System.Array.ConvertAll(view.mStars, s => s.activeSelf));
            Assert.True(view.totalTitle[1].activeSelf);
            Assert.Equal(PhoneMsgType.WinMain, data.curMsg);
            Assert.True(p.Logged("Fashion_Show_Winning_Animation"));

            // Replay without the dance product: its rewarded video, then the dance design again.
            p.Do("click ShowFinalScoreReplay", "wait 0.5");
            // The replay closes the popup and goes back to the dance design step.
            Assert.Equal(DanceStep.DesignDance, data.curDanceStep);
            Assert.True(p.Logged("Modal closed: UIPrefabs/ShowFinalScoreUIPrefab"));
            Assert.Empty(Host.Exceptions);
        }
    
        /// <summary>
        /// The dance design's back button returns to DesignStage, and that screen's Home button
        /// leaves for the map.
        /// </summary>
        [Fact]
        public void TheRoutinesBackButtonReturnsToTheStageWhoseHomeButtonGoesToTheMap()
        {
            Play p = InTheShow().Do("click " + UI + "DesignStage/Next", "wait 1");
            GameData data = p.Get<GameData>();
            Assert.Equal(DanceStep.DesignDance, data.curDanceStep);
            p.Do("click " + UI + "DesignDance/Buttons/SwitchToDesignStage", "wait 1");
            Assert.Equal(DanceStep.DesignStage, data.curDanceStep);
            p.Do("click " + UI + "DesignStage/Home", "wait 5", "scene");
            Assert.True(p.Logged("scene: Map"));
            // The doll's shadow is back at its own offset.
            Assert.Equal(-Vector3.up * 0.003f, Object.FindObjectOfType<GamePlayerShadowController>().offsetPos);
        }

        [Fact]
        public void ThePauseButtonPausesTheDanceInItsPopup()
        {
            // The pause button on the play-dance screen opens the same popup as the back key.
            Play p = Perform().Do("wait 20", "click " + UI + "PlayDance/Pause");
            Assert.True(p.Logged("Modal opened: UIPrefabs/ShowPauseUIPrefab"));
            Assert.Equal(0f, Time.timeScale);
            p.Do("click ShowPauseClose");
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void TheSavedVideosListTheNewestFirstWhosePreviewPlaysItAndItsDeleteRemovesIt()
        {
            // Video builds one saved record as a JSON string: name i_0, index i and i×100 fans, so
            // Video(1) and Video(2) show as "100" and "200".
            string Video(int i) => LitJson.JsonMapper.ToJson(new RecordVideoData { showName = i + "_0", showTimesIndex = i, fansNum = (i * 100).ToString(),
                allCloths = "model_basic_001_body_001;", animOrderIndex = "1;2;3;", animController = "ShowAnimController" });
            // The saved list is a JSON array of JSON strings, added to the second-day record; the
            // map's MyVideos button opens the list.
            Play p = MapTests.WithRecord(MapTests.SecondDay + ",\"showRecordList\":" + LitJson.JsonMapper.ToJson(new[] { Video(1), Video(2) }))
                .Do("wait 5", "click GameImageMapSceneManager/MyVideos", "wait 1");
            GameRecordStateModel record = p.Get<GameRecordStateModel>();
            GameData data = p.Get<GameData>();
            const string item = "VideoBackground(Clone)/Scroll/Grid/ShowRecordVideoItemPrefab(Clone)/";
            Transform grid = GameObject.Find("VideoBackground(Clone)/Scroll/Grid").transform;
            // The grid's first child shows 200 fans, which is Video(2), the later entry in the
            // saved list, so the list shows the newest first.
            Assert.Equal(new[] { "200", "100" }, new[] { 0, 1 }.Select(i => grid.GetChild(i).GetComponent<ShowRecordVideoItemView>().fansNumText.text));

            // The newest, first in the list, plays to its end and is no longer new.
            p.Do("click " + item + "Preview", "wait 1");
            Assert.True(data.isPlayingRecord);
            p.Do("wait 40");
            Assert.False(data.isPlayingRecord);
            // The video that played is index 1 in the saved list, Video(2), and its isNew is now
            // false.
            Assert.False(LitJson.JsonMapper.ToObject<RecordVideoData>(record.ShowRecordList[1]).isNew);

            // Delete on the first item removes Video(2), leaving 1_0 as the only saved entry and
            // the only item view.
            p.Do("click " + item + "Delete", "wait 1");
            Assert.Equal("1_0", LitJson.JsonMapper.ToObject<RecordVideoData>(Assert.Single(record.ShowRecordList)).showName);
            Assert.Single(Object.FindObjectsOfType<ShowRecordVideoItemView>());
            Assert.Empty(Host.Exceptions);
        }
    }
}
