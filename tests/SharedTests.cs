/*
 * Checks the parts that every place shares: scene loading through Empty, the lock mask and mini
 * store of unbought places, the store and billing, the map's drag gesture, scene coins and gifts,
 * and id buttons. Each test drives a Play with commands and adds listeners to bound signals
 * partway through, so only what follows is counted. NoExceptionIn fails on any host exception
 * whose stack trace names one of the given types. BillingService.Paid and NetworkCheck.Connected
 * are static switches, reset in finally blocks.
 */
using System.Collections.Generic;
using System.Linq;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using Xunit;
using SceneId = TabTale.Zenmenia.GameSceneId;

namespace Tests
{
    public class SharedTests
    {
        [Fact]
        public void ALevelButtonSwitchesThroughEmptyAndDropsASecondClick()
        {
            // A second launch, so that the transition also shows an interstitial.
            Play play = new Play(new Play().DataFolder).Do("wait 2", "click AgeGate/Age30");
            int finished = 0;
            play.Get<GameLoadLevelFinishedSignal>().AddListener(() => finished++);
            // Play is clicked twice in a row; Empty must load once and the finished signal fire
            // once.
            play.Do("click CoverUI/PlayButton", "click CoverUI/PlayButton", "wait 6", "scene");
            Assert.Equal(1, play.Lines.Count(l => l.Contains("New Scene Loaded! Empty")));
            Assert.True(play.Logged("Scene ID = Map"));
            Assert.True(play.Logged("LocationManager.Show SceneTransitions"));
            Assert.True(play.Logged("New Scene Loaded! Map"));
            Assert.True(play.Logged("scene: Map"));
            Assert.Equal(1, finished);
            GameData data = play.Get<GameData>();
            Assert.Equal(SceneId.Map, data.currentSceneId);
            // lastSceneId keeps the scene that was left, CoverPage.
            Assert.Equal(SceneId.CoverPage, data.lastSceneId);
            Assert.True(play.Get<GameMainController>().SceneTranstionFinished);
            Assert.Null(GameObject.Find("UI Scene Transition(Clone)"));
            NoExceptionIn(new[] { "GameLoadLevel", "GameSceneLock" });
        }

        [Fact]
        public void ALockedPlaceShowsTheLockMaskThenTheMiniStoreAndAStoreButtonOnlyOpensTheStore()
        {
            Play play = MapTests.WithRecord(MapTests.SecondDay).Do("wait 5", "click GameImageMapSceneManager/Buildings/Clinic");
            var miniStore = new List<bool>();
            play.Get<GameShowMiniStoreSignal>().AddListener(miniStore.Add);
            // At 6.2 s the clinic is loaded with its mask but no mini store; one second later the
            // mini store is asked for with true and the mask is gone.
            play.Do("wait 6.2");
            Assert.True(play.Logged("New Scene Loaded! Clinic"));
            Assert.NotNull(Object.FindObjectOfType<GameSceneLockMaskView>());
            Assert.Empty(miniStore);
            play.Do("wait 1");
            Assert.Equal(new[] { true }, miniStore);
            Assert.Null(Object.FindObjectOfType<GameSceneLockMaskView>());
            // Only the FullVersion and Clinic buy buttons are live, compared in product-id order.
            Assert.Equal(new[] { GameProductId.FullVersion, GameProductId.Clinic }, LiveBuyButtons());
            Assert.True(play.Do("scene").Logged("scene: Clinic"));

            // Closing the mini store brings the lock mask back, without the store this time.
            play.Do("click MiniStorePopup(Clone)/ScaleParent/Close", "wait 1");
            Assert.Null(Object.FindObjectOfType<GameMiniStoreManager>());
            Assert.NotNull(Object.FindObjectOfType<GameSceneLockMaskView>());
            // Two more seconds pass, and the mini store does not come back by itself.
            play.Do("wait 2");
            Assert.Single(miniStore);

            // A tap on the mask opens the mini store at once; its GoStore button turns it into the full store.
            play.Do("click SceneLockMaskPerfab(Clone)/GrayBg", "wait 0.1",
                "click MiniStorePopup(Clone)/ScaleParent/GoStore", "wait 1");
            Assert.Null(Object.FindObjectOfType<GameMiniStoreManager>());
            Assert.NotNull(Object.FindObjectOfType<GameStorePopupView>());
            play.Do("click StorePopup(Clone)/ScaleParent/Close", "wait 1");
            // Closing the full store leaves a single mask, not a second one.
            Assert.Single(Object.FindObjectsOfType<GameSceneLockMaskView>());

            // The mask's map button closes it as it switches.
            play.Do("click SceneLockMaskPerfab(Clone)/ScaleParent/MapButton", "wait 8");
            Assert.Null(Object.FindObjectOfType<GameSceneLockMaskView>());

            // The store is no place: its building opens the full store over the map.
            int stores = 0;
            play.Get<GameShowNormalStoreSignal>().AddListener(() => stores++);
            // Only lines logged after this point are searched, so earlier scene loads are not
            // counted.
            int before = play.Lines.Count;
            play.Do("click GameImageMapSceneManager/Buildings/Store", "wait 1", "scene");
            Assert.Equal(1, stores);
            Assert.True(play.Logged("Scene ID = Store"));
            Assert.DoesNotContain(play.Lines.Skip(before), l => l.Contains("New Scene Loaded!"));
            Assert.Equal(SceneId.Map, play.Get<GameData>().currentSceneId);
            GameBuyButtonView[] buttons = Object.FindObjectOfType<GameStorePopupView>().GetComponentsInChildren<GameBuyButtonView>();
            // Nine buy buttons, nine price updates logged, and each price label beginning with $.
            Assert.Equal(9, buttons.Length);
            Assert.Equal(9, play.Lines.Skip(before).Count(l => l.Contains("UpdatePrice : ")));
            Assert.All(buttons, b => Assert.StartsWith("$", b.price.text));

            // The next locked place opens one mask, then one mini store.
            play.Do("click StorePopup(Clone)/ScaleParent/Close", "wait 1", "click GameImageMapSceneManager/Buildings/PhotoStudio", "wait 6.2");
            Assert.Single(Object.FindObjectsOfType<GameSceneLockMaskView>());
            play.Do("wait 1");
            Assert.Single(Object.FindObjectsOfType<GameMiniStoreManager>());
            // The earlier listener still counts: its third call comes from the photo studio.
            Assert.Equal(3, miniStore.Count);
            NoExceptionIn(new[] { "GameLoadLevel", "GameSceneLock", "GameMiniStore", "GameStorePopup", "GameBuyButton" });
        }

