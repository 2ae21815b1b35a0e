/*
 * Turns opening symbols into DXF entities for a section drawing. Each symbol gives a straight line
 * from its line endpoints, followed by a quarter arc centred on that line's start point. The
 * quarter depends on whether the opening is inside, on the sash opening direction and on the
 * viewing perspective, and outside openings mirror the inside choices. Entities are produced
 * lazily as the caller enumerates them.
 */
using System;
using System.Collections.Generic;
using netDxf.Entities;
using netDxf;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Exchange.Utils;

namespace Telmelia.BIM.ELLELIA.Exchange.DxfExport
{
    public sealed class DxfOpeningSwingSymbolExporter
    {
        public IEnumerable<EntityObject> Export(IEnumerable<OpeningSymbol> openingSymbols, SectionPerspective perspective)
        {
            // Because the method is an iterator, this check runs only when the result is first
            // enumerated, not when Export is called.
            if (openingSymbols == null)
            {
                throw new ArgumentNullException(nameof(openingSymbols));
            }

            foreach (var openingSymbol in openingSymbols)
            {
                var start = new Vector2(openingSymbol.Line.StartPoint.X, openingSymbol.Line.StartPoint.Y);
                var end = new Vector2(openingSymbol.Line.EndPoint.X, openingSymbol.Line.EndPoint.Y);

                yield return new Line(start, end);

                // The radius is the horizontal distance between the arc's end and start points.
                // For example, X values 10 and 85 give 75 in either order.
                float radius = Math.Abs(openingSymbol.Arc.EndPoint.X - openingSymbol.Arc.StartPoint.X);

                // DXF arcs sweep counterclockwise in degrees from the positive X axis. So 0 to 90
                // is upper right, 90 to 180 upper left, 180 to 270 lower left, and 270 to 0 lower
                // right, wrapping through 360.
                if (openingSymbol.IsInsideOpening)
                {
                    // Changing perspective swaps in the diagonally opposite quarter, for example
                    // 180 to 270 becomes 0 to 90.
                    if (openingSymbol.OpeningDirection == SashOpeningDirection.Right)
                    {
                        if (perspective == SectionPerspective.Inside)
                        {
                            yield return new Arc(start, radius, 180, 270);
                        }
                        else
                        {
                            yield return new Arc(start, radius, 0, 90);
                        }
                    }
                    else if (openingSymbol.OpeningDirection == SashOpeningDirection.Left)
                    {
                        if (perspective == SectionPerspective.Inside)
                        {
                            yield return new Arc(start, radius, 270, 0);
                        }
                        else
                        {
                            yield return new Arc(start, radius, 90, 180);
                        }
                    }
              
                }
                else
                {
                    // Outside openings use the same four quarters with the perspective cases
                    // exchanged. A direction other than Right or Left yields the line with no arc,
                    // both here and for inside openings.
                    if (openingSymbol.OpeningDirection == SashOpeningDirection.Right)
                    {
                        if (perspective == SectionPerspective.Inside)
                        {
                            yield return new Arc(start, radius, 0, 90);
                        }
                        else
                        {
                            yield return new Arc(start, radius, 180, 270);
                        }
                    }
                    else if (openingSymbol.OpeningDirection == SashOpeningDirection.Left)
                    {
                        if (perspective == SectionPerspective.Inside)
                        {
                            yield return new Arc(start, radius, 90, 180);
                        }
                        else
                        {
                            yield return new Arc(start, radius, 270, 0);
                        }
                    }
                    
                }
                
            }
        }
    }
}
