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
            Assert.DoesNotContain(Object.FindObjectsOfType<GameObject>(), g => g.name == "Temp_CameraParent");

            // The finish's map button leads out.
            p.Do("click GameTShowSceneManager/Finish/MapButton", "wait 5", "scene");
            Assert.True(p.Logged("scene: Map"));
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void PauseHoldsTheShowUntilContinueItsMapLeavesAndHomeAndTheBackKeyLeaveBeforeTheShow()
        {
            Play p = new Play().Do("wait 1");
            Host.Exceptions.Clear();
            p.Do("load TShow", "wait 8", "click TShow_Turital_Prefab(Clone)/OK", "wait 2");
            Transform doll = GameObject.Find("MainCharacter_Parent/MainCharacter").transform;
            Assert.Equal(65f, GameObject.Find("GameTShowSceneManager/Canvas_TShow/Pause").transform.localPosition.x);

            // Paused, the show stands still; Continue takes it on.
            p.Do("click GameTShowSceneManager/Canvas_TShow/Pause");
            Assert.True(p.Logged("Modal opened: UIPrefabs/TShow_Pause_Prefab"));
            Vector3 at = doll.localPosition;
            p.Do("wait 2");
            Assert.Equal(at, doll.localPosition);
            p.Do("click TShow_Pause_Prefab(Clone)/Continue", "wait 1");
            Assert.Equal(1f, Time.timeScale);
            Assert.NotEqual(at, doll.localPosition);

            // The popup's map leaves the show, and the popup with it.
            p.Do("click GameTShowSceneManager/Canvas_TShow/Pause", "click TShow_Pause_Prefab(Clone)/Map", "wait 5", "scene");
            Assert.True(p.Logged("scene: Map"));
            Assert.Equal(1f, Time.timeScale);
            Assert.Null(GameObject.Find("TShow_Pause_Prefab(Clone)"));

            // Before the show (no tutorial the second time) the home button leads to the map, and so does the back key.
            p.Lines.Clear();
            p.Do("load TShow", "wait 3", "click GameTShowSceneManager/Canvas_TShow/Home", "wait 5", "scene");
            Assert.True(p.Logged("scene: Map"));
            p.Lines.Clear();
            p.Do("load TShow", "wait 3", "key Escape", "wait 5", "scene");
            Assert.True(p.Logged("scene: Map"));
            Assert.Empty(Host.Exceptions);
        }
    }
}