        const string Spa = "com.zenmenia.cocoballerina.spa";

        static Play OpenStore()
        {
            return MapTests.WithRecord(MapTests.SecondDay).Do("wait 5", "click GameImageMapSceneManager/Buildings/Store", "wait 1");
        }

        [Fact]
        public void AnUnpaidBuyUnlocksNothingAndOfflineItShowsTheNoConnectionPopup()
        {
            Play play = OpenStore();
            // With billing not paid the buy logs Failed, grants nothing, counts no purchase, and
            // the store stays open.
            play.Do("click StorePopup(Clone)/ScaleParent/Spa", "wait 1");
            Assert.True(play.Logged("StoreManager.BuyItem " + Spa + " -> Failed"));
            Assert.False(play.Get<InventoryStateModel>().HasItem(Spa));
            Assert.Equal(0, play.Get<GameRecordStateModel>().totalPurchaseNum);
            Assert.NotNull(Object.FindObjectOfType<GameStorePopupView>());

            // Offline, the click stops at the network check, and no BuyItem line follows it.
            NetworkCheck.Connected = false;
            try
            {
                int before = play.Lines.Count;
                play.Do("click StorePopup(Clone)/ScaleParent/Spa", "wait 1");
                Assert.Contains("NetworkCheck: no internet connection", play.Lines.Skip(before));
                Assert.DoesNotContain(play.Lines.Skip(before), l => l.Contains("BuyItem"));
            }
            finally
            {
                NetworkCheck.Connected = true;
            }
            NoExceptionIn(new[] { "GameStorePopup", "GameBuyButton", "GameMainController" });
        }

        [Fact]
        public void APaidBuyGrantsTheProductAndClosesTheStore()
        {
            Play play = OpenStore();
            BillingService.Paid = true;
            try
            {
                // Right after the click, the item, the purchase count and the Unlocked label are
                // already set; the store closes within the next second.
                play.Do("click StorePopup(Clone)/ScaleParent/Spa");
                Assert.True(play.Get<InventoryStateModel>().HasItem(Spa));
                Assert.Equal(1, play.Get<GameRecordStateModel>().totalPurchaseNum);
                GameBuyButtonView spa = GameObject.Find("StorePopup(Clone)/ScaleParent/Spa").GetComponent<GameBuyButtonView>();
                Assert.Equal("Unlocked", spa.price.text);
                play.Do("wait 1");
                Assert.Null(Object.FindObjectOfType<GameStorePopupView>());
            }
            finally
            {
                BillingService.Paid = false;
            }
            NoExceptionIn(new[] { "GameStorePopup", "GameBuyButton", "GameMainController" });
        }

        static GameProductId[] LiveBuyButtons()
        {
            // Sorted by product id, so the comparison does not depend on the order that
            // FindObjectsOfType returns.
            return Object.FindObjectsOfType<GameBuyButtonView>().Select(b => b.targetProductId).OrderBy(p => p).ToArray();
        }

