/*
 * StrangeIoC signals that GameContext binds and the scenes' views and commands dispatch and hear;
 * each carries what its Dispatch calls pass. The role-design signals carry GameRoleSignal's
 * arguments because the same commands are bound to them.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
    // Scenes and loading
    public class GameLoadLevelSignal : Signal<GameSceneId> { }
    public class GameDelayLoadLevelSignal : Signal<bool> { }
    public class GameLoadLevelFinishedSignal : Signal { }
    public class GameLoadMyStatusSignal : Signal<MyStatusType> { }
    public class GameShowRateUsSignal : Signal { }
    /// <summary>
    /// GameGiftGoldView dispatches it one second plus the 0.8 s flight after it registers, then
    /// closes the gift popup. GameTrainingTimerView hears it and ends a running clock with
    /// TimeOutSignal.
    /// </summary>
    public class GiftGoldMoveFinishSignal : Signal { }
    public class CloseBubbleTipSignal : Signal { }

    // Buttons
    public class GameCommonIdButtonSignal : Signal<GameButtonID> { }
    public class GameCommonNameButtonSignal : Signal<string> { }
    public class HandleCommonNameButtonSignal : Signal<string> { }
    public class ChangeSwitchButtonStatusSignal : Signal { }

    // Role design
    public class GameRoleSignal : Signal<GameCharacterTypes, GameCharacterController, bool> { }
    public class GameDesignDressSignal : Signal<GameCharacterTypes, GameCharacterController, bool> { }
    public class GameDesignFaceliftSignal : Signal<GameCharacterTypes, GameCharacterController, bool> { }
    public class GameMegaMorphSignal : Signal<GameCharacterTypes, GameCharacterController, bool> { }
    public class GameDesignSkinColorByColorSignal : Signal<GameCharacterTypes, GameCharacterController, bool> { }
    public class GameDesignSkinColorByTextureSignal : Signal<GameCharacterTypes, GameCharacterController, bool> { }
    /// <summary>
    /// Carries the picked role's element, whose characterType names the role.
    /// </summary>
    public class GameRoleUiSwitchButtonSignal : Signal<GameHomeCharacterView> { }
    public class GameDesignCharacterFinishedSignal : Signal { }

    // Character
    public class InitCharacterSignal : Signal<TallenorCharacterData> { }
    public class RequestPlayAnimSignal : Signal<string, int> { }
    public class ChangeColorSignal : Signal<Color> { }
    public class ChangeColorButtonSignal : Signal<ChangeColorType> { }

    // Category and item buttons
    public class CreateUICategorySignal : Signal<GameSceneId> { }
    public class InitUICategoryButtonSignal : Signal<TallenorUICategoryData> { }
    public class InitUICategoryItemButtonSignal : Signal<TallenorAssetData> { }
    public class UICategoryButtonSelectSignal : Signal<TallenorUICategoryData> { }
    public class UICategoryButtonSelectByNameSignal : Signal<string> { }

    // Makeup and spa
    public class ShowOrHideToolTipSignal : Signal<AssetCategoryType, bool> { }
    public class MoveModelByPosSignal : Signal<GameObject, Vector3> { }
    public class SpaNozzleStatusSignal : Signal<bool> { }

    // Store and rewards
    public class GameShowMiniStoreSignal : Signal<bool> { }
    public class GameShowNormalStoreSignal : Signal { }
    public class RequestPurchaseProductSignal : Signal<GameProductId> { }
    public class ResultPurchaseProductSignal : Signal<GameProductId, bool> { }
    public class RequestRefreshButtonRvSignal : Signal { }
    /// <summary>
    /// Its arguments are (count, value). GameSceneStarView spawns count coins from UIPrefabs/Gold
    /// and splits value by integer division, so (3, 10) gives coins of 4, 3 and 3, and a count of 0
    /// spawns none.
    /// </summary>
    public class GenerateStarSingal : Signal<int, int> { }
    public class DestoryStarSingal : Signal { }

    // Photo
    public class RequestPickImageByAlbumSignal : Signal { }
    /// <summary>
    /// The asset's targetAssetId is the file name without its extension, and its SMR and material
    /// path arrays are empty; only targetIconPaths[0] names the picture.
    /// </summary>
    public class ResultPickImageByAlbumSignal : Signal<TallenorAssetData> { }
    public class PhotoAlbumSaveImageSignal : Signal<string> { }
    public class ShowUISplashScreenSignal : Signal<Color, float> { }
    public class HideUISplashScreenSignal : Signal<float> { }

    // Clinic and hair salon
    public class ClinicPlayAniSignal : Signal<GameClinicItemId> { }
    public class ClinicItemUpDownStateSignal : Signal<MoveType> { }
    public class PlayStandLoopSignal : Signal { }
    public class StopPlayStandLoopSignal : Signal { }
    public class SprayHandTipSignal : Signal<bool> { }
    public class BornValueAddSignal : Signal { }
    public class CloseBornGameSignal : Signal { }
    public class SetWaterActiveSignal : Signal<int> { }

    // Show and training
    public class ProcessDanceStepSignal : Signal<DanceStep> { }
    public class TShowCameraEffectSignal : Signal { }
    public class GenerateTraningStarSignal : Signal<int> { }
    /// <summary>
    /// On each dispatch GameTrainingTimerView resets its clock to totalTime and clears any pause,
    /// so a second start mid-run gives the full time again.
    /// </summary>
    public class StartTimingSignal : Signal { }
    /// <summary>
    /// A pause sent before the clock starts is cleared by the next StartTimingSignal.
    /// </summary>
    public class PauseTimeSignal : Signal<bool> { }
    /// <summary>
    /// Sent at most once per start, by whichever comes first: the clock reaching zero in Update, or
    /// GiftGoldMoveFinishSignal arriving while the clock runs.
    /// </summary>
    public class TimeOutSignal : Signal { }
}
