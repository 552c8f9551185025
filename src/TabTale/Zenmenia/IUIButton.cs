/*
 * A UI button that takes part in touch locking (ForbidButtonUITouchSignal by ButtonLayerType) and
 * in the touch-down/up animation.
 */
namespace TabTale.Zenmenia
{
    public interface IUIButton
    {
        ButtonLayerType type { get; set; }

        bool useAnimation { get; set; }

        bool allowTouch { get; set; }
    }
}
