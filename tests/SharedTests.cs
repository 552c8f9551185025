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
            Play play = new Play().Do("wait 2", "add Btn TabTale.Zenmenia.GameLoadLevelButtonView targetSceneId=Map");
            int finished = 0;
            play.Get<GameLoadLevelFinishedSignal>().AddListener(() => finished++);
            play.Do("click Btn", "click Btn", "wait 6", "scene");
            Assert.Equal(1, play.Lines.Count(l => l.Contains("New Scene Loaded! Empty")));
            Assert.True(play.Logged("Scene ID = Map"));
            Assert.True(play.Logged("New Scene Loaded! Map"));
            Assert.True(play.Logged("scene: Map"));
            Assert.Equal(1, finished);
            GameData data = play.Get<GameData>();
            Assert.Equal(SceneId.Map, data.currentSceneId);
            Assert.Equal(SceneId.CoverPage, data.lastSceneId);
            Assert.True(play.Get<GameMainController>().SceneTranstionFinished);
            Assert.Null(GameObject.Find("UI Scene Transition(Clone)"));
        }

        [Fact]
        public void ADragOnTheMapMovesItsDragTargetThroughTheGestureSignal()
        {
            Play play = new Play(firstScene: "Map").Do("wait 8",
                "set GameContext/GameControllers TabTale.Zenmenia.GameMainController isCanDrag true",
                "set GameImageMapSceneManager TabTale.Zenmenia.GameImageMapSceneManager dis 500");
            var phases = new List<ContinuousGesturePhase>();
            play.Get<DragGestureSignal>().AddListener(g => phases.Add(g.Phase));
            Transform target = Object.FindObjectOfType<GameImageMapSceneManager>().mFingerGestureTrans;
            float x = target.position.x;
            play.Do("drag GameImageMapSceneManager 300 0 0.5", "wait 0.5");
            Assert.Equal(ContinuousGesturePhase.Started, phases.First());
            Assert.Equal(ContinuousGesturePhase.Ended, phases.Last());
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
            Play play = new Play().Do("wait 2", "add Btn TabTale.Zenmenia.GameLoadLevelButtonView targetSceneId=Restaurant",
                "click Btn", "wait 7", "add UI/Gift TabTale.Zenmenia.GameShowGift");
            GameData data = play.Get<GameData>();
            var gifts = new List<SceneId>();
            int giftGold = 0;
            play.Get<GameRequestGiftSignal>().AddListener(gifts.Add);
            play.Get<GiftGoldMoveFinishSignal>().AddListener(() => giftGold++);
            var generate = play.Get<GenerateStarSingal>();

            // The restaurant's first meal: five coins sharing 35.
            generate.Dispatch(5, 35);
            play.Do("wait 1");
            Assert.Equal(5, Object.FindObjectsOfType<GameRestaurantGoldMoveView>().Length);
            Assert.Equal(0f, data.GetSceneValue(SceneId.Restaurant));
            play.Do("wait 9");
            Assert.Equal(35f, data.GetSceneValue(SceneId.Restaurant));
            Assert.Empty(Object.FindObjectsOfType<GameRestaurantGoldMoveView>());
            Assert.Empty(gifts);

            // Two more meals fill the bar: it stops at 100 and asks for the gift once.
            generate.Dispatch(5, 35);
            generate.Dispatch(5, 35);
            play.Do("wait 10");
            Assert.Equal(100f, data.GetSceneValue(SceneId.Restaurant));
            Assert.Equal(new[] { SceneId.Restaurant }, gifts);
            Assert.Equal(1, giftGold);
            Assert.Equal(2, play.Get<GameRecordStateModel>().restaurantSceneTimes);
            Assert.Null(GameObject.Find("Gift(Clone)"));
            NoExceptionIn(new[] { "GameSceneStarView", "GameRestaurantGoldMoveView", "GameShowGift", "GameGiftGoldView" });
        }

        static void NoExceptionIn(string[] types)
        {
            foreach (System.Exception e in Host.Exceptions)
                Assert.DoesNotContain(types, t => e.StackTrace != null && e.StackTrace.Contains(t));
        }
    }
}
