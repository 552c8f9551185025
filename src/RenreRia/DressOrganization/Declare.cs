/*
 * Declares the shared enums and the serializable dress structs used across scenes, layers, store
 * products, red-carpet flow and interaction triggers. GameLayer values are layer indices, and
 * GameLayerMask turns them into bit masks by shifting.
 */
using System;
using UnityEngine;

using RenreRia.DressOrganization;

public enum GameSceneId
{
    Non = 0,
    Main,
    Map,
    Role,
    Spa,
    Makeup,
    Dress,
    Store,
    Photo,
    GroomDress,
    PlayerChoose,
    Wedding,
    Dance,
    Haute,
    Mall,
}

public enum GameSceneLockMaskType
{
    None = 0,
    ShowLockFirst,
    ShowMiniStoreFirst,
}


/// <summary>
/// These numbers are single layer indices, not masks. Bit masks for them are built in GameLayerMask
/// as 1 shifted left by the index.
/// </summary>
public enum GameLayer
{
    Default = 0,
    TransparentFX = 1,
    Ignore_Raycast = 2,
    Water = 4,
    UI = 8,
    Screen = 9,
    Dress_Effect = 10,
    Transition = 11,
    Environment = 12,
    SceneContent = 13,
    InteractArea = 14,
}

[Flags]
public enum GameLayerMask
{
    None = 0,
    /// <summary>
    /// Environment is index 12, so this mask is 1 &lt;&lt; 12 = 4096.
    /// </summary>
    Environment = 1 << (int)GameLayer.Environment,
    /// <summary>
    /// Covers both Environment and SceneContent in one mask: 4096 | 8192 = 12288.
    /// </summary>
    Scene = 1 << (int)GameLayer.Environment | 1 << (int)GameLayer.SceneContent,
}

public enum GameStoreProductId
{
    Unlock_All = 0,
    SceneLimitation_Spa,
    SceneLimitation_Photo,
    SceneLimitation_Dance,
    SceneLimitation_Home,
    Dresses,
    RemoveAds,
    Invitations,
    Jewelry_Hair,
    Veils_Gloves_Shoes,
    Hidden_Cinderella,
    Hidden_PrincessBell,
}

public enum GameRedCarpetFlowClipType
{
    None = 0,
    RedCarpet_CarEnter,
    RedCarpet_OpenDoor,
    RedCarpet_GotoffCar,
    RedCarpet_CloseDoor,
    RedCarpet_ShowPose,
    WallSignIn,
    WallSigning
}

public enum GameRedCarpetExclamationType
{
    None = 0,
    TakePhotos,
    FanSigns,
    WallSigns,
    GoToMiniScene,
}

public enum GamePlayerTypes
{
    None = 0,
    Face1,
    Face2,
    Face3,
    Face4
}

[Flags]
public enum GameSceneInteractTriggerType
{
    None = 0,
    /// <summary>
    /// Each trigger owns one bit, so a value can carry several at once. Test for a trigger with a
    /// bitwise and rather than equality.
    /// </summary>
    InArea = 1 << 0,
    ReachLocation = 1 << 1,
    /// <summary>
    /// All is 1 | 2 = 3. Any new trigger needs the next free bit and has to be added here too.
    /// </summary>
    All = InArea | ReachLocation,
}

namespace RenreRia.DressOrganization
{
    [Serializable]
    public struct DressProperty
    {
        public GameSceneId scene;
        public int index;
        public bool locked;
        public string tags;
    }

    [Serializable]
    public struct DressRandomProperty
    {
        public GameSceneId scene;
        public int number;
        public float lockPropotion;
    }
}

public enum GameTtaiContentType
{
    None,
    Scene
}
