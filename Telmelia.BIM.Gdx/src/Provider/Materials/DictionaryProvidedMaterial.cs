/*
 * Maps part tags to surface colors and falls back to one default surface when a tag is null or
 * unknown. The constructor fills the map from a sequence of part surfaces. It routes the single
 * entry with a null tag to DefaultPartSurface and rejects any repeated tag. GetPartSurface only
 * reads the state that the constructor built. Equality compares the default surface and every
 * tag-to-surface pair.
 */
using Telmelia.BIM.Gdx.Construction;
using Telmelia.BIM.Gdx.Provider.Strategies.Surface;
using System;
using System.Collections.Generic;

namespace Telmelia.BIM.Gdx.Provider.Materials
{
    public sealed class DictionaryProvidedMaterial : IProvidedSurface
    {
        /// <summary>
        /// Keeps its type's default value when no entry with a null tag is supplied, so
        /// GetPartSurface then returns that value for every unmatched tag.
        /// </summary>
        public SurfaceColor DefaultPartSurface { get; }

        /// <summary>
        /// No comparer is given, so tags match through their own Equals and GetHashCode.
        /// </summary>
        private readonly Dictionary<object, SurfaceColor> _partSurfaces = new Dictionary<object, SurfaceColor>();

        public DictionaryProvidedMaterial(IEnumerable<PayloadPartSurface> partMaterials)
        {
            if (partMaterials == null)
            {
                throw new ArgumentNullException(nameof(partMaterials));
            }

            // A Dictionary cannot hold a null key, so the null-tag entry is tracked by this flag
            // instead, and a second one throws.
            var hadDefault = false;
            foreach (var partMaterial in partMaterials)
            {
                if (partMaterial.PartTag == null)
                {
                    if (hadDefault)
                    {
                        throw new ArgumentException("Duplicate PartTag 'null'.",
                            nameof(partMaterials));
                    }

                    this.DefaultPartSurface = partMaterial.Surface;
                    hadDefault = true;
                }
                else
                {
                    // Dictionary.Add throws ArgumentException on a repeated key, which is rethrown
                    // naming the tag. For example, two entries tagged 3 give "Duplicate PartTag
                    // '3'."
                    try
                    {
                        this._partSurfaces.Add(partMaterial.PartTag, partMaterial.Surface);
                    }
                    catch (ArgumentException)
                    {
                        throw new ArgumentException(String.Format("Duplicate {0} '{1}'.", "PartTag", partMaterial.PartTag),
                            nameof(partMaterials));
                    }
                }
            }
        }

        public SurfaceColor GetPartSurface(object partTag)
        {
            // The null check comes first because TryGetValue throws on a null key.
            if (partTag == null || !this._partSurfaces.TryGetValue(partTag, out var partMaterial))
            {
                return this.DefaultPartSurface;
            }

            return partMaterial;
        }

        /// <summary>
        /// Equal counts plus every key of this map found in the other with an equal value imply the
        /// same key set, whatever the insertion order.
        /// </summary>
        private bool Equals(DictionaryProvidedMaterial other)
        {
            if (!Equals(this.DefaultPartSurface, other.DefaultPartSurface))
            {
                return false;
            }

            if (this._partSurfaces.Count != other._partSurfaces.Count)
            {
                return false;
            }

            foreach (var pair in this._partSurfaces)
            {
                if (!other._partSurfaces.TryGetValue(pair.Key, out var otherValue))
                {
                    return false;
                }

                if (!Equals(pair.Value, otherValue))
                {
                    return false;
                }
            }

            return true;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires the exact same runtime type, not just a compatible one.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            return this.Equals((DictionaryProvidedMaterial)obj);
        }
    }
}
