/*
 * Tests for the cover page, its age gate, the Home face and name editing, and the Role choice.
 * Each test runs in a new Play session, which can be opened over an earlier session's data folder
 * so saved state carries over. Small helpers find dolls by object name, reach the gate under the
 * cover manager, load Home and type a name into the edit popup. Each test ends by asserting that
 * Host.Exceptions is empty.
 */
using System.IO;
using System.Linq;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class HomeTests
    {
        /// <summary>
        /// Passing an earlier session's DataFolder reopens its saved state, as the age-gate test
        /// does to check the stored key.
        /// </summary>
        static Play NewGame(string folder = null)
        {
            return new Play(folder);
        }

        static GameCharacterController Doll(string name)
        {
            // Returns null when no controller has that name, which the cover test relies on after
            // loading Empty.
            return Object.FindObjectsOfType<GameCharacterController>().FirstOrDefault(c => c.name == name);
        }

        [Fact]
        public void CoverShowsItsDollPlaysMusicTogglesSoundAndOpensTheParentsPage()
        {
            // Age30 answers the gate first, so the cover's own buttons receive the clicks that
            // follow.
            Play play = NewGame().Do("wait 3", "click AgeGate/Age30");
            GameCharacterController doll = Doll("Stooge_0");
            Assert.Equal(Vector3.zero, doll.transform.parent.localPosition);
            Assert.NotNull(doll.GetDressupStatusRef(AssetCategoryType.Dressup_Tutus));
            Assert.True(play.Logged("PlaySound [BGM_Cover] layer=Music loop=True"));

            SoundManager sound = play.Get<SoundManager>();
            // The sound button toggles. The first click mutes the Music layer and logs Sound_Off,
            // and the second unmutes it and logs Sound_On.
            play.Do("click CoverUI/SoundButton");
            Assert.True(sound.IsLayerMuted(SoundLayer.Music));
            Assert.True(play.Logged("Sound_Off"));
            play.Do("click CoverUI/SoundButton");
            Assert.False(sound.IsLayerMuted(SoundLayer.Music));
            Assert.True(play.Logged("Sound_On"));

            play.Do("click CoverUI/ForParents");
            Assert.True(play.Logged("{Cover_Page : <Clicks, Privacy_Policy>}"));
            Assert.True(play.Logged("https://www.studio.example/privacy_policy_none_multiview.html"));

            // Loading Empty must destroy the cover's doll, and the lookup then returns null.
            play.Do("load Empty", "wait 1");
            Assert.Null(Doll("Stooge_0"));
            Assert.Empty(Host.Exceptions);
        }

        // The cover's age gate, shown by CheckForAgeGate unless the key is stored.
        static GameObject AgeGate(Play play)
        {
            // The short wait lets the session run first, so the cover manager exists when
            // FindObjectOfType looks for it.
            play.Do("wait 0.1");
            return Object.FindObjectOfType<GameCoverPageManager>().transform.Find("AgeGate").gameObject;
        }

        [Fact]
        public void AgeGateHoldsTheCoverKeepsAWrongAnswerOrAClickAfterADragAndARightOneClosesItForGood()
        {
            Play play = NewGame();
            GameObject gate = AgeGate(play);
            Assert.True(gate.activeSelf);

            // Its ground, drawn over the cover, takes the clicks meant for Play, sound and the parents' button.
            play.Do("click CoverUI/PlayButton", "click CoverUI/SoundButton", "click CoverUI/ForParents", "wait 5", "scene");
            Assert.True(play.Logged("scene: CoverPage"));
            Assert.False(play.Logged("Sound_Off"));

            // A wrong age, a drag on the right answer and the click just after that drag must all
            // leave the gate open, store no key and open no privacy policy.
            play.Do("click AgeGate/Age5", "drag AgeGate/Age30 0 -40", "click AgeGate/Age30");
            Assert.True(gate.activeSelf);
            Assert.False(PlayerPrefs.HasKey("AgeGateConfirmed"));
            Assert.False(play.Logged("Privacy_Policy"));

            // Only this separate click on Age30 closes the gate and stores AgeGateConfirmed in
            // PlayerPrefs, still without opening the privacy policy.
            play.Do("click AgeGate/Age30");
            Assert.False(gate.activeSelf);
            Assert.True(PlayerPrefs.HasKey("AgeGateConfirmed"));
            Assert.False(play.Logged("Privacy_Policy"));
            play.Do("click CoverUI/PlayButton", "wait 6", "scene");
            Assert.True(play.Logged("scene: Map"));

            // A new session over the same data folder finds the stored key and keeps the gate
            // hidden.
            Assert.False(AgeGate(NewGame(play.DataFolder)).activeSelf);
            Assert.Empty(Host.Exceptions);
        }

        static Play Home()
        {
            return NewGame().Do("load Home", "wait 3");
        }

        static void EnterName(Play play, string name)
        {
            // Types into the name input, waits a tenth of a second so the text is in, then
            // confirms with the OK button.
            play.Do("type HomeEditNameUIPrefab(Clone)/NameInput " + name, "wait 0.1", "click HomeEditNameUIPrefab(Clone)/HomeEditNameOk");
        }

        [Fact]
        public void HomeSetsTheNoseAndTheNameAndSavesTheAvatarOnNext()
        {
            Play play = Home();
            GameData gameData = play.Get<GameData>();
            // Picking nose_02 must store 1 for the nose step, list nose_02 and not nose_04 among
            // the face data, and log the click.
            play.Do("click HomeUI/NoseTab", "wait 1", "click Home_Items_Nose(Clone)/Grid/nose_02");
            Assert.Equal(1, gameData.DesignFaceDataDic[DesignFaceStep.Nose]);
            Assert.Contains("nose_02", gameData.designFaceDataList);
            Assert.DoesNotContain("nose_04", gameData.designFaceDataList);
            Assert.True(play.Logged("{Face_Scene_Use : <Click, Nose>}"));
            MegaMorph morph = play.Get<GamePlayerDressController>().mCharacterController
                .GetDressupStatusRef(AssetCategoryType.Basic_Head).targetSMRs[0].GetComponent<MegaMorph>();
            // The head's MegaMorph must then hold these two channel percentages.
            Assert.Equal(100f, morph.GetPercent(13));
            Assert.Equal(0f, morph.GetPercent(15));

            play.Do("click HomeUI/HomeEditNameButton");
            EnterName(play, "Lily");
            Assert.Equal("Lily", gameData.curCharacterName);
            // Confirming the name closes the edit popup, so no TextEditView remains.
            Assert.Empty(Object.FindObjectsOfType<TextEditView>());

            play.Do("click HomeUI/NextButton", "wait 5", "scene");
            // Next must write characterAvatarImage.png into the persistent folder of the session's
            // data folder and then go to the map.
            Assert.True(File.Exists(Path.Combine(play.DataFolder, "persistent", "characterAvatarImage.png")));
            Assert.True(play.Logged("scene: Map"));
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void HomeFirstNextAsksForANameAndAnEmptyNameKeepsTheOldOne()
        {
            Play play = Home();
            // Two clicks on Next open a single name popup, not two.
            play.Do("click HomeUI/NextButton", "click HomeUI/NextButton");
            Assert.Single(Object.FindObjectsOfType<TextEditView>());

            // An empty name is not taken: the default Ballerina stays, no NewName line is logged
            // and the scene stays Home.
            EnterName(play, "");
            Assert.Equal("Ballerina", play.Get<GameData>().curCharacterName);
            Assert.False(play.Logged("NewName"));
            play.Do("scene");
            Assert.True(play.Logged("scene: Home"));
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void RoleTapOnASecondDollMakesItTheRoleAndEndsItsDesign()
        {
            Play play = NewGame().Do("load Home", "wait 3", "load Role", "wait 3");
            bool finished = false;
            // The flag records whether GameDesignCharacterFinishedSignal fires once the choice is
            // made.
            play.Get<GameDesignCharacterFinishedSignal>().AddListener(() => finished = true);

            // Ada, the current role, stays; Bella becomes the role; a later tap (on Kelly) is ignored.
            play.Do("tap 632 360");
            Assert.Equal(GameCharacterTypes.Ada, play.Get<GameData>().curRole);
            // The tap at x 640 picks Bella. The tap at 648 comes after that choice and is ignored,
            // as curRole shows.
            play.Do("tap 640 360", "tap 648 360");
            Assert.Equal(GameCharacterTypes.Bella, play.Get<GameData>().curRole);
            play.Do("wait 5", "scene");
            Assert.True(finished);
            // The record model keeps Bella as the recorded character after the switch to the map.
            Assert.Equal(GameCharacterTypes.Bella, play.Get<GameRecordStateModel>().GetCharacterRecordData.GetRecordCharacterType());
            Assert.True(play.Logged("scene: Map"));
            Assert.Empty(Host.Exceptions);
        }
    }
}
