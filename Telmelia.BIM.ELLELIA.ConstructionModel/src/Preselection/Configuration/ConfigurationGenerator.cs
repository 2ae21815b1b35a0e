/*
 * Base for generators that derive a new preselection configuration from an existing one, which is
 * kept read-only and must not be null. Subclasses implement Generate, and the two protected
 * helpers map the original workload grid cell by cell into a new grid. Empty cells stay empty.
 * Each other cell keeps its guid, position, alignment and both sides, gets null as its third
 * workload value, and has its profile information rewritten.
 */
using System;
using System.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Configuration
{
    public abstract class ConfigurationGenerator
    {
        protected readonly PreselectionConfiguration OriginalConfiguration;

        protected ConfigurationGenerator(PreselectionConfiguration originalConfiguration)
        {
            this.OriginalConfiguration = originalConfiguration ?? throw new ArgumentNullException(nameof(originalConfiguration));
        }

        public abstract PreselectionConfiguration Generate();

        /// <summary>
        /// Discards profile combinations entirely. Every non-empty cell gets a null combination and
        /// the default requirement built with false, whether or not it is a start item.
        /// </summary>
        protected Container2d<PreselectionWorkload> RemoveProfileRequirementCompletly()
        {
            return OriginalConfiguration.Workload.SelectContainer<PreselectionWorkload>(
                (_, _, item) =>
                {
                    if (item == null)
                        return null;

                    return new PreselectionWorkload(
                        item.Guid,
                        item.ArrayPosition,
                        null,
                        item.Alignment,
                        item.Side1,
                        item.Side2,
                        new PreselectionWorkProfiles(
                            null,
                            ProfilesRequirement.GenerateDefaultRequirement(false)
                        )
                    );
                }
            );
        }

        /// <summary>
        /// Keeps each cell's combination and chooses its requirement in priority order. A missing
        /// combination falls back to the default requirement, a start item keeps its own
        /// requirement, and any other cell gets the fixed requirement below.
        /// </summary>
        protected Container2d<PreselectionWorkload> RemoveProfileRequirement()
        {
            return OriginalConfiguration.Workload.SelectContainer<PreselectionWorkload>(
                (_, _, item) =>
                {
                    if (item == null)
                        return null;

                    ProfilesRequirement requirement;
                    // The null check runs first, so a start item without a combination also gets
                    // the default requirement rather than its own.
                    if (item.Profiles.Combination == null)
                    {
                        requirement = ProfilesRequirement.GenerateDefaultRequirement(false);
                    }
                    else if (OriginalConfiguration.StartItems.Contains(item.Guid))
                    {
                        requirement = item.Profiles.Requirement;
                    }
                    else
                    {
                        requirement = new ProfilesRequirement(false, false, false, true, true, true);
                    }

                    return new PreselectionWorkload(
                        item.Guid,
                        item.ArrayPosition,
                        null,
                        item.Alignment,
                        item.Side1,
                        item.Side2,
                        new PreselectionWorkProfiles(
                            item.Profiles.Combination,
                            requirement)
                    );
                }
            );
        }
    }
}
