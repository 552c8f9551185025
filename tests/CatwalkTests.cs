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
        public void TappedButtonsFillTheBarForTheCameraStepAndMissedOnesSendZero()
        {
            Play p = new Play().Do("wait 1");
            var sent = new List<int>();
            p.Get<TShowSendScoreSignal>().AddListener(sent.Add);
            int full = 0, flashes = 0;
            p.Get<ScoreBarFullSignal>().AddListener(() => full++);
            p.Get<TShowCameraEffectSignal>().AddListener(() => flashes++);
            Host.Exceptions.Clear();
            // The first visit's tutorial holds the show until its OK.
            p.Do("load TShow", "wait 8");
            GameData data = p.Get<GameData>();
            Assert.Empty(Object.FindObjectsOfType<DanceSceneButton>());
            p.Do("click TShow_Turital_Prefab(Clone)/OK");
            Text score = GameObject.Find("GameTShowSceneManager/Canvas_TShow/Score").GetComponent<Text>();
            GameObject finish = GameObject.Find("GameTShowSceneManager/Finish");
            Assert.False(finish.activeSelf);

            // The first stretch and its pose: every button that shows up is tapped, the camera's too.
            for (int i = 0; i < 70; i++)
            {
                p.Do("wait 0.5");
                foreach (DanceSceneButton button in Object.FindObjectsOfType<DanceSceneButton>())
                    Host.Click(button.gameObject);
            }
            Assert.DoesNotContain(0, sent);
            Assert.Equal(data.TShowScore.ToString(), score.text);
            Assert.Equal(1, full);
            Assert.True(flashes > 0);

            // Then none: the buttons go untapped and send 0, and the show runs to its end.
            p.Do("wait 90");
            Assert.Contains(0, sent);
            Assert.True(finish.activeSelf);
            Assert.Empty(Host.Exceptions);
        }
    }
}
