/// <summary>
/// Declares small enums for image format, social network and message type.
/// </summary>
public enum IMGFormat
{
    Tga,
    Jpg,
}

public enum SocialNetwork
{
    NoNetwork,
    Facebook,
    GameCenter,
    PlayServices
}

public enum MsgTransgromType
{
    Empty = 0,
    OneBtn,
}
