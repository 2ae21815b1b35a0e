/*
 * Reports whether the left or right Ctrl, Shift or Alt key is held, querying the current keyboard
 * state at each read.
 */
using System.Windows.Input;

namespace Telmelia.BIM.Shared.Windows.MVVM
{
    public static class KeyHelper
    {
        public static bool ControlDown => Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);

        public static bool ShiftDown => Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);

        public static bool AltDown => Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt);
    }
}