        [Fact]
        public void ADragOnTheMapMovesItsDragTargetThroughTheGestureSignal()
        {
            // A second day's record: the map lets itself be dragged.
            Play play = MapTests.WithRecord(MapTests.SecondDay).Do("wait 8");
            var phases = new List<ContinuousGesturePhase>();
            // Each drag sends phases through DragGestureSignal, first Started and last Ended.
            play.Get<DragGestureSignal>().AddListener(g => phases.Add(g.Phase));
            Transform target = Object.FindObjectOfType<GameImageMapSceneManager>().mFingerGestureTrans;
            float x = target.position.x;
            play.Do("drag GameImageMapSceneManager 300 0 0.5", "wait 0.5");
            Assert.Equal(ContinuousGesturePhase.Started, phases.First());
            Assert.Equal(ContinuousGesturePhase.Ended, phases.Last());
            // A drag towards positive x moves the map's drag target to a greater x.
            Assert.True(target.position.x > x);

            // Switched off, the recognizers send nothing.
            play.Get<EnableFingerGestureSignal>().Dispatch(false);
            phases.Clear();
            play.Do("drag GameImageMapSceneManager 300 0 0.5", "tap 100 100", "wait 0.5");
            Assert.Empty(phases);
        }

        [Fact]
        public void CoinsRaiseTheSceneValueAndAFullBarOpensTheGift()
        {
            Play play = SalonTests.Enter("Restaurant");
            GameData data = play.Get<GameData>();
            var gifts = new List<SceneId>();
            int giftGold = 0;
            play.Get<GameRequestGiftSignal>().AddListener(gifts.Add);
            play.Get<GiftGoldMoveFinishSignal>().AddListener(() => giftGold++);

            // The restaurant's first meal, dropped on her mouth: five coins sharing 35.
            play.Do("drag Foods/Hamburg/Handle 0 360 1", "wait 1");
            Assert.Equal(5, Object.FindObjectsOfType<GameRestaurantGoldMoveView>().Length);
            // One second after the meal the coins are still in flight, so the value is 0; nine
            // seconds later all five have landed, adding 35.
            Assert.Equal(0f, data.GetSceneValue(SceneId.Restaurant));
            play.Do("wait 9");
            Assert.Equal(35f, data.GetSceneValue(SceneId.Restaurant));
            Assert.Empty(Object.FindObjectsOfType<GameRestaurantGoldMoveView>());
            Assert.Empty(gifts);

            // Two more meals fill the bar: it stops at 100 and asks for the scene's gift once, whose gold raises the times.
            play.Do("drag Foods/Cake/Handle -108 360 1", "wait 12", "drag Foods/Salad/Handle -216 360 1", "wait 12");
            Assert.Equal(100f, data.GetSceneValue(SceneId.Restaurant));
            Assert.Equal(new[] { SceneId.Restaurant }, gifts);
            Assert.True(play.Logged("Modal opened: UIPrefabs/Gift"));
            Assert.Equal(1, giftGold);
            // The gift's gold raises restaurantSceneTimes to 2.
            Assert.Equal(2, play.Get<GameRecordStateModel>().restaurantSceneTimes);
            Assert.Null(GameObject.Find("Gift(Clone)"));

            // The map shows the new star: it flies to the bar.
            play.Do("load Map", "wait 3");
            Assert.True(play.Logged("Theather_Progress_Bar Progress 1/3"));
            NoExceptionIn(new[] { "GameSceneStarView", "GameRestaurantGoldMoveView", "GameShowGift", "GameGiftGoldView" });
        }

        [Fact]
        public void ASwipeAcrossTheCoinsCollectsThemAll()
        {
            Play play = SalonTests.Enter("Restaurant");
            play.Do("drag Foods/Hamburg/Handle 0 360 1", "wait 1");
            var gold = new List<int>();
            play.Get<GoldMoveFinishSignal>().AddListener(gold.Add);
            // From a coin, where the UI camera shows the five, long before their own timers.
            play.Do("drag Anchor_Middle/Gold(Clone)/Gold 60 0 0.5", "wait 1");
            // The swipe collects all five coins, each reporting 7, 35 in all.
            Assert.Equal(new[] { 7, 7, 7, 7, 7 }, gold);
            Assert.Empty(Object.FindObjectsOfType<GameRestaurantGoldMoveView>());
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void ACommonIdButtonSendsItsId()
        {
            // The rank panel's row: the player's icon. (The back key's newest listener first: MapTests, the videos panel.)
            Play play = MapTests.WithRecord(MapTests.SecondDay).Do("wait 5", "click GameImageMapSceneManager/MyRank", "wait 1");
            var ids = new List<GameButtonID>();
            play.Get<GameCommonIdButtonSignal>().AddListener(ids.Add);
            // Clicking the player's icon in the rank panel sends its id through
            // GameCommonIdButtonSignal.
            play.Do("click RankBackground(Clone)/MyRankItem/Icon");
            Assert.Equal(new[] { GameButtonID.RankPlayerClick }, ids);
        }

        static void NoExceptionIn(string[] types)
        {
            // Each host exception is checked against every given type; a stack trace naming any of
            // them fails the test, and traces that are null pass.
            foreach (System.Exception e in Host.Exceptions)
                Assert.DoesNotContain(types, t => e.StackTrace != null && e.StackTrace.Contains(t));
        }
    }
}
