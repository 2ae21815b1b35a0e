using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Telmelia.BIM.Shared.DataModel;
using Telmelia.BIM.Shared.Math;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.Core.Math;
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Database.Model.Miter;
using Telmelia.BIM.ELLELIA.ElevationModel.ProfileConnections;
using Telmelia.BIM.ELLELIA.ElevationModel.ProfileMachinings;
using Telmelia.BIM.ELLELIA.ElevationModel.SectionGeometries;

namespace Telmelia.BIM.ELLELIA.ElevationModel.ProfileConnectionFactories
{
    /// <summary>
    /// Creates a <see cref="ProfileConnection"/> before the creation of <see cref="ProfileMachining"/>s
    /// </summary>
    /// <typeparam name="T">The class where the <see cref="ProfileConnection"/> are defined on</typeparam>
    public abstract class ProfileConnectionFactory<T>
        where T : class
    {
        /// <summary>
        /// The minimimal cut lenght
        /// </summary>
        protected const Single MinimalCutSizeEpsilon = 1f;

        /// <summary>
        /// Creates the profile connection at the start of a <see cref="ISystemLine"/>
        /// </summary>
        /// <param name="fieldAbsolutes">The field basics.</param>
        /// <param name="connectionItem">The connection item.</param>
        /// <returns>The profile connection at the start of a <see cref="ISystemLine"/></returns>
        /// <exception cref="ArgumentNullException"><paramref name="fieldAbsolutes"/> is <see langword="null" /> (Nothing in VB.NET).</exception>
        /// <exception cref="ArgumentNullException"><paramref name="connectionItem"/> is <see langword="null" /> (Nothing in VB.NET).</exception>
        public abstract ProfileConnection? CreateStartConnection(FieldAbsolutes fieldAbsolutes, T connectionItem);

        /// <summary>
        /// Creates the profile connection at the end of a <see cref="ISystemLine"/>
        /// </summary>
        /// <param name="fieldAbsolutes">The field basics.</param>
        /// <param name="connectionItem">The connection item.</param>
        /// <returns>The profile connection at the end of a <see cref="ISystemLine"/></returns>
        /// <exception cref="ArgumentNullException"><paramref name="fieldAbsolutes"/> is <see langword="null" /> (Nothing in VB.NET).</exception>
        /// <exception cref="ArgumentNullException"><paramref name="connectionItem"/> is <see langword="null" /> (Nothing in VB.NET).</exception>
        public abstract ProfileConnection? CreateEndConnection(FieldAbsolutes fieldAbsolutes, T connectionItem);

        /// <summary>
        /// Gets the construction
        /// </summary>
        public abstract Construction Construction { get; }

        /// <summary>
        /// Gets the construction site perspective that can be used to target the concrete <see cref="ProfileConnection"/>
        /// </summary>
        public abstract SectionPerspective? SectionPerspectiveTarget { get; }

        /// <summary>
        /// Gets the type of the profile usage that can be used to target the concrete <see cref="ProfileConnection"/>
        /// </summary>
        public abstract ProfileUsageType ProfileUsageTypeTarget { get; }

        /// <summary>
        /// Gets the profile connection related to <paramref name="currentEdgeSectionRelation"/>
        /// </summary>
        /// <param name="currentEdgeSectionRelation">The element edge section relation.</param>
        /// <param name="neighbourEdgeSectionRelations">The <see cref="EdgeSectionRelation"/>s of the other elements.</param>
        /// <param name="currentProfileConnectionSide">The profile connection of the current element.</param>
        /// <param name="neighbourProfileConnectionSide">The profile connection of the neighbour element.</param>
        /// <exception cref="ArgumentNullException"><paramref name="currentEdgeSectionRelation" /> is <see langword="null" /> (Nothing in VB.NET).</exception>
        /// <exception cref="ArgumentNullException"><paramref name="neighbourEdgeSectionRelations" /> is <see langword="null" /> (Nothing in VB.NET).</exception>
        protected void GetRelatedProfileConnectionSides(EdgeSectionRelation currentEdgeSectionRelation, IReadOnlyList<EdgeSectionRelation> neighbourEdgeSectionRelations, out ProfileConnectionSide currentProfileConnectionSide, out ProfileConnectionSide neighbourProfileConnectionSide)
        {
            if (currentEdgeSectionRelation is null)
            {
                throw new ArgumentNullException(nameof(currentEdgeSectionRelation));
            }

            if (neighbourEdgeSectionRelations is null)
            {
                throw new ArgumentNullException(nameof(neighbourEdgeSectionRelations));
            }

            currentProfileConnectionSide = GetRelatedProfileConnectionSide(currentEdgeSectionRelation);
            // Of all neighbours, the one whose combined range for the target usage type is widest
            // is taken; an empty neighbour list makes MaxBy return its default value.
            neighbourProfileConnectionSide = neighbourEdgeSectionRelations
                .Select(GetRelatedProfileConnectionSide)
                .MaxBy(item => item.GetCombinedRange(ProfileUsageTypeTarget).Width());
        }

        private ProfileConnectionSide GetRelatedProfileConnectionSide(EdgeSectionRelation edgeSectionRelation)
        {
            if (edgeSectionRelation is null)
            {
                throw new ArgumentNullException(nameof(edgeSectionRelation));
            }

            var relatedSectionSideInterior = edgeSectionRelation.RelatedSectionSide[SectionPerspective.Interior];
            var relatedSectionSideExterior = edgeSectionRelation.RelatedSectionSide[SectionPerspective.Exterior];

            var sectionGeometryAxisGenerator = new SectionGeometryAxisGenerator(edgeSectionRelation.RelatedSectionSide);

            var profileConnection = CreateSideWidths(sectionGeometryAxisGenerator, SectionPerspectiveTarget, relatedSectionSideInterior, relatedSectionSideExterior);
            return new ProfileConnectionSide(
                edgeSectionRelation.RelatedInstanceSide,
                edgeSectionRelation.UnrelatedInstanceSide,
                profileConnection);
        }

        /// <summary>
        /// Widths are always built for all four usage types, so any ProfileUsageTypeTarget can be
        /// looked up later without a missing key.
        /// </summary>
        private static Dictionary<ProfileUsageType, ProfileConnectioSideWidths> CreateSideWidths(SectionGeometryAxisGenerator sectionGeometryAxisGenerator, SectionPerspective? sectionPerspectiveTarget, SectionSideWidths relatedSectionSideInterior, SectionSideWidths relatedSectionSideExterior)
        {
            var profileEntries = GetProfile(sectionGeometryAxisGenerator, ProfileUsageType.FrameProfile, sectionPerspectiveTarget, relatedSectionSideInterior, relatedSectionSideExterior);
            var profileSashEntries = GetProfile(sectionGeometryAxisGenerator, ProfileUsageType.SashProfile, sectionPerspectiveTarget, relatedSectionSideInterior, relatedSectionSideExterior);
            var profileBeadingEntries = GetProfile(sectionGeometryAxisGenerator, ProfileUsageType.GlazingBeadProfileInside, sectionPerspectiveTarget, relatedSectionSideInterior, relatedSectionSideExterior);
            var profileSashBeadingEntries = GetProfile(sectionGeometryAxisGenerator, ProfileUsageType.GlazingBeadProfile, sectionPerspectiveTarget, relatedSectionSideInterior, relatedSectionSideExterior);

            return new Dictionary<ProfileUsageType, ProfileConnectioSideWidths>
            {
                [ProfileUsageType.FrameProfile] = profileEntries,
                [ProfileUsageType.SashProfile] = profileSashEntries,
                [ProfileUsageType.GlazingBeadProfileInside] = profileBeadingEntries,
                [ProfileUsageType.GlazingBeadProfile] = profileSashBeadingEntries,
            };
        }

        /// <summary>
        /// Ranges are shifted so the chosen perspective's vertical axis becomes zero; e.g. interior
        /// axis 10, target axis 4 and base width 60 give the interior range 6..66.
        /// </summary>
        private static ProfileConnectioSideWidths GetProfile(SectionGeometryAxisGenerator sectionGeometryAxisGenerator, ProfileUsageType profileUsageType, SectionPerspective? sectionPerspectiveTarget, SectionSideWidths relatedSectionSideInterior, SectionSideWidths relatedSectionSideExterior)
        {
            var axisVertical = sectionGeometryAxisGenerator.AxisVertical(profileUsageType, sectionPerspectiveTarget);
            var axisVerticalInterior = sectionGeometryAxisGenerator.AxisVertical(profileUsageType, SectionPerspective.Interior);
            var axisVerticalExterior = sectionGeometryAxisGenerator.AxisVertical(profileUsageType, SectionPerspective.Exterior);

            switch (profileUsageType)
            {
                case ProfileUsageType.FrameProfile:
                    {
                        var profileRanges = GetProfileRanges(
                            new Range<Single>(axisVerticalInterior - axisVertical, axisVerticalInterior + relatedSectionSideInterior.BaseWidth - axisVertical),
                            new Range<Single>(axisVerticalExterior - axisVertical, axisVerticalExterior + relatedSectionSideExterior.BaseWidth - axisVertical));
                        return new ProfileConnectioSideWidths(axisVertical, profileRanges);
                    }
                case ProfileUsageType.SashProfile:
                    {
                        var profileSashRanges = GetProfileRanges(
                            new Range<Single>(axisVerticalInterior - axisVertical, axisVerticalInterior + relatedSectionSideInterior.InsertionWidth - axisVertical),
                            new Range<Single>(axisVerticalExterior - axisVertical, axisVerticalExterior + relatedSectionSideExterior.InsertionWidth - axisVertical));
                        return new ProfileConnectioSideWidths(axisVertical, profileSashRanges);
                    }
                case ProfileUsageType.GlazingBeadProfileInside:
                    {
                        var profileBeadingRanges = GetProfileRanges(
                            new Range<Single>(axisVerticalInterior - axisVertical, axisVerticalInterior + relatedSectionSideInterior.SashWidth - axisVertical),
                            new Range<Single>(axisVerticalExterior - axisVertical, axisVerticalExterior + relatedSectionSideExterior.SashWidth - axisVertical));
                        return new ProfileConnectioSideWidths(axisVertical, profileBeadingRanges);
                    }
                case ProfileUsageType.GlazingBeadProfile:
                    {
                        // Unlike the other cases, each side is measured from its own axis, so both
                        // glazing bead ranges start at zero and only their widths differ.
                        var profileSashBeadingRanges = GetProfileRanges(
                            new Range<Single>(axisVerticalInterior - axisVerticalInterior, axisVerticalInterior + relatedSectionSideInterior.GlazingBeadWidth - axisVerticalInterior),
                            new Range<Single>(axisVerticalExterior - axisVerticalExterior, axisVerticalExterior + relatedSectionSideExterior.GlazingBeadWidth - axisVerticalExterior));
                        return new ProfileConnectioSideWidths(axisVertical, profileSashBeadingRanges);
                    }
                default:
                    // Only the four usage types built in CreateSideWidths are supported here.
                    throw new ArgumentOutOfRangeException(nameof(profileUsageType), profileUsageType, null);
            }
        }

        private static Dictionary<SectionPerspective, Range<Single>> GetProfileRanges(Range<Single> interior, Range<Single> exterior)
        {
            return new Dictionary<SectionPerspective, Range<Single>>
            {
                [SectionPerspective.Interior] = interior,
                [SectionPerspective.Exterior] = exterior,
            };
        }

        /// <summary>
        /// Creates the cut machinings by using the specification of the graph.
        /// </summary>
        /// <param name="location">The location of the dot.</param>
        /// <param name="profileDirection">The direction of the profiles.</param>
        /// <param name="sideDirection">The direction of the sides.</param>
        /// <param name="currentProfileConnectionSide">The current profile connection side.</param>
        /// <param name="neighbourProfileConnectionSide">The neighbour profile connection side.</param>
        /// <param name="profileMachinings">The profile machinings.</param>
        /// <param name="sectionPerspectiveFilter">The section perspective filter that is explicitly usefull when having planar mounted <see cref="ProfileMachinings"/> on a model having a volume calculation.</param>
        /// <returns>The new location.</returns>
        /// <remarks>The returned location will differ from the original location if the length difference exceeds the minimal cut size</remarks>
        protected Vector2 CreateCutMachinings(Vector2 location, Vector2 profileDirection, Vector2 sideDirection, ProfileConnectionSide currentProfileConnectionSide, ProfileConnectionSide neighbourProfileConnectionSide, ICollection<IProfileMachining> profileMachinings, Nullable<SectionPerspective> sectionPerspectiveFilter = null)
        {
            var currentAxisInterior = currentProfileConnectionSide[ProfileUsageTypeTarget].Ranges[SectionPerspective.Interior];
            var currentAxisExterior = currentProfileConnectionSide[ProfileUsageTypeTarget].Ranges[SectionPerspective.Exterior];

            var neighbourAxisInterior = neighbourProfileConnectionSide[ProfileUsageTypeTarget].Ranges[SectionPerspective.Interior];
            var neighbourAxisExterior = neighbourProfileConnectionSide[ProfileUsageTypeTarget].Ranges[SectionPerspective.Exterior];

            // Without an explicit filter the side with the lower minimum is chosen; an exterior
            // minimum equal to the interior one picks Exterior.
            var sectionPerspective = sectionPerspectiveFilter ?? (currentAxisExterior.Minimum > currentAxisInterior.Minimum ? SectionPerspective.Interior : SectionPerspective.Exterior);

            var currentMaximum = currentProfileConnectionSide[ProfileUsageTypeTarget].Ranges[sectionPerspective].Maximum - currentProfileConnectionSide.GetCombinedRange(ProfileUsageTypeTarget).Minimum;
            // Both maxima are measured from the current side's combined minimum, so their
            // difference does not depend on where that origin lies.
            var neighbourMaximum = neighbourProfileConnectionSide[ProfileUsageTypeTarget].Ranges[sectionPerspective].Maximum - currentProfileConnectionSide.GetCombinedRange(ProfileUsageTypeTarget).Minimum;
            var lengthDifference = currentMaximum - neighbourMaximum;

            // The miter point moves along the profile by the length difference; e.g. 70 against 50
            // moves it 20 units along profileDirection.
            var mitterCutLocation = location + lengthDifference * profileDirection;

            // The miter plane's normal bisects the profile and side directions; the two must not
            // cancel out, or normalising yields NaN.
            var okAxisDirection = Vector2.Normalize(profileDirection + sideDirection);
            var okAxisOriginLocation = Vector2.Dot(okAxisDirection, mitterCutLocation);

            // Plane distance is the signed length of the miter point projected onto the normal.
            var okAxisOrigin = Math.Sign(okAxisOriginLocation) * (okAxisOriginLocation * okAxisDirection).Length();

            var okPlane = new Plane(new Vector3(okAxisDirection, 0), okAxisOrigin);
            profileMachinings.Add(new MiterMachining(okPlane));

            var chopSize = currentProfileConnectionSide.GetCombinedRange(ProfileUsageTypeTarget).Width() - neighbourProfileConnectionSide.GetCombinedRange(ProfileUsageTypeTarget).Width();
            // Chops and notches below MinimalCutSizeEpsilon are not emitted, so near-equal widths
            // create no machining.
            if (chopSize.CompareWith(0, MinimalCutSizeEpsilon) > 0)
            {
                profileMachinings.Add(new ChopMachining(chopSize));
            }

            var notchSizeInterior = currentAxisInterior.Width() - neighbourAxisInterior.Width();
            var notchSizeExterior = currentAxisExterior.Width() - neighbourAxisExterior.Width();

            // A negative length difference makes the current profile shorter, so its magnitude is
            // added to both notch sizes.
            if (lengthDifference.CompareWith(0, 1e-7f) < 0)
            {
                notchSizeInterior -= lengthDifference;
                notchSizeExterior -= lengthDifference;
            }

            // Only one notch is ever added: interior is tried first and exterior only when
            // interior does not qualify. A notch equal to the chop is skipped.
            if (notchSizeInterior.CompareWith(0, MinimalCutSizeEpsilon) > 0 && !notchSizeInterior.AlmostEqual(chopSize, 1e-7f))
            {
                // With a negative shared axis on the neighbour, the notch is taken from the
                // neighbour's interior minimum instead of the width difference.
                if (neighbourProfileConnectionSide[ProfileUsageTypeTarget].SharedAxis.CompareWith(0, 1e-7f) < 0)
                {
                    notchSizeInterior = neighbourAxisInterior.Minimum + lengthDifference;
                }

                if (notchSizeInterior.CompareWith(0, MinimalCutSizeEpsilon) > 0)
                {
                    profileMachinings.Add(new NotchMachining(notchSizeInterior, SectionPerspective.Interior));
                }
            }
            else if (notchSizeExterior.CompareWith(0, MinimalCutSizeEpsilon) > 0 && !notchSizeExterior.AlmostEqual(chopSize, 1e-7f))
            {
                if (neighbourProfileConnectionSide[ProfileUsageTypeTarget].SharedAxis.CompareWith(0, 1e-7f) < 0)
                {
                    notchSizeExterior = neighbourAxisExterior.Minimum + lengthDifference;
                }

                if (notchSizeExterior.CompareWith(0, MinimalCutSizeEpsilon) > 0)
                {
                    profileMachinings.Add(new NotchMachining(notchSizeExterior, SectionPerspective.Exterior));
                }
            }

            // The location only moves when the length difference exceeds the minimal cut size;
            // shorter or equal differences keep the original point.
            return lengthDifference.CompareWith(0, MinimalCutSizeEpsilon) <= 0 ? location : mitterCutLocation;
        }

        /// <summary>
        /// Creates the notch machinings
        /// </summary>
        /// <param name="location">The location of the dot.</param>
        /// <param name="profileDirection">The direction of the profiles.</param>
        /// <param name="neighbourProfileConnectionSide">The neighbour profile connection side.</param>
        /// <param name="axisWidthExtensions">The axis width extensions.</param>
        /// <param name="profileMachinings">The profile machinings.</param>
        /// <returns>The new location based on <paramref name="profileDirection"/>.</returns>
        protected Vector2 CreateNotchMachinings(Vector2 location, Vector2 profileDirection, ProfileConnectionSide neighbourProfileConnectionSide, IReadOnlyDictionary<SectionPerspective, Single> axisWidthExtensions, ICollection<IProfileMachining> profileMachinings)
        {
            var exteriorMaxAxis = neighbourProfileConnectionSide[ProfileUsageTypeTarget].Ranges[SectionPerspective.Exterior].Maximum;
            var interiorMaxAxis = neighbourProfileConnectionSide[ProfileUsageTypeTarget].Ranges[SectionPerspective.Interior].Maximum;

            return CreateNotchMachinings(location, profileDirection, exteriorMaxAxis, interiorMaxAxis, axisWidthExtensions, profileMachinings);
        }

        /// <summary>
        /// Creates the notch machinings
        /// </summary>
        /// <param name="location">The location of the dot.</param>
        /// <param name="profileDirection">The direction of the profiles.</param>
        /// <param name="exteriorMaxAxis">The exterior max axis.</param>
        /// <param name="interiorMaxAxis">The interior max axis.</param>
        /// <param name="axisWidthExtensions">The axis width extensions.</param>
        /// <param name="profileMachinings">The profile machinings.</param>
        /// <returns>The new location based on <paramref name="profileDirection"/>.</returns>
        protected Vector2 CreateNotchMachinings(Vector2 location, Vector2 profileDirection, Single exteriorMaxAxis, Single interiorMaxAxis, IReadOnlyDictionary<SectionPerspective, Single> axisWidthExtensions, ICollection<IProfileMachining> profileMachinings)
        {
            // A missing extension for a perspective counts as zero.
            var exteriorAxisWidthExtenstion = axisWidthExtensions.TryGetValue(SectionPerspective.Exterior, out var extensionValue) ? extensionValue : 0f;
            exteriorMaxAxis += exteriorAxisWidthExtenstion;

            var interiorAxisWidthExtenstion = axisWidthExtensions.TryGetValue(SectionPerspective.Interior, out var interiorExtensionValue) ? interiorExtensionValue : 0f;
            interiorMaxAxis += interiorAxisWidthExtenstion;

            Single inverseTranslation;
            // The side reaching less far sets the shift back along the profile; e.g. exterior 40
            // and interior 25 shift by 25 and notch the exterior by 15.
            if (exteriorMaxAxis > interiorMaxAxis)
            {
                inverseTranslation = interiorMaxAxis;

                var translationDifference = exteriorMaxAxis - interiorMaxAxis;
                // Differences under 1 unit add no notch; the shift back is still applied.
                if (translationDifference >= 1f)
                {
                    profileMachinings.Add(new NotchMachining(translationDifference, SectionPerspective.Exterior));
                }
            }
            else
            {
                inverseTranslation = exteriorMaxAxis;

                var translationDifference = interiorMaxAxis - exteriorMaxAxis;
                if (translationDifference >= 1f)
                {
                    profileMachinings.Add(new NotchMachining(translationDifference, SectionPerspective.Interior));
                }
            }

            return location + profileDirection * (inverseTranslation * -1);
        }

        /// <summary>
        /// Gets the insertion type of a specific <paramref name="databaseSashType"/>
        /// </summary>
        /// <param name="databaseSashType">Type of the database sash.</param>
        /// <returns>The insertion type of a specific <paramref name="databaseSashType"/></returns>
        /// <exception cref="System.ArgumentException">Sashtype can't be {databaseSashType}</exception>
        protected static InsertionType GetInsertionType(DatabaseSashType databaseSashType)
        {
            // Door is checked before lift-and-slide and window, so a type matching several gets
            // the first match.
            if (databaseSashType.IsDoor())
            {
                return InsertionType.Door;
            }

            if (databaseSashType.IsLiftAndSlide())
            {
                return InsertionType.LiftSlide;
            }

            if (databaseSashType.IsWindow())
            {
                return InsertionType.Window;
            }

            throw new ArgumentException($"Sashtype can't be {databaseSashType}", nameof(databaseSashType));
        }
    }
}
