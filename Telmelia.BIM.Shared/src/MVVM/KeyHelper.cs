/*
 * Static properties that report whether a Control, Shift or Alt key is held, reading the keyboard
 * state on each access; the left and right keys count the same.
 */
using System.Windows.Input;

namespace Telmelia.BIM.Shared.MVVM
{
    public static class KeyHelper
    {
        public static bool ControlDown => Keyboard.IsKeyDown(Key.LeftCtrl) ||
                                          Keyboard.IsKeyDown(Key.RightCtrl);

        public static bool ShiftDown => Keyboard.IsKeyDown(Key.LeftShift) ||
                                        Keyboard.IsKeyDown(Key.RightShift);

        public static bool AltDown => Keyboard.IsKeyDown(Key.LeftAlt) ||
                                      Keyboard.IsKeyDown(Key.RightAlt);
    }
}
