/*
 * Exposes keyboard camera input as X and Z values, together with the active QWERTY or AZERTY
 * layout.
 */
namespace iron.input
{
    public enum KeyboardLayout
    {
        QWERTY,
        AZERTY
    };

    public interface IKeyboardCameraInput
    {
        KeyboardLayout Layout { get; }

        float XValue { get; }

        float ZValue { get; }
    }
}
