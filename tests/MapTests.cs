/*
 * Map scene tests start either from a new game taken straight to the map or from a saved
 * GameRecordState.json written into a new data folder. The saved record lets each test set the
 * day, stars, rank, fans and close time before the map opens. The Map extension loads the map and
 * clears Host.Exceptions, and NoExceptions then reports any exception raised since, with its type,
 * message and stack trace. The tests read the map manager's fields, the phone popup's text and the
 * logged lines. Through them they follow messages, stars, rank, popups, the back key, scene
 * switches and dragging.
 */
using DateTime = System.DateTime;
using System.Globalization;
using System.IO;
using System.Linq;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    static class MapPlay
    {
        // Goes to the map; what went wrong before it (on the cover page) is not the map's.
        public static Play Map(this Play p)
        {
            p.Do("load Map");
            Host.Exceptions.Clear();
            return p;
        }
    }

    public class MapTests
    {
        // A saved record of the second day (after the first show): Dress and Home already entered.
        internal const string SecondDay = "\"showTimes\":2,\"isFirstFlow\":false,\"firstEnterScenes\":\";Dress;Home\",\"appVersion\":\"0.2.1\"";

        /// <summary>
        /// Wraps the given JSON fields in braces, saves them as persistent/GameRecordState.json in
        /// a new folder, then opens a session there and goes to the map.
        /// </summary>
        internal static Play WithRecord(string fields)
        {
            string folder = Play.NewFolder();
            // The directory must exist first, because File.WriteAllText does not create missing
            // folders.
            Directory.CreateDirectory(Path.Combine(folder, "persistent"));
            File.WriteAllText(Path.Combine(folder, "persistent", "GameRecordState.json"), "{" + fields + "}");
            return new Play(folder).Map();
        }

        static GameImageMapSceneManager Map()
        {
            return Object.FindObjectOfType<GameImageMapSceneManager>();
        }

        static void NoExceptions()
        {
            // Asserting on the count with a joined message makes a failure list every exception's
            // type, message and stack trace.
            Assert.True(Host.Exceptions.Count == 0, string.Join("\n", Host.Exceptions.Select(e => e.GetType().Name + " " + e.Message + " " + e.StackTrace)));
        }

        static string Message()
        {
            // Reads the classcontenttext label of the open message popup. The lookup fails when no
            // popup is open.
            return GameObject.Find("MobileMessagePopup(Clone)").GetComponentsInChildren<Text>().First(t => t.name == "classcontenttext").text;
        }

        [Fact]
        public void AFreshMapCountsItsEntryShowsOneStarToGetAndTheFirstMessagesWithoutLoadingAScene()
        {
            Play p = new Play().Map().Do("wait 5");

            // The first entry is counted once and logged with session 1, zero game duration and
            // one scene entry.
            Assert.Equal(1, p.Get<GameRecordStateModel>().GetInt("Map_EnteredCount"));
            Assert.True(p.Logged("Map_duration_unlocked {Session_Number=1, Game_Duration=0, Scene_Entries_Count=1}"));
            // The star text reads earned / needed, so a new map has none of the one star it needs.
            Assert.Equal("0 / 1", Map().starText.text);
            Assert.Equal("Hi, welcome to the city! I will help you become a dance star.", Message());
            Assert.Equal(PhoneMsgType.None, p.Get<GameData>().curMsg);
            // Every message and button the popup can show has its English text.
            foreach (PhoneMsgContent msg in Object.FindObjectOfType<GamePhoneMessageAutoCountoller>().content)
                foreach (PhoneContentItem item in msg.content)
                    foreach (string key in item.btnLocalization.Select(b => "invitation_txt_" + b).Append("txt_message_" + item.contentLocalization))
                        Assert.NotEqual(key, GameLocalization.Get(key));

            // The first message's only button leads nowhere: the next message follows on the map.
            p.Do("click MobileMessagePopup(Clone)/Message/Message/GoButton", "wait 1", "scene");
            // After Go the next message appears in the same popup, one auto controller remains and
            // the scene is still Map.
            Assert.Equal("Your first show is coming! Go to the boutique and choose an outfit.", Message());
            Assert.Single(Object.FindObjectsOfType<GamePhoneMessageAutoCountoller>());
            Assert.True(p.Logged("scene: Map"));
            NoExceptions();
        }

        [Fact]
        public void OnTheSecondDayAStarEarnedInDressFliesToTheBar()
        {
            // Dress not yet entered: its first visit earns the star.
            Play p = WithRecord(SecondDay.Replace(";Dress", "") + ",\"currentStar\":1").Do("wait 5");
            // With Dress removed from the entered scenes and one star already earned, the
            // second-day bar reads 1 / 3.
            Assert.Equal("1 / 3", Map().starText.text);
            // The test visits Dress and returns by its map button. After 4.5 s the star at index 5
            // is hidden, but the bar still reads 1 / 3.
            p.Do("click GameImageMapSceneManager/Buildings/Dress", "wait 8", "click GameDressupSceneManager/MapButton", "wait 4.5");
            GameObject star = Map().mapStar[5];
            Assert.False(star.activeSelf);
            Assert.Equal("1 / 3", Map().starText.text);
            // Three more seconds let the star reach the bar, which then reads 2 / 3 and logs the
            // progress.
            p.Do("wait 3");
            Assert.Equal("2 / 3", Map().starText.text);
            Assert.True(p.Logged("Theather_Progress_Bar Progress 2/3"));
            // The == here is Unity's overloaded equality, which reports the destroyed star as null
            // although the reference is kept.
            Assert.True(star == null);
            // Map dragging is allowed again once the star has landed.
            Assert.True(p.Get<GameMainController>().isCanDrag);
            NoExceptions();
        }

        [Fact]
        public void TheRingingPhoneOpensTheWaitingMessageAndGoOpensTheRankPanel()
        {
            // Closed for four days at rank 19 with just enough fans: they fall at the start, the rank drops
            // and its message waits on the phone.
            string closed = DateTime.Now.AddDays(-4).ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            Play p = WithRecord(SecondDay + ",\"rankValue\":19,\"lastRank\":19,\"fansValue\":400,\"CloseAppTime\":\"" + closed + "\"")
                .Do("wait 5");
            // At start the phone rings, but no popup opens until the phone is clicked.
            Assert.True(p.Logged("Phone_Ring"));
            Assert.Null(GameObject.Find("MobileMessagePopup(Clone)"));

            p.Do("click GameImageMapSceneManager/Phone", "wait 1");
            Assert.StartsWith("Some fans have left: your rank went down.", Message());
            // The rank drops by one, from 19 to 20, and the fans end below 400.
            Assert.Equal("20", GameObject.Find("PhoneRankText").GetComponent<Text>().text);
            Assert.True(p.Get<GameRecordStateModel>().fansValue < 400);

            // Go on the rank message opens the RankBackground modal, sets isShowRankPar and closes
            // the message popup.
            p.Do("click MobileMessagePopup(Clone)/Message/Rank/GoButton", "wait 1");
            Assert.True(p.Logged("Modal opened: UIPrefabs/RankBackground"));
            Assert.True(p.Get<GameData>().isShowRankPar);
            Assert.Null(GameObject.Find("MobileMessagePopup(Clone)"));
            NoExceptions();
        }

        [Fact]
        public void FansFallOnceAtTheStartForTheHoursTheGameWasClosed()
        {
            // Three hours closed at rank 19 (its level 400 fans) with 2000: one fall takes 198 to 270, a second at
            // least 165 more.
            string closed = DateTime.Now.AddHours(-3).AddMinutes(-10).ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            Play p = WithRecord(SecondDay + ",\"rankValue\":19,\"lastRank\":19,\"fansValue\":2000,\"CloseAppTime\":\"" + closed + "\"");
            // Fans are read without any wait. 1730 is 2000 - 270 and 1802 is 2000 - 198, so a
            // second fall of at least 165 (at most 1637 left) would fail.
            Assert.InRange(p.Get<GameRecordStateModel>().fansValue, 1730, 1802);
        }

        [Fact]
        public void InTheFirstFlowTheVideoMessageLeadsToTheVideoAndClosingItToTheHomeMessage()
        {
            // A record without isFirstFlow or showTimes, with Dress entered and one star earned,
            // gives a full 1 / 1 bar and the video message.
            Play p = WithRecord("\"currentStar\":1,\"firstEnterScenes\":\";Dress\",\"appVersion\":\"0.2.1\"").Do("wait 5");
            Assert.Equal("1 / 1", Map().starText.text);
            Assert.Equal("You look great! Take a look at the show videos.", Message());
            // The phone's z rotation is compared with 0 to three decimal places.
            Assert.Equal(0f, Map().phone.transform.localEulerAngles.z, 3);

            p.Do("click MobileMessagePopup(Clone)/Message/Message/GoButton", "wait 1");
            Assert.True(p.Logged("Modal opened: UIPrefabs/VideoBackground"));
            Assert.Null(GameObject.Find("MobileMessagePopup(Clone)"));

            // Closing the video panel logs the modal close and brings up the message that starts
            // "Now make it your own look".
            p.Do("click VideoBackground(Clone)/Close", "wait 1");
            Assert.True(p.Logged("Modal closed: UIPrefabs/VideoBackground"));
            Assert.StartsWith("Now make it your own look", Message());
            NoExceptions();
        }

        [Fact]
        public void TheMapShowsTheDressCodeAndItsButtonsOpenTheRankWithThePlayersRowTheVideosAndTheStore()
        {
            Play p = WithRecord(SecondDay).Do("wait 5");
            GameData data = p.Get<GameData>();
            // The dress code text is the master and deputy properties joined by " & ".
            Assert.Equal(data.CurMasterProperty + " & " + data.CurDeputyProperty, GameObject.Find("DressCode").GetComponent<TextMesh>().text);

            p.Do("click GameImageMapSceneManager/MyRank", "wait 1");
            // The rank list holds the player's row, named after curCharacterName. Its name and
            // icon carry the RankPlayerClickName and RankPlayerClick ids.
            RankItemView row = Object.FindObjectOfType<RankItemView>();
            Assert.Equal(data.curCharacterName, row.mPlayerName.text);
            Assert.Equal(GameButtonID.RankPlayerClickName, row.mPlayerNameBG.GetComponent<GameCommonIdButtonView>().selfButtonId);
            Assert.Equal(GameButtonID.RankPlayerClick, row.mPlayerIcon.GetComponent<GameCommonIdButtonView>().selfButtonId);

            // The newest popup takes the back key, not the map beneath.
            p.Do("key Escape", "wait 1", "click GameImageMapSceneManager/MyVideos", "wait 1");
            Assert.True(p.Logged("Modal closed: UIPrefabs/RankBackground"));
            Assert.True(p.Logged("Modal opened: UIPrefabs/VideoBackground"));

            // Store opens GameStorePopupView. Escape then closes StorePopup, and the scene line,
            // still Map, must be the last line logged.
            p.Do("click VideoBackground(Clone)/Close", "wait 1", "click GameImageMapSceneManager/Buildings/Store", "wait 1");
            Assert.NotNull(Object.FindObjectOfType<GameStorePopupView>());
            p.Do("key Escape", "wait 1", "scene");
            Assert.True(p.Logged("Modal closed: UIPrefabs/StorePopup"));
            Assert.Equal("scene: Map", p.Lines.Last());
            NoExceptions();
        }

        [Fact]
        public void TheVideosPanelsCloseAndTheBackKeyEndTheFirstFlowAndTheMapsBackButtonGoesToTheCoverPage()
        {
            // This is the second-day record with isFirstFlow set to true, which both closing paths
            // below must clear.
            string afterFirstShow = SecondDay.Replace("\"isFirstFlow\":false", "\"isFirstFlow\":true");
            // The back key: the open panel answers first and the map stays; then the map's back button answers it.
            Play p = WithRecord(afterFirstShow).Do("wait 5", "click GameImageMapSceneManager/MyVideos", "wait 1", "key Escape", "wait 1", "scene");
            Assert.True(p.Logged("Modal closed: UIPrefabs/VideoBackground"));
            Assert.True(p.Logged("scene: Map"));
            Assert.False(p.Get<GameRecordStateModel>().isFirstFlow);
            // With no panel open, a second Escape goes through the map's back handling to the
            // cover page, and Andriod_BackButton is not logged.
            p.Do("key Escape", "wait 5", "scene");
            Assert.True(p.Logged("scene: CoverPage"));
            Assert.False(p.Logged("Andriod_BackButton"));
            // The map's listeners are gone: the cover page's own answers the next press.
            p.Do("key Escape");
            Assert.True(p.Logged("Andriod_BackButton"));
            NoExceptions();

            // Clicks: the panel's Close, then the map's back button.
            p = WithRecord(afterFirstShow).Do("wait 5", "click GameImageMapSceneManager/MyVideos", "wait 1", "click VideoBackground(Clone)/Close", "wait 1");
            Assert.True(p.Logged("Modal closed: UIPrefabs/VideoBackground"));
            Assert.False(p.Get<GameRecordStateModel>().isFirstFlow);
            // Once the panel is closed, the map's back button also reaches the cover page.
            p.Do("click GameImageMapSceneManager/MapBackButton", "wait 5", "scene");
            Assert.True(p.Logged("scene: CoverPage"));
            NoExceptions();
        }

        [Fact]
        public void ABuildingButtonSwitchesToItsPlaceAfterTwoSeconds()
        {
            // A building click stops map dragging at once. After 1.9 s the switch to Dress has
            // still not been logged.
            Play p = WithRecord(SecondDay).Do("wait 5", "click GameImageMapSceneManager/Buildings/Dress", "wait 1.9");
            Assert.False(p.Logged("Scene ID = Dress"));
            Assert.False(p.Get<GameMainController>().isCanDrag);

            // By 2.1 s the switch is logged with From_Map_Click as the entry type, and the Dress
            // place loads as the Dressup scene.
            p.Do("wait 0.2");
            Assert.True(p.Logged("Scene ID = Dress"));
            Assert.Equal(EnteySceneClickType.From_Map_Click, p.Get<GameData>().ClickEnteySceneType);
            p.Do("wait 3", "scene");
            Assert.True(p.Logged("scene: Dressup"));
        }

        [Fact]
        public void ADragMovesTheMapWithinItsBoundsOnlyWhenTheMapAllowsIt()
        {
            // On the first day the map stays put while its first messages are open.
            new Play().Map().Do("wait 5", "drag GameImageMapSceneManager 3000 0 0.5", "wait 0.5");
            // The map stays at x 0.
            Assert.Equal(0f, Map().mFingerGestureTrans.position.x);

            // On the second day a 3000-unit drag over half a second moves the map only 50 to 70
            // units.
            Play p = WithRecord(SecondDay).Do("wait 5", "drag GameImageMapSceneManager 3000 0 0.5", "wait 0.5");
            Transform map = Map().mFingerGestureTrans;
            Assert.InRange(map.position.x, 50f, 70f);
            // Huge drags either way stop the map at exactly x 500 or x -500.
            p.Do("drag GameImageMapSceneManager 1000000 0 0.5", "wait 0.5");
            Assert.Equal(500f, map.position.x);
            p.Do("drag GameImageMapSceneManager -1000000 0 0.5", "wait 0.5");
            Assert.Equal(-500f, map.position.x);
            NoExceptions();
        }

        [Fact]
        public void RateUsOpensOnceAfterTwoPlacesAndNowStopsItForGood()
        {
            // As returns to the map from two unlocked places leave the list.
            Play p = WithRecord(SecondDay);
            // Two places are queued before the map's first frames. The popup opens exactly once
            // and the list is emptied.
            p.Get<GameData>().RateusSceneList.AddRange(new[] { TabTale.Zenmenia.GameSceneId.Dress, TabTale.Zenmenia.GameSceneId.MakeUp });
            p.Do("wait 5");
            Assert.Single(p.Lines, l => l == "Modal opened: UIPrefabs/RateUsPrefab");
            Assert.Empty(p.Get<GameData>().RateusSceneList);

            // Now closes the popup.
            p.Do("click RateUsPrefab(Clone)/Now", "wait 1");
            Assert.True(p.Logged("Modal closed: UIPrefabs/RateUsPrefab"));
            NoExceptions();

            // A new session over the same folder, with the list refilled, fires RateUsCloseSignal
            // once and opens no popup.
            Play next = new Play(p.DataFolder).Map();
            next.Get<GameData>().RateusSceneList.AddRange(new[] { TabTale.Zenmenia.GameSceneId.Dress, TabTale.Zenmenia.GameSceneId.MakeUp });
            int closes = 0;
            next.Get<RateUsCloseSignal>().AddListener(() => closes++);
            next.Do("wait 5");
            Assert.Equal(1, closes);
            Assert.False(next.Logged("Modal opened: UIPrefabs/RateUsPrefab"));
        }

        [Fact]
        public void TheSpaLockHidesItsUIWhileSpaIsUnpaid()
        {
            // On the second day the Spa button is active with its Lock child hidden.
            WithRecord(SecondDay).Do("wait 1");
            Transform spa = Map().buttonParent.Find("Spa");
            Assert.False(spa.Find("Lock").gameObject.activeSelf);
            Assert.True(spa.gameObject.activeSelf);
            NoExceptions();
        }
    }
}
