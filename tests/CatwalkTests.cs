using System.Collections.Generic;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class CatwalkTests
    {
        // A bezier path of four points, 0.3 long: five seconds of walk.
        static Transform[] Path(Play p, string name)
        {
            var points = new Transform[4];
            for (int i = 0; i < 4; i++)
            {
                points[i] = p.Runner.Object("Paths/" + name + i).transform;
                points[i].localPosition = new Vector3(0, 0, i * 0.1f);
            }
            return points;
        }

        [Fact]
        public void TappedButtonsScoreAndFillTheBarAndMissedOnesSendZero()
        {
            Play p = new Play().Do("wait 1");
            GameRecordStateModel record = p.Get<GameRecordStateModel>();
            record.SetFirstEnteredScene(TabTale.Zenmenia.GameSceneId.Show, false);
            p.Do("load Empty", "wait 0.1");
            GameObject root = p.Runner.Object("GameTShowSceneManager");
            // The catwalk's paths and button prefabs, as its scene holds them, set before it registers.
            Host.AddComponent(root, typeof(GameTShowSceneManager), c =>
            {
                var m = (GameTShowSceneManager)c;
                m.mCharacterEnterPaths = Path(p, "Enter");
                m.mCharacterParagraph1Paths = Path(p, "P1");
                m.mCharacterParagraph2Paths = Path(p, "P2");
                m.mCharacterParagraph3Paths = Path(p, "P3");
                m.mCharacterParagraph4Paths = Path(p, "P4");
                m.mDanceButtonPrefab = Resources.Load<GameObject>("TShow/DanceButton");
                m.mDanceDobbleButtonPrefab = Resources.Load<GameObject>("TShow/DanceDoubleButton");
                m.mDanceCameraButtonPrefab = Resources.Load<GameObject>("TShow/DanceCameraButton");
            });
            var cmds = new List<string>();
            cmds.Add("set MainCharacter_Parent/MainCharacter Animator runtimeAnimatorController res:Animators/TShow");
            cmds.Add("add Canvas_TShow/ScoreBar TShowScoreBarView");
            cmds.Add("add Canvas_TShow/Score TShowScoreView");
            p.Do(cmds.ToArray());
            Host.Exceptions.Clear();
            var sent = new List<int>();
            p.Get<TShowSendScoreSignal>().AddListener(sent.Add);
            p.Get<GameLoadLevelFinishedSignal>().Dispatch();
            GameData data = p.Get<GameData>();
            Image bar = GameObject.Find("Canvas_TShow/ScoreBar").GetComponent<Image>();
            Text score = GameObject.Find("Canvas_TShow/Score").GetComponent<Text>();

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
