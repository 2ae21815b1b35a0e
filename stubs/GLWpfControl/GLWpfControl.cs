// Stand-in for OpenTK's GLWpfControl (not the real OpenTK GLWpfControl library): a plain WPF element that, once
// started, raises Render, with the time since the last frame, each time WPF renders it. No OpenGL context is created.
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Media;

namespace OpenTK.Wpf
{
    public class GLWpfControl : FrameworkElement
    {
        private readonly Stopwatch _stopwatch = new Stopwatch();
        private bool _started;

        /// <summary>Raised on every frame with the time passed since the previous one.</summary>
        public event Action<TimeSpan> Render;

        public void Start(GLWpfControlSettings settings)
        {
            if (settings == null)
                throw new ArgumentNullException(nameof(settings));
            _started = true;
            _stopwatch.Restart();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            if (!_started)
                return;

            TimeSpan elapsed = _stopwatch.Elapsed;
            _stopwatch.Restart();
            Render?.Invoke(elapsed);
        }
    }
}
