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
            foreach (var e in Host.Exceptions) System.Console.WriteLine(e);
        }
    }
}
