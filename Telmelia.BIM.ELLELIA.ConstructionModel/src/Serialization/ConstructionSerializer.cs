/*
 * Turns a construction into an ElevationModel and passes it to the injected serializer, returning
 * the serializer's string. Most sections are copied field by field from the elevation grid
 * payload. The grid section replaces object references with small integer ids. GetGrid first
 * numbers every edge and every surface of the root grid, counting each kind separately in
 * enumeration order. It then writes edges that name their side surfaces by those numbers, and
 * surfaces that name their edges the same way. GenerateColor reduces each color to an id and a
 * type number, and keeps null as null.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;
using Telmelia.BIM.ELLELIA.ConstructionModel.ExternalData;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.ConstructionModel.Serialization.Models;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared.Serialization;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Serialization
{
    public sealed class ConstructionSerializer
    {
        private readonly Construction _construction;
        private readonly ISerializer _serializer;

        /// <summary>
        /// Both arguments are required, and only references to them are kept.
        /// </summary>
        public ConstructionSerializer(Construction construction, ISerializer serializer)
        {
            _construction = construction ?? throw new ArgumentNullException(nameof(construction));
            _serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
        }

        /// <summary>
        /// Reads the construction's current state on every call, so nothing is cached between
        /// results.
        /// </summary>
        public string Serialize()
        {
            ElevationGridPayload payload = _construction.ElevationGridPayload;
            ElevationModel model = new ElevationModel
            {
                ElevationInformation = GetElevationInformation(payload.ElevationInformation),
                SillInformation = GetSillInformation(payload.SillInformation),
                WallInformation = GetWallInformation(payload.WallInformation),
                Suite = GetSuite(payload),
                Filling = GetFilling(payload),
                ColorSettings = GetColorSettings(_construction.ColorSelection),
                Grid = GetGrid()
            };

            return _serializer.Serialize(model);
        }

        private GridModel GetGrid()
        {
            // Each entry is keyed by UniqueIdentifier and pairs the element with its index. A
            // repeated identifier makes Add throw.
            Dictionary<Guid, (Edge, int)> edges = new();
            Dictionary<Guid, (Surface, int)> surfaces = new();
            // Elements that are neither edges nor surfaces get no number and are left out of the
            // output.
            foreach (IReadableGridElement gridElement in _construction.RootGrid.Elements)
            {
                if (gridElement is Edge edge)
                {
                    // Count is read before Add, so the first three edges get 0, 1 and 2. Surfaces
                    // are numbered the same way on their own.
                    edges.Add(gridElement.UniqueIdentifier, (edge, edges.Count));
                    continue;
                }

                if (gridElement is Surface surface)
                {
                    surfaces.Add(gridElement.UniqueIdentifier, (surface, surfaces.Count));
                }
            }

            List<EdgeModel> edgeModels = new();
            // Each edge model's Id comes from the stored index, not from its position in
            // edgeModels.
            foreach (var edge in edges)
            {
                Edge edgePayload = edge.Value.Item1;
                // A missing side is written as -1. A side surface that is not among the root grid
                // elements makes the dictionary lookup throw KeyNotFoundException.
                EdgeModel edgeModel = new EdgeModel
                {
                    Id = edge.Value.Item2,
                    StartNode = edgePayload.StartNode,
                    EndNode = edgePayload.EndNode,
                    InsertionSide1 = edgePayload.SurfaceSide1 is null ? -1 : surfaces[edgePayload.SurfaceSide1.UniqueIdentifier].Item2,
                    InsertionSide2 = edgePayload.SurfaceSide2 is null ? -1 : surfaces[edgePayload.SurfaceSide2.UniqueIdentifier].Item2,
                    SectionInstance = new SectionModel
                    {
                        Id = edgePayload.GetSection().Section.Id,
                        InstanceMirrored = edgePayload.GetSection().IsInstanceMirrored
                    }
                };

                edgeModels.Add(edgeModel);
            }

            List<InsertionModel> insertionModels = new();
            foreach (var surface in surfaces)
            {
                Surface surfacePayload = surface.Value.Item1;
                // Each bordering edge is written by its index, and an edge not numbered in the
                // first pass throws here too.
                List<int> edgeIds = surfacePayload.Edges.Select(conEdge => edges[conEdge.UniqueIdentifier].Item2).ToList();

                ColorOverrides colorOverrides = surfacePayload.GetColorOverrides();

                InsertionModel insertionModel = new InsertionModel
                {
                    Id = surface.Value.Item2,
                    Edges = edgeIds,
                    SashType = (int)surfacePayload.GetSashType(),
                    FillingId = surfacePayload.GetFilling().Id,
                    UseOverrideColorInside = colorOverrides.Inside.UseOverride,
                    OverrideColorInside = GenerateColor(colorOverrides.Inside.OverrideColor),
                    UseOverrideColorOutside =  colorOverrides.Outside.UseOverride,
                    OverrideColorOutside = GenerateColor(colorOverrides.Outside.OverrideColor),
                };

                insertionModels.Add(insertionModel);
            }


            // Writes one distance per field along each axis, in the order the size collection
            // yields them.
            List<int> horizontalSize = _construction.Size[FieldDirection.AxisX].Select(field => field.Distance).ToList();
            List<int> verticalSize = _construction.Size[FieldDirection.AxisY].Select(field => field.Distance).ToList();

            return new GridModel
            {
                DistanceX = horizontalSize,
                DistanceY = verticalSize,
                Edges = edgeModels,
                Insertions = insertionModels
            };
        }

        private static ElevationInformationModel GetElevationInformation(ElevationInformation elevationInformation)
        {
            return new ElevationInformationModel
            {
                Name = elevationInformation.Name,
                Comment = elevationInformation.Comment,
                Description = elevationInformation.Description
            };
        }

        private static SillInformationModel GetSillInformation(SillInformation sillInformation)
        {
            return new SillInformationModel
            {
                OffsetDepth = sillInformation.OffsetDepth,
                OffsetHeight = sillInformation.OffsetHeight,
                LedgeAvailable = sillInformation.LedgeAvailable,
                LedgeThickness = sillInformation.LedgeThickness,
                LedgeTilt = sillInformation.LedgeTilt,
                LedgeDepth = sillInformation.LedgeDepth,
                LedgeMounting = sillInformation.LedgeMounting,
                LedgeDrip = sillInformation.LedgeDrip,
                ProfileAvailable = sillInformation.ProfileAvailable,
                ProfileDepth = sillInformation.ProfileDepth,
                ProfileHeight = sillInformation.ProfileHeight
            };
        }

        private static WallInformationModel GetWallInformation(WallInformation wallInformation)
        {
            return new WallInformationModel
            {
                OverallStrength = wallInformation.OverallStrength,
                WallSplit = wallInformation.WallSplit,
                UseExteriorReference = wallInformation.UseExteriorReference,
                UseFloorReference = wallInformation.UseFloorReference,
                UseCeilingReference = wallInformation.UseCeilingReference,
                RebateDistance = wallInformation.RebateDistance,
                InteriorStrength = wallInformation.InteriorStrength,
                InteriorTop = wallInformation.InteriorTop,
                InteriorBottom = wallInformation.InteriorBottom,
                InteriorLeft = wallInformation.InteriorLeft,
                InteriorRight = wallInformation.InteriorRight,
                ExteriorStrength = wallInformation.ExteriorStrength,
                ExteriorTop = wallInformation.ExteriorTop,
                ExteriorBottom = wallInformation.ExteriorBottom,
                ExteriorLeft = wallInformation.ExteriorLeft,
                ExteriorRight = wallInformation.ExteriorRight
            };
        }

        /// <summary>
        /// GroupId becomes -1 when the container has no group or the group holds no item. The guids
        /// come from the suite's definition and the database identifier from its data accessor
        /// container.
        /// </summary>
        private static SystemModel GetSuite(ElevationGridPayload elevationGridPayload)
        {
            return new SystemModel
            {
                SuiteId = elevationGridPayload.SystemContainer.Suite.Item.Id,
                GroupId = elevationGridPayload.SystemContainer.Group?.Item?.Id ?? -1,
                PermanentGuid = elevationGridPayload.SystemContainer.Suite.Item.SuiteDefinition.PermanentGuid,
                RandomGuid = elevationGridPayload.SystemContainer.Suite.Item.SuiteDefinition.RandomGuid,
                DatabaseUniqueIdentifier = elevationGridPayload.SystemContainer.Suite.DataAccessorContainer.UniqueIdentifier
            };
        }

        /// <summary>
        /// Asks the filling assignment separately for the glazing id and the panel id.
        /// </summary>
        private static FillingModel GetFilling(ElevationGridPayload elevationGridPayload)
        {
            return new FillingModel
            {
                GlassId = elevationGridPayload.FillingAssignment.TryGetFillingId(FillingType.Glazing),
                PanelId = elevationGridPayload.FillingAssignment.TryGetFillingId(FillingType.Panel)
            };
        }

        /// <summary>
        /// Stores the lock as its enum's int value, and looks up each of the four slots by its
        /// selection type before passing it through GenerateColor.
        /// </summary>
        private static ColorGroupModel GetColorSettings(ColorSelectionContainer colorSelectionContainer)
        {
            return new ColorGroupModel
            {
                ColorSelectionLock = (int)colorSelectionContainer.ColorSelectionLock,
                BaseColorInside = GenerateColor(colorSelectionContainer.GetColor(ColorSelectionType.BaseColorInside, true)),
                BaseColorOutside = GenerateColor(colorSelectionContainer.GetColor(ColorSelectionType.BaseColorOutside, true)),
                InsertionColorInside = GenerateColor(colorSelectionContainer.GetColor(ColorSelectionType.InsertionColorInside, true)),
                InsertionColorOutside = GenerateColor(colorSelectionContainer.GetColor(ColorSelectionType.InsertionColorOutside, true))
            };
        }

        /// <summary>
        /// Returns null for a null color, and otherwise keeps the id and the color type's numeric
        /// enum value.
        /// </summary>
        private static ColorModel? GenerateColor(ModelColor? modelColor)
        {
            return modelColor is null ? null : new ColorModel { Id = modelColor.Id, ColorType = (int)modelColor.ModelColorType };
        }
    }
}
