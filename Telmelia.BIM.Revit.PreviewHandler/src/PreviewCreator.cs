/*
 * Turns a list of projects into one description control per named elevation, choosing the vertical
 * or horizontal layout from the orientation fixed at construction. The result is a lazy sequence:
 * controls are built only as the caller enumerates it, and each new enumeration builds fresh
 * controls.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Telmelia.BIM.Revit.PreviewHandler.Model;
using Telmelia.BIM.Revit.PreviewHandler.Views;

namespace Telmelia.BIM.Revit.PreviewHandler;

public sealed class PreviewCreator
{
    private readonly ElementDescriptionOrientation _elementDescriptionOrientation;

    public PreviewCreator(ElementDescriptionOrientation elementDescriptionOrientation)
    {
        _elementDescriptionOrientation = elementDescriptionOrientation;
    }

    public IEnumerable<Control> CreateControls(IReadOnlyList<ProjectModel> projectRegistry)
    {
        foreach (var projectInformation in projectRegistry)
        {
            // A project without a name is skipped along with all its elevations, even named ones.
            if (string.IsNullOrEmpty(projectInformation.ProjectName))
                continue;

            foreach (var elevationModel in projectInformation.ElevationModels)
            {
                if (string.IsNullOrEmpty(elevationModel.ElevationName))
                    continue;

                // An orientation outside the two known values throws only when enumeration reaches
                // the first named elevation, not when the creator is built.
                Control elementDescription = _elementDescriptionOrientation switch
                {
                    ElementDescriptionOrientation.Vertical => new ElementDescriptionVerticalControl
                        { ElementDescriptionModel = elevationModel },
                    ElementDescriptionOrientation.Horizontal => new ElementDescriptionHorizontalControl
                        { ElementDescriptionModel = elevationModel },
                    _ => throw new ArgumentOutOfRangeException()
                };

                yield return elementDescription;
            }
        }
    }
}
