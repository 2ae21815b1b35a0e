using System.Drawing;
using System.Numerics;

namespace Telmelia.BIM.ELLELIA.Exchange.ConstructionXml.Templates;

/// <summary>
///     NodeTemplate
/// </summary>
public sealed class NodeTemplate
{
    /// <summary>
    ///     Initializes a new instance of the NodeTemplate class.
    /// </summary>
    /// <param name="location"></param>
    /// <param name="absolute"></param>
    public NodeTemplate(Point location, Vector2 absolute)
    {
        // Keeps both an integer Point and a float Vector2 for the same node. They are stored
        // independently, and nothing keeps them consistent.
        Location = location;
        Absolute = absolute;
    }

    /// <summary>
    ///     Absolute
    /// </summary>
    public Vector2 Absolute { get; }

    /// <summary>
    ///     Location
    /// </summary>
    public Point Location { get; }
}
