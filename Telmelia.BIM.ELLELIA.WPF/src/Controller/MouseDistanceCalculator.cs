/*
 * Snaps a mouse movement to whole multiples of a step size on each axis and moves the ref position
 * to the snapped spot, so currentPosition drops the rest of the raw movement.
 */
using System.Drawing;
using System.Numerics;
using Telmelia.BIM.Shared.Math;
using WinSystem = System;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller
{
    public static class MouseDistanceCalculator
    {
        public static Point CalculateTravelDistance(Vector2 lastPosition, ref Vector2 currentPosition, int stepSize)
        {
            float x = currentPosition.X - lastPosition.X;
            float moveX = 0;
            // An axis moves only beyond 0.51 steps: with step 10, a delta of 7 snaps to 10, while
            // a delta of 5 stays at 0.
            if (WinSystem.Math.Abs(WinSystem.Math.Round(x / stepSize, 2)) > 0.51f)
            {
                moveX = (float)WinSystem.Math.Round(x / stepSize);
            }

            float y = currentPosition.Y - lastPosition.Y;
            float moveY = 0;
            if (WinSystem.Math.Abs(WinSystem.Math.Round(y / stepSize, 2)) > 0.51f)
            {
                moveY = (float)WinSystem.Math.Round(y / stepSize);
            }

            Vector2 foundMovement = new Vector2(stepSize * moveX, stepSize * moveY);
            
            // Without movement, currentPosition is left unchanged and Point.Empty is returned.
            if (foundMovement.AlmostEqual(Vector2.Zero, 1e-05f))
            {
                return Point.Empty;
            }
            
            currentPosition = new Vector2(lastPosition.X + foundMovement.X, lastPosition.Y + foundMovement.Y);
            return new Point((int)foundMovement.X, (int)foundMovement.Y);
        }
    }
}
