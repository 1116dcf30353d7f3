// Stand-in for the TV platform's display rotation notice (Tizen.TV.Application.Window.DisplayRotateManager,
// RotationDirectionTypes): a rotating screen tells each live manager its angle as it turns. Angles are in
// degrees within [0, 360), counterclockwise raising them. There is no rotating panel here: RotateScreen turns
// the screen 90 degrees (for a test or a run), raising DisplayRotated every 15 degrees while rotating and once
// more, with Invalid direction, when it stops; the new angle is then what ScreenController.GetCurrentAngle reads.
using System;
using System.Collections.Generic;

namespace Tizen.TV.Application.Window
{
    public enum RotationDirectionTypes
    {
        Invalid,
        Clockwise,
        Counterclockwise,
    }

    public delegate void DisplayRotatedHandler(bool isRotating, RotationDirectionTypes rotationDirection, float angle);

    public class DisplayRotateManager : IDisposable
    {
        private static readonly List<DisplayRotateManager> managers = new List<DisplayRotateManager>();

        public event DisplayRotatedHandler DisplayRotated;

        public DisplayRotateManager()
        {
            lock (managers)
            {
                managers.Add(this);
            }
        }

        public void Dispose()
        {
            lock (managers)
            {
                managers.Remove(this);
            }
        }

        /// <summary>Turns the screen 90 degrees in the given direction and tells every live manager.</summary>
        public static void RotateScreen(RotationDirectionTypes direction)
        {
            int from;
            using (var sc = ScreenController.Instance())
            {
                from = sc.GetCurrentAngle();
            }
            int step = direction == RotationDirectionTypes.Clockwise ? -15 : 15;
            int to = ((from + 6 * step) % 360 + 360) % 360;
            for (int i = 1; i <= 6; i++)
            {
                Raise(true, direction, ((from + i * step) % 360 + 360) % 360);
            }
            Environment.SetEnvironmentVariable("TV_SCREEN_ANGLE", to.ToString());
            Raise(false, RotationDirectionTypes.Invalid, to);
        }

        private static void Raise(bool isRotating, RotationDirectionTypes direction, float angle)
        {
            DisplayRotateManager[] live;
            lock (managers)
            {
                live = managers.ToArray();
            }
            foreach (var manager in live)
            {
                manager.DisplayRotated?.Invoke(isRotating, direction, angle);
            }
        }
    }
}
