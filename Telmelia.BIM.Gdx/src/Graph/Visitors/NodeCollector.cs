using System;
using System.Collections.Generic;
using Telmelia.BIM.Gdx.Graph.Core;

namespace Telmelia.BIM.Gdx.Graph.Visitors
{
    /// <summary>
    /// Visits a node and its descendants recursively (parents before their children) and collects
    /// those the predicate accepts.
    /// </summary>
    public sealed class NodeCollector
    {
        private readonly Func<Node, bool> _predicate;
        private readonly bool _pruneRejected;

        /// <param name="predicate">Decides which visited nodes are collected.</param>
        /// <param name="pruneRejected">When true, the descendants of a rejected node are not
        /// visited either; when false, a rejected node is only left out of the result.</param>
        public NodeCollector(Func<Node, bool> predicate, bool pruneRejected)
        {
            _predicate = predicate ?? throw new ArgumentNullException(nameof(predicate));
            _pruneRejected = pruneRejected;
        }

        public IEnumerable<Node> Collect(Node start)
        {
            if (start == null)
                throw new ArgumentNullException(nameof(start));

            var result = new List<Node>();
            Visit(start, result);
            return result;
        }

        private void Visit(Node node, List<Node> result)
        {
            if (_predicate(node))
                result.Add(node);
            else if (_pruneRejected)
                return;

            foreach (var child in node.Controller.Children)
                Visit(child, result);
        }
    }
}
