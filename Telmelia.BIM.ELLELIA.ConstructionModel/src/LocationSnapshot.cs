/*
 * Pairs an integer origin point with an absolute floating-point vector in one immutable value.
 */
using System.Drawing;
using System.Numerics;

namespace Telmelia.BIM.ELLELIA.ConstructionModel;

public readonly record struct LocationSnapshot(Point Origin, Vector2 Absolute);
