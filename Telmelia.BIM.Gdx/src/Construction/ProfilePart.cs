using Telmelia.BIM.Gdx.Construction.Geometry;
using Telmelia.BIM.Gdx.Construction.Machinings;
using Telmelia.BIM.Gdx.Construction.Materials;
using Telmelia.BIM.Gdx.Construction.Section;
using Telmelia.BIM.Gdx.Core;
using Telmelia.BIM.Gdx.Graph.Core;
using Telmelia.BIM.Gdx.Spatial;
using Telmelia.BIM.Shared.LogiKal;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telmelia.BIM.Gdx.Construction {
    /// <summary>
    /// A profile item of a construction.
    /// </summary>
    public sealed class ProfilePart : NodePayload {
        /// <summary>
        /// Cached copy of the axis mapped into its own local system; marked stale on any axis
        /// change and rebuilt on the next read.
        /// </summary>
        private readonly Dirty<Path> _normedAxis;
        private readonly Action<Path> _axisChange;
        private readonly Notifier<Path> _axis;
        private Matrix3D _axisMatrix = Matrix3D.IdentityMatrix;

        public ProfilePart(LogiKalArticleKey articleKey, Path axis, ProfileCoatings coatings, SectionContainer sectionRepository) {
            // The factory reads Axis and _axisMatrix at rebuild time, so both must be assigned
            // before the cache is first read.
            _normedAxis = new Dirty<Path>(null, () => {
                Path normedAxis = new Path(Axis);
                normedAxis.Transform(_axisMatrix.InvertedAffine());
                return normedAxis;
            }, true);
            // Replacing the axis object only marks the normed axis stale; it does not rebuild it.
            _axis = new Notifier<Path>(null, path => {
                _normedAxis.Set();
            });
            // Kept in a field so the same delegate instance can be unsubscribed when the axis is
            // replaced.
            _axisChange = slot => _normedAxis.Set();
            ArticleKey = articleKey ?? throw new ArgumentNullException(nameof(articleKey));
            // The setter dereferences the value, so the null check must run before assignment
            // reaches it.
            Axis = axis ?? throw new ArgumentNullException(nameof(axis));
            Coatings = coatings ?? throw new ArgumentNullException(nameof(coatings));
            SectionRepository = sectionRepository ?? throw new ArgumentNullException(nameof(sectionRepository));
        }

        public string Description { get; set; }

        /// <summary>
        /// Specifies distance of the chop cut (see <see cref="ArticleType"/> from start of the <see cref="Axis"/>. 
        /// </summary>
        /// <remarks>
        /// It is <c>null</c> by default and for <see cref="ArticleType"/> not equal to <see cref="LogiKalArticleType.ChopCut"/>
        /// property is ignored.
        /// </remarks>
        public double? StartChopCutDistanceFromStart { get; set; }

        /// <summary>
        /// Specifies distance of the chop cut (see <see cref="ArticleType"/> from start of the <see cref="Axis"/>. 
        /// </summary>
        /// <remarks>
        /// It is <c>null</c> by default and for <see cref="ArticleType"/> not equal to <see cref="LogiKalArticleType.ChopCut"/>
        /// property is ignored.
        /// </remarks>
        public double? EndChopCutDistanceFromStart { get; set; }

        public override string ToString() {
            return ArticleKey.CombinedKey;
        }

        /// <summary>
        /// Gets a copy of the axis transformed into its own local coordinate system.
        /// </summary>
        public Path NormedAxis => new Path(_normedAxis.Checked); 

        /// <summary>
        /// Gets or sets projection of part.
        /// </summary>
        public Path Axis {
            get => _axis.Data;
            set {
                // Detach from the old axis first, otherwise its later edits would keep
                // invalidating this part's cache.
                if(_axis.Data != null) {
                    _axis.Data.Changed -= _axisChange;
                }
                // The matrix is taken once per assignment; edits to the path's System after this
                // do not refresh it, only Changed invalidates the normed axis.
                _axisMatrix = value.System.MappingFrom();
                _axis.Data = value;
                _axis.Data.Changed += _axisChange;
            }
        }

        /// <summary>
        /// The part's world matrix includes its axis mapping, so children are placed in the
        /// axis-local system.
        /// </summary>
        public override Matrix3D WorldMatrix => base.WorldMatrix.Multiply(_axisMatrix);

        public LogiKalArticleKey ArticleKey { get; }

        public LogiKalProfileUseType ProfileUseType { get; set; }
        
        public ProfileCoatings Coatings { get; }
        
        public SectionContainer SectionRepository { get; }

        public LogiKalArticleType ArticleType { get; set; }

        public IEnumerable<Machining> GetMachinings() =>
            GetMachiningGroups().SelectMany(machiningGroup => machiningGroup.Machinings);

        /// <summary>
        /// A part not attached to a node has no cuts or machinings; both queries return empty
        /// rather than throwing.
        /// </summary>
        public IEnumerable<Cut> GetCuts() => Owner == null ? Enumerable.Empty<Cut>() : (
            from node in Owner.Controller.Children
            select node.Payload
            ).OfType<Cut>();

        public IEnumerable<MachiningGroup> GetMachiningGroups() => Owner == null ? Enumerable.Empty<MachiningGroup>() : (
            from node in Owner.Controller.Children
            select node.Payload
            ).OfType<MachiningGroup>();
    }
}
