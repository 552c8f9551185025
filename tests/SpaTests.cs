/*
 * Uses the Spa's tools on the makeup controller's paint layers. Each test enters through
 * SalonTests.Enter, picks a tool from the category bar and drags it to points on the face.
 * LayerPainted reads the kit's private layer table to tell whether a layer is still painted.
 * ScreenOf and DragTo turn face UVs into drag offsets from where the tool rests. Finishing a tool
 * brings the next one onto the plate: nose strip, steam, pouch, then concealer. Each test counts
 * exceptions on entry and checks that no new ones appear.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using RenreRia.MakeupSalon;
using TabTale.Zenmenia;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class SpaTests
    {
        /// <summary>
        /// The scene root; Plate is the tools plate under it, where each tool is spawned as a
        /// (Clone).
        /// </summary>
        const string Scene = "GameSpaSceneManager";
        const string Plate = Scene + "/ToolsPlate";

        // The Spa, bought and entered through the map's building.
        static Play EnterSpa()
        {
            return SalonTests.Enter("Spa", "Spa");
        }

        static bool LayerPainted(Play play, int id)
        {
            TallenorMakeupPaintKit kit = play.Get<GameMakeupController>().mMainMakeupKit;
            // mLayers is a private field, so it is read by reflection on the main paint kit and
            // indexed by layer id.
            var layers = (IDictionary)typeof(TallenorMakeupPaintKit).GetField("mLayers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(kit);
            return ((TallenorMakeupPaintInfo)layers[id]).IsPainted;
        }

        // The screen point of a face UV (ModelPrefabs/head_mesh_face: a quad, uv over its corners), lowered by dy.
        static Vector3 ScreenOf(Play play, Vector2 uv, float dy = 0f)
        {
            Transform face = play.Get<GameMakeupController>().MakeupTargetTrans;
            // The quad maps uv (0,0) to local (-0.107, 0.995) and uv (1,1) to (-0.007, 1.095), at
            // depth 0.1. For example, uv (0.5, 0.5) gives (-0.057, 1.045, 0.1). That point goes
            // through the main camera to the screen, and dy is then subtracted from y.
            return Camera.main.WorldToScreenPoint(face.TransformPoint(new Vector3(-0.107f + 0.1f * uv.x, 0.995f + 0.1f * uv.y, 0.1f))) - Vector3.up * dy;
        }

        // A drag of the tool from where it rests on the plate to that point, over the given time.
        static void DragTo(Play play, string tool, Vector2 uv, float dy = 0f, float seconds = 0.2f)
        {
            // The tool's transform position is its start on the screen; only the x and y of the
            // offset go into the command.
            Vector3 d = ScreenOf(play, uv, dy) - GameObject.Find(tool).transform.position;
            // InvariantCulture keeps a dot as the decimal point, so the command reads the same in
            // any locale; a one-second wait follows each drag.
            play.Do(string.Format(CultureInfo.InvariantCulture, "drag {0} {1} {2} {3}", tool, d.x, d.y, seconds), "wait 1");
        }

        [Fact]
        public void NoseStripPlacedAndPulledOffErasesItsLayerScoresAndBringsTheSteam()
        {
            Play play = EnterSpa();
            int before = Host.Exceptions.Count;
            var stars = new List<string>();
            // Each star signal is recorded as "a,b", so the test can check exactly which ones
            // fired.
            play.Get<GenerateStarSingal>().AddListener((a, b) => stars.Add(a + "," + b));
            Assert.NotNull(GameObject.Find("Stooge_0_Parent/Stooge_0"));
            // Before any tool is used, all eight of these layers are painted.
            Assert.All(new[] { 1, 2, 3, 4, 5, 6, 7, 101 }, id => Assert.True(LayerPainted(play, id)));

            string strip = Plate + "/Spa_Tool_Nosestrip(Clone)/Holder/Nosestrip";
            // One click places the strip: layer 2 is erased, but nothing is scored yet.
            play.Do("click " + Scene + "/UICategoryParent/Spa_Nosestrip", "wait 1", "click " + strip, "wait 1");
            Assert.False(LayerPainted(play, 2));
            Assert.Equal(0, play.Get<GameData>().SPAScore);

            // Pulling the strip 200 pixels down over half a second takes it off: the SPA score
            // reaches 300, one star event "5,13" fires and the steam tool appears.
            play.Do("drag " + strip + " 0 -200 0.5", "wait 1");
            Assert.Equal(300, play.Get<GameData>().SPAScore);
            Assert.Equal(new[] { "5,13" }, stars);
            Assert.NotNull(GameObject.Find(Plate + "/Spa_Tool_Steam(Clone)/Steam"));
            Assert.Empty(Host.Exceptions.Skip(before));

            // The back key leaves for the map.
            play.Do("key Escape", "wait 5", "scene");
            Assert.True(play.Logged("scene: Map"));
        }

        [Fact]
        public void SteamHeldOverTheFaceErasesItsLayerAndReleasedEarlyStartsAgain()
        {
            Play play = EnterSpa();
            int before = Host.Exceptions.Count;
            string steam = Plate + "/Spa_Tool_Steam(Clone)/Steam";
            play.Do("click " + Scene + "/UICategoryParent/Spa_Steam", "wait 1");
            // The steam comes out 100 pixels above the hand.
            DragTo(play, steam, new Vector2(0.1f, 0.9f), 100, 2);
            // A 2-second drag is too short for the steam: layer 4 stays painted and the bar is
            // hidden again once the tool is released.
            Assert.True(LayerPainted(play, 4));
            Assert.False(GameObject.Find(steam).transform.Find("Bar").gameObject.activeSelf);

            // Over the face for about a seventh of a drag from the plate: the 3.4 seconds the steam needs.
            DragTo(play, steam, new Vector2(0.1f, 0.9f), 100, 30);
            Assert.False(LayerPainted(play, 4));
            Assert.True(play.Logged("steam"));
            // Finishing the steam adds Spa_Steam to the completed categories and brings out the
            // pouch.
            Assert.Contains(AssetCategoryType.Spa_Steam, play.Get<GameData>().listSpaOverCategory);
            Assert.NotNull(GameObject.Find(Plate + "/Spa_Tool_Pouch(Clone)/Pouch"));
            Assert.Empty(Host.Exceptions.Skip(before));
        }

        [Fact]
        public void PouchPointsErasedOneByOneBringTheConcealer()
        {
            Play play = EnterSpa();
            int before = Host.Exceptions.Count;
            string pouch = Plate + "/Spa_Tool_Pouch(Clone)/Pouch";
            play.Do("click " + Scene + "/UICategoryParent/Spa_Pouch", "wait 1");
            // The four pouch points, as face UVs.
            var points = new[] { new Vector2(0.3281f, 0.375f), new Vector2(0.4023f, 0.375f), new Vector2(0.7109f, 0.3789f), new Vector2(0.7871f, 0.375f) };
            for (int i = 0; i < points.Length; i++)
            {
                DragTo(play, pouch, points[i]);
                // Each erased point logs how many are left: i = 0 logs 3, and so on down to 0 at i
                // = 3.
                Assert.True(play.Logged("Spa_Pouch num " + (3 - i)));
            }
            Assert.True(play.Logged("Concealer out"));
            Assert.False(LayerPainted(play, 5));
            Assert.NotNull(GameObject.Find(Plate + "/Spa_Tool_Concealer(Clone)/Concealer"));
            Assert.Empty(Host.Exceptions.Skip(before));

            // The scene's MapButton leaves for the map, as the back key does.
            play.Do("click " + Scene + "/MapButton", "wait 5", "scene");
            Assert.True(play.Logged("scene: Map"));
        }

        [Fact]
        public void CleanserStrokeRunsOnAFirstVisitAndEachNeedleAndSwabStrokeShowsTheTipsOfThePimplesLeft()
        {
            Play play = EnterSpa();
            int before = Host.Exceptions.Count;
            string cleanser = Plate + "/Spa_Tool_Cleanser(Clone)/Cleanser";
            play.Do("click " + Scene + "/UICategoryParent/Spa_Cleanser", "wait 1");
            // A half-second cleanser stroke to the face's middle; only the absence of new
            // exceptions is checked.
            DragTo(play, cleanser, new Vector2(0.3f, 0.5f), 0, 0.5f);
            Assert.Empty(Host.Exceptions.Skip(before));

            GameData data = play.Get<GameData>();
            string tool = Plate + "/Spa_Tool_Pimple(Clone)/";
            play.Do("click " + Scene + "/UICategoryParent/Spa_Pimple", "wait 1");
            // Tip_Pimples holds a tip over each pimple, in the pimples' order; while a stroke moves, the tips shown
            // are read once, at its first move.
            Transform tips = GameObject.Find(Scene).transform.Find("Tip_Pimples");
            // A copy of the positions taken before any pimple is erased, so tip i stays tied to
            // pimple i while the live lists shrink.
            var pimples = new List<Vector2>(data.listPimeplePos);
            string shown = null;
            play.Get<DragGestureSignal>().AddListener(g =>
            {
                if (shown == null && g.Phase == ContinuousGesturePhase.Updated && tips.gameObject.activeSelf)
                    shown = string.Concat(Enumerable.Range(0, 7).Select(i => tips.GetChild(i).gameObject.activeSelf ? i.ToString() : ""));
            });
            // A first needle drag to the top of the face, away from the pimples, erases none: all
            // seven remain.
            DragTo(play, tool + "Needle", new Vector2(0.5f, 0.95f));
            Assert.Equal(7, data.listPimeplePos.Count);

            foreach (string stick in new[] { "Needle", "Swab" })
            {
                // The needle erases from listPimeplePos and the swab from listPimepleSwabPos; each
                // list starts with seven.
                List<Vector2> left = stick == "Needle" ? data.listPimeplePos : data.listPimepleSwabPos;
                Assert.Equal(7, left.Count);
                // The middle pimple first, then from the last one back.
                foreach (int next in new[] { 3, 5, 4, 3, 2, 1, 0 })
                {
                    // The indexes of pimples still left: "0123456" before the first touch, then
                    // "012456" once pimple 3 is gone.
                    string expected = string.Concat(Enumerable.Range(0, 7).Where(i => left.Contains(pimples[i])));
                    Vector2 pimple = left[next];
                    int count = left.Count;
                    // The needle's layer stays painted until its last pimple goes.
                    Assert.True(stick == "Swab" || LayerPainted(play, 1));
                    // Cleared so the listener records only this stroke's first update.
                    shown = null;
                    DragTo(play, tool + stick, pimple);
                    Assert.Equal(expected, shown);
                    // Each touch erases only its own pimple.
                    Assert.Equal(count - 1, left.Count);
                    Assert.DoesNotContain(pimple, left);
                    Assert.False(tips.gameObject.activeSelf);
                }
                // The needle's layer 1 is erased only once all seven of its pimples are gone.
                Assert.False(stick == "Needle" && LayerPainted(play, 1));
            }
            Assert.Empty(Host.Exceptions.Skip(before));
        }
    }
}
