/*
 * Builds Windows Forms preview controls from a project list, one control per elevation when both
 * the project and the elevation have names. The orientation given to the constructor picks the
 * vertical or horizontal control type for every elevation, and each control gets that elevation as
 * its model.
 */
namespace Telmelia.BIM.Revit.PreviewHandler.PreviewInformation;

using System.Collections.Generic;
using System.Windows.Forms;

using global::Telmelia.BIM.Revit.PreviewHandler.Model;
using global::Telmelia.BIM.Revit.PreviewHandler.Views;

public sealed class PreviewCreator
    {
        private readonly ElementDescriptionOrientation _elementDescriptionOrientation;

        public PreviewCreator(
            ElementDescriptionOrientation elementDescriptionOrientation)
        {
            _elementDescriptionOrientation = elementDescriptionOrientation;
        }

        /// <summary>
        /// Runs lazily as an iterator, so an unsupported orientation throws
        /// ArgumentOutOfRangeException only when the first named elevation is enumerated, and a
        /// list with no named elevations never throws.
        /// </summary>
        public IEnumerable<Control> CreateControls(IReadOnlyList<ProjectModel> projectRegistry)
        {
            foreach (ProjectModel project in projectRegistry)
            {
                // A null or empty project name skips all of that project's elevations.
                if (string.IsNullOrEmpty(project.ProjectName))
                {
                    continue;
                }

                foreach (ElevationModel elevation in project.ElevationModels)
                {
                    // Unnamed elevations produce no control.
                    if (string.IsNullOrEmpty(elevation.ElevationName))
                    {
                        continue;
                    }
                    Control control;
                    switch (_elementDescriptionOrientation)
                    {
                        case ElementDescriptionOrientation.Vertical:
                            control = new ElementDescriptionVerticalControl()
                            {
                                ElementDescriptionModel = elevation,
                            };
                            break;
                        case ElementDescriptionOrientation.Horizontal:
                            control = new ElementDescriptionHorizontalControl()
                            {
                                ElementDescriptionModel = elevation,
                            };
                            break;
                        default:
                            throw new System.ArgumentOutOfRangeException();
                    }
                    yield return control;
                }
            }
        }
    }
