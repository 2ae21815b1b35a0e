using System;

namespace Telmelia.BIM.Gdx.Graph.Events
{
    /// <summary>
    /// One event as a graph observer receives it. <see cref="Arguments"/> holds what happened:
    /// a <see cref="EventArgs.NodeEventArguments"/> or <see cref="EventArgs.PayloadEventArguments"/>
    /// (possibly with marker interfaces such as <see cref="IChildrenChangeMarker"/>).
    /// </summary>
    public sealed class GraphEventArgs
    {
        public GraphEventArgs(object arguments)
        {
            Arguments = arguments ?? throw new ArgumentNullException(nameof(arguments));
        }

        public object Arguments { get; }

        public override string ToString() => Arguments.ToString();
    }
}
