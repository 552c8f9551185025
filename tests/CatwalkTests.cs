using System.Collections.Generic;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class CatwalkTests
    {
        [Fact]
        public void TappedButtonsScoreAndFillTheBarAndMissedOnesSendZero()
        {
            Play p = new Play().Do("wait 1");
            // The catwalk's tutorial has been seen.
            p.Get<GameRecordStateModel>().SetFirstEnteredScene(TabTale.Zenmenia.GameSceneId.Show, false);
            p.Do("load TShow");
            Host.Exceptions.Clear();
            var sent = new List<int>();
            p.Get<TShowSendScoreSignal>().AddListener(sent.Add);
            // The end of the level load (the switching command's finish signal) starts the walk.
            p.Get<GameLoadLevelFinishedSignal>().Dispatch();
            GameData data = p.Get<GameData>();
            Image bar = GameObject.Find("GameTShowSceneManager/Canvas_TShow/ScoreBar").GetComponent<Image>();
            Text score = GameObject.Find("GameTShowSceneManager/Canvas_TShow/Score").GetComponent<Text>();

            // The first stretch of the walk: every button that shows up is tapped.
            for (int i = 0; i < 24; i++)
            {
                p.Do("wait 0.5");
                foreach (DanceSceneButton button in Object.FindObjectsOfType<DanceSceneButton>())
                    Host.Click(button.gameObject);
            }
            Assert.True(data.TShowScore > 0);
            Assert.DoesNotContain(0, sent);
            Assert.Equal(data.TShowScore.ToString(), score.text);
            Assert.True(bar.fillAmount > 0f);

            // Then none: the buttons go untapped and send 0, and the show runs to its end.
            p.Do("wait 40");
            Assert.Contains(0, sent);
            Assert.True(GameObject.Find("GameTShowSceneManager/mFinishObj").activeSelf);
            Assert.Empty(Host.Exceptions);
        }
    }
}
