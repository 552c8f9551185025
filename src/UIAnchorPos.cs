/*
 * The screen anchor a TallenorUIAnchor holds.
 */
public enum UIAnchorPos
{
    TopLeft,
    Top,
    TopRight,
    Left,
    Middle,
    Right,
    BottomLeft,
    Bottom,
    BottomRight
}
