// The hair salon, clinic and restaurant, played through the host as the player does.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test enters its place from a second-day map record and drives the items with drag
    /// commands aimed at their handles, then reads the scene manager's members and the signals it
    /// sends.
    /// </summary>
    public class SalonTests
    {
        // Every GenerateStarSingal the game sends, as (count, value).
        static List<(int, int)> Stars(Play play)
        {
            // The listener is added to the bound signal when Stars is called, so only stars sent
            // after that call land in the returned list, which keeps filling as the test goes on.
            var stars = new List<(int, int)>();
            play.Get<GenerateStarSingal>().AddListener((count, value) => stars.Add((count, value)));
            return stars;
        }

        static object Member<T>(Play play, string name)
        {
            // Asks the runner for the named member of T; callers cast the returned object to the
            // member's type, e.g. GameObject[] for SalonGameObjects.
            return play.Runner.Get(typeof(T), name);
        }

        // Through the map's building, on the second day (the first day's messages lead to the boutique alone). A locked
        // place's product is bought first in the map's store, billing answering paid for that purchase alone.
        internal static Play Enter(string scene, string product = null)
        {
            // From the map on, no script may throw.
            Play play = MapTests.WithRecord(MapTests.SecondDay).Do("wait 5");
            // Without a product the place opens as the record leaves it; HairSalon and Restaurant
            // are entered this way.
            if (product != null)
            {
                play.Do("click GameImageMapSceneManager/Buildings/Store", "wait 1");
                // Paid is a static switch, so finally resets it even when the click throws;
                // otherwise later tests, which never run in parallel, would buy for free.
                BillingService.Paid = true;
                try { play.Do("click StorePopup(Clone)/ScaleParent/" + product, "wait 1"); }
                finally { BillingService.Paid = false; }
            }
            play.Do("click GameImageMapSceneManager/Buildings/" + scene, "wait 7", "scene");
            // The scene command run just before is what leads to the logged "scene: " line that
            // this check looks for.
            Assert.True(play.Logged("scene: " + scene));
            return play;
        }

        /// <summary>
        /// Each step is a drag on its item's handle; DyeRed followed by Style wears
        /// hairsalon_hair_item_003_3, the third style in red.
        /// </summary>
        const string Shampoo = "drag Items/Shampoo/Bottle 216 0 0.5";
        const string Rinse = "drag Items/Shower/ShowerHead/Handle 216 0 1";
        const string Dry = "drag Items/Drier/Drier/Handle 252 0 4";
        const string Comb = "drag Items/Bacteria/Comb 100 0 1.2";
        const string DyeRed = "drag Items/Dye/Red/Handle 100 0 3";
        const string Style = "drag Items/Comb/Hair_03/Handle 100 0 2.5";

        [Fact]
        public void ShampooEndsWithAStarAndTheRinseComesUp()
        {
            Play play = Enter("HairSalon");
            var stars = Stars(play);
            play.Do(Shampoo, "wait 4");
            // The shampoo alone gives exactly one star of (5, 18).
            Assert.Equal(new[] { (5, 18) }, stars);
            // currentIndex 1 is the rinse step: of SalonGameObjects, step 0 is now hidden and step
            // 1 shown.
            Assert.Equal(1, Member<GameHairSalonSceneManager>(play, "currentIndex"));
            var steps = (GameObject[])Member<GameHairSalonSceneManager>(play, "SalonGameObjects");
            Assert.False(steps[0].activeSelf);
            Assert.True(steps[1].activeSelf);
            // Foam holds three children once the shampoo is done.
            Assert.Equal(3, GameObject.Find("Foam").transform.childCount);
            Assert.Empty(Host.Exceptions);

            // Leaving before the style is done takes no picture.
            play.Do("click GameHairSalonSceneManager/MapButton", "wait 5");
            // No avatar file is written when the player leaves mid-way.
            Assert.False(File.Exists(Path.Combine(play.DataFolder, "persistent", "characterAvatarImage.png")));
        }

        [Fact]
        public void AllSixStepsThenLeavingSavesTheLook()
        {
            Play play = Enter("HairSalon");
            var stars = Stars(play);
            // The four bug clicks clear the comb step; the waits let each step's animation end
            // before the next drag.
            play.Do(Shampoo, "wait 4", Rinse, "wait 4", Dry, "wait 4", Comb, "wait 1",
                "click BugPanel/Bug1", "click BugPanel/Bug2", "click BugPanel/Bug3", "click BugPanel/Bug4", "wait 4",
                DyeRed, "wait 4", Style, "wait 4");
            // After all six steps, currentIndex stays at 5, the last step, and the chosen colour
            // and hair id are kept as members.
            Assert.Equal(5, Member<GameHairSalonSceneManager>(play, "currentIndex"));
            Assert.Equal(AssetColorType.Color_Red, Member<GameHairSalonSceneManager>(play, "hairColor"));
            Assert.Equal("hairsalon_hair_item_003_3", Member<GameHairSalonSceneManager>(play, "hairId"));
            // Styling again applies the style anew but gives no second star.
            play.Do(Style, "wait 4");
            // Six steps give six stars, all (5, 18); the repeated Style adds none.
            Assert.Equal(6, stars.Count);
            Assert.All(stars, s => Assert.Equal((5, 18), s));

            string avatar = Path.Combine(play.DataFolder, "persistent", "characterAvatarImage.png");
            // The avatar is written only on leaving, not when the style finishes.
            Assert.False(File.Exists(avatar));
            play.Do("click GameHairSalonSceneManager/MapButton", "wait 5", "scene");
            Assert.True(play.Logged("scene: Map"));
            Assert.True(File.Exists(avatar));
            GameRecordStateModel record = play.Get<GameRecordStateModel>();
            // The saved record names the character Ballerina and carries the worn hair id.
            Assert.Equal("Ballerina", record.GetString("curCharacterName"));
            Assert.Contains("hairsalon_hair_item_003_3", record.GetCharacterRecordData.ToJsonString());
        }

        [Fact]
        public void ASecondVisitLeftUnchangedKeepsTheSavedChaplet()
        {
            // A record field whose character data already wears hairsalon_hair_item_010_8; the
            // quotes are escaped twice because JSON is stored inside a JSON string.
            string look = "\"characterRecordData\":\"{\\\"characterType\\\":\\\"Ada\\\",\\\"clothesContentString\\\":\\\";"
                + "model_basic_001_body_001;model_basic_001_head_001;dressup_leotards_item_001_1;hairsalon_hair_item_010_8\\\"}\"";
            // SecondDay gains HairSalon after Home in its list, and the look is appended as one
            // more record field.
            Play play = MapTests.WithRecord(MapTests.SecondDay.Replace(";Home", ";Home;HairSalon") + "," + look)
                .Do("wait 5", "click GameImageMapSceneManager/Buildings/HairSalon", "wait 7", "click GameHairSalonSceneManager/MapButton", "wait 5");
            string saved = play.Get<GameRecordStateModel>().GetCharacterRecordData.ToJsonString();
            // Leaving without a change keeps item 010_8 and does not put the salon's 001_8 in its
            // place.
            Assert.Contains("hairsalon_hair_item_010_8", saved);
            Assert.DoesNotContain("hairsalon_hair_item_001_8", saved);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void EarlyClosedBugPanelAndOwnColourDye()
        {
            Play play = Enter("HairSalon");
            play.Do(Shampoo, "wait 4", Rinse, "wait 4", Dry, "wait 4", Comb, "wait 1");
            // The comb step opens BacteriaPanel; the test keeps a reference to it to check it
            // after the close.
            GameObject panel = Object.FindObjectOfType<GameSalonBacteriaVombItemView>().BacteriaPanel;
            Assert.True(panel.activeSelf);
            // Closed before the bugs are caught: the panel goes, and combing starts again.
            play.Do("click BugPanel/Close", "wait 1");
            Assert.False(panel.activeSelf);
            // currentIndex 3 shows that the close leaves the player on the comb step.
            Assert.Equal(3, Member<GameHairSalonSceneManager>(play, "currentIndex"));
            play.Do(Comb, "wait 1", "click BugPanel/Bug1", "click BugPanel/Bug2", "click BugPanel/Bug3", "click BugPanel/Bug4", "wait 4");
            // Combing again and catching the four bugs moves on to step 4, the dye.
            Assert.Equal(4, Member<GameHairSalonSceneManager>(play, "currentIndex"));

            // Back to the dye once the hair is red: red again makes no progress.
            play.Do(DyeRed, "wait 4", "key W", "wait 4");
            Assert.Equal(4, Member<GameHairSalonSceneManager>(play, "currentIndex"));
            // From here on, every PayItemAnimationSignal is recorded; red dyed over red must send
            // none.
            var paid = new List<bool>();
            play.Get<PayItemAnimationSignal>().AddListener(paid.Add);
            play.Do(DyeRed, "wait 4");
            Assert.Empty(paid);
            // The step stays at 4, because a dye that matches the hair's colour does not count.
            Assert.Equal(4, Member<GameHairSalonSceneManager>(play, "currentIndex"));
        }

        [Fact]
        public void EveryDyeAndStyleWearsItsHairItemAndBackGivesTheDefaultStyle()
        {
            Play play = Enter("HairSalon");
            play.Do(Shampoo, "wait 4", Rinse, "wait 4", Dry, "wait 4", Comb, "wait 1",
                "click BugPanel/Bug1", "click BugPanel/Bug2", "click BugPanel/Bug3", "click BugPanel/Bug4", "wait 4");
            // A set, so each hair item counts once however often it is worn.
            var worn = new HashSet<string>();
            void Wear(params string[] steps)
            {
                play.Do(steps);
                // The gift that the full bar opens covers the salon until its gold has flown.
                while (GameObject.Find("Gift(Clone)") != null)
                    play.Do("wait 0.5");
                // Records the target asset of the hair slot, the item that the dress controller is
                // set to wear.
                worn.Add(play.Get<GamePlayerDressController>().mCharacterController.GetDressupStatusRef(AssetCategoryType.HairSalon_Hair).targetAssetId);
            }
            // Eight colours, each with every style except the first HairType value, then Back.
            foreach (string colour in new[] { "Red", "Yellow", "Mauve", "Cyan", "Blue", "Purple", "Lime", "LightBrown" })
            {
                play.Do("drag Items/Dye/" + colour + "/Handle 100 0 3", "wait 4");
                // Skip(1) leaves out the first HairType value; the Back click below is the way it
                // gets worn.
                foreach (HairType style in System.Enum.GetValues(typeof(HairType)).Cast<HairType>().Skip(1))
                    Wear("drag Items/Comb/" + style + "/Handle 100 0 2.5", "wait 1");
                Wear("click Items/Comb/Back", "wait 4");
            }
            // Both sides are sorted and compared in full: every id in GameData.HairTypeID, over
            // all colours and styles, must be worn, and nothing else.
            Assert.Equal(play.Get<GameData>().HairTypeID.Values.SelectMany(c => c.Values).OrderBy(i => i), worn.OrderBy(i => i));
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void SprayTreatsItsThreeSpotsOnceTheClinicIsBought()
        {
            // Enter buys the Clinic product first, so no lock mask opens and the unlocked event is
            // logged.
            Play play = Enter("Clinic", "Clinic");
            Assert.False(play.Logged("Modal opened: UIPrefabs/SceneLockMaskPerfab"));
            Assert.True(play.Logged("Clinic_duration_unlocked"));
            var stars = Stars(play);
            var treated = new List<GameClinicItemId>();
            play.Get<ClinicPlayAniSignal>().AddListener(treated.Add);
            GameData data = play.Get<GameData>();

            // The cotton does nothing to a spray spot.
            play.Do("drag Tools/Cotton/Handle 400 0 2", "wait 1");
            // The cotton over a spray spot leaves all six Sick children and sends no treatment.
            Assert.Equal(6, GameObject.Find("Sick").transform.childCount);
            Assert.Empty(treated);
            Assert.False(data.GetClinicItemState(GameClinicItemId.Corron));

            // The spray's drag completes it: the item state, one ClinicPlayAniSignal, its
            // completion entry, a (5, 13) star and its Done mark.
            play.Do("drag Tools/Spray/Handle 400 0 2", "wait 4");
            Assert.True(data.GetClinicItemState(GameClinicItemId.Spray));
            Assert.Equal(new[] { GameClinicItemId.Spray }, treated);
            Assert.True(((Dictionary<GameClinicItemId, bool>)Member<GameClinicSceneManager>(play, "ItemCompleteState"))[GameClinicItemId.Spray]);
            Assert.Equal(new[] { (5, 13) }, stars);
            Assert.True(GameObject.Find("Tools/Spray/Done").activeSelf);

            // The cotton clears its own spots; done, it leaves its place to its done mark.
            play.Do("drag Tools/Cotton/Handle 0 -300 2", "wait 4");
            Assert.True(data.GetClinicItemState(GameClinicItemId.Corron));
            Assert.Equal(new[] { GameClinicItemId.Spray, GameClinicItemId.Corron }, treated);
            Assert.Equal(new[] { (5, 13), (5, 13) }, stars);
            // Exactly one GameClinicSparyView is left once the cotton is done.
            Assert.Single(Object.FindObjectsOfType<GameClinicSparyView>());
            Assert.True(GameObject.Find("Tools/CottonDone").activeSelf);
            Assert.Empty(Host.Exceptions);

            play.Do("click GameClinicSceneManager/MapButton", "wait 5");
            // Leaving for the map resets the spray's item state to false.
            Assert.False(data.GetClinicItemState(GameClinicItemId.Spray));
        }

        [Fact]
        public void AMealAStarACoinAndNextToThePhotoStudio()
        {
            Play play = Enter("Restaurant");
            var stars = Stars(play);
            var eaten = new List<GameRestaurantItemId>();
            play.Get<RestaurantPlayAniSignal>().AddListener(eaten.Add);

            // Held, a food blinks the tip's circle and shows the hand; let go, both go off.
            GameObject salad = GameObject.Find("Foods/Salad/Handle");
            Transform tip = Object.FindObjectOfType<GameRestaurantTipView>().transform;
            // PointerDown and PointerUp hold the salad in place without dragging it, so the tip
            // can be seen while it is held and after it is let go.
            Host.PointerDown(salad);
            play.Do("wait 1");
            Assert.True(tip.Find("Circle/Ring").gameObject.activeSelf);
            Assert.True(tip.Find("Hand").gameObject.activeSelf);
            Host.PointerUp(salad);
            Assert.False(tip.Find("Circle/Ring").gameObject.activeSelf);

            // Dropped away from the mouth: the food goes back, nothing is sent.
            play.Do("drag Foods/Cake/Handle 300 -200 1", "wait 1");
            Assert.Empty(eaten);

            // On the mouth: eaten. A second food while she eats is refused.
            play.Do("drag Foods/Hamburg/Handle 0 360 1", "drag Foods/Cake/Handle -108 360 0.3", "wait 4");
            Assert.Equal(new[] { GameRestaurantItemId.Hamburg }, eaten);
            var done = (Dictionary<GameRestaurantItemId, bool>)Member<GameRestaurantSceneManager>(play, "ItemCompleteState");
            Assert.True(done[GameRestaurantItemId.Hamburg]);
            Assert.False(done[GameRestaurantItemId.Cake]);
            // The one meal gives exactly one star, (5, 35).
            Assert.Equal(new[] { (5, 35) }, stars);

            var gold = new List<int>();
            play.Get<GoldMoveFinishSignal>().AddListener(gold.Add);
            // The meal's five coins share its 35; a tapped coin flies off before the others' timers.
            Assert.Equal(5, Object.FindObjectsOfType<GameRestaurantGoldMoveView>().Length);
            play.Do("click Anchor_Middle/Gold(Clone)/Gold", "wait 1");
            // Five coins share the 35, so the tapped coin reports 35 / 5 = 7 gold.
            Assert.Equal(new[] { 7 }, gold);
            Assert.Equal(4, Object.FindObjectsOfType<GameRestaurantGoldMoveView>().Length);
            Assert.Empty(Host.Exceptions);

            // Next from the restaurant goes to the photo studio on this first visit.
            play.Do("click NextButton", "wait 4", "scene");
            Assert.True(play.Logged("scene: PhotoStudio"));

            // Next also called ChangeNextSceneId: on the next visit the bubble leads to the map. The locked studio's mini
            // store and lock mask lead back to the map first.
            play.Do("wait 1", "click MiniStorePopup(Clone)/ScaleParent/Close", "wait 1", "click SceneLockMaskPerfab(Clone)/ScaleParent/MapButton",
                "wait 6", "click GameImageMapSceneManager/Buildings/Restaurant", "wait 7", "click Bubble", "wait 5", "scene");
            Assert.True(play.Logged("scene: Map"));
        }
    }
}
