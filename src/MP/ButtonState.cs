/*
 * Four button phases, with fixed integer values zero through three.
 */
namespace MP {
    public enum ButtonState {
        Pushed = 0,
        Held = 1,
        Released = 2,
        Up = 3
    }
}
