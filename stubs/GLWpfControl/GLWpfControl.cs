// Stand-in for OpenTK's GLWpfControl (not the real OpenTK GLWpfControl library): a plain WPF element that keeps the
// settings it was started with and raises Render, with the time since the last frame, each time WPF renders it.
// No OpenGL context is created.
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Media;

namespace OpenTK.Wpf
{
    public class GLWpfControl : FrameworkElement
    {
        private readonly Stopwatch _stopwatch = new Stopwatch();

        /// <summary>Raised on every frame with the time passed since the previous one.</summary>
        public event Action<TimeSpan> Render;

        /// <summary>The settings given to <see cref="Start"/>; null before it is called.</summary>
        public GLWpfControlSettings Settings { get; private set; }

        public void Start(GLWpfControlSettings settings)
        {
            Settings = settings ?? throw new ArgumentNullException(nameof(settings));
            _stopwatch.Restart();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            if (Settings == null)
                return;

            TimeSpan elapsed = _stopwatch.Elapsed;
            _stopwatch.Restart();
            Render?.Invoke(elapsed);
        }
    }
}
