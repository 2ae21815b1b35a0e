using Telmelia.BIM.Shared.LogiKal;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Telmelia.BIM.Gdx.Construction.Section {
    /// <summary>
    /// Keeps all recognized simplification levels of single construction (potentially each with different level of simplification).
    /// Post-condition: At least one level of simplification is implemented.
    /// </summary>
    public sealed class SectionContainer : IEnumerable<KeyValuePair<LogiKalSimplificationLevel, Section>> {
        /// <summary>
        /// Initializes an instance of <see cref="SectionContainer"/> with given profile identifier
        /// and collection of sections - instances of <see cref="Section"/> that represent various simplification
        /// levels. At least one item is expected.
        /// </summary>
        /// <param name="id">Profile identifier</param>
        /// <param name="sections">Collection of <see cref="Section"/>.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="id"/> or <paramref name="sections"/> are <c>null</c>.</exception>
        public SectionContainer(string id, IReadOnlyDictionary<LogiKalSimplificationLevel, Section> sections) {
            // Sections may be empty; this constructor does not enforce at least one level.
            Id = id ?? throw new ArgumentNullException(nameof(id));
            Sections = sections ?? throw new ArgumentNullException(nameof(sections));
        }

        /// <summary>
        /// Initializes an empty instance of <see cref="SectionContainer"/> with given profile identifier;
        /// the sections are added with <see cref="Add"/>.
        /// </summary>
        public SectionContainer(string id) : this(id, new Dictionary<LogiKalSimplificationLevel, Section>()) {
        }

        /// <summary>
        /// Adds the section of a simplification level. A container made from a read-only dictionary
        /// cannot be added to.
        /// </summary>
        public void Add(LogiKalSimplificationLevel level, Section section) =>
            ((IDictionary<LogiKalSimplificationLevel, Section>)Sections).Add(level, section);

        /// <summary>
        /// Gets profile identifier defined in LogiKal.
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// Dictionary that maps levels of simplification to individual section.
        /// </summary>
        public IReadOnlyDictionary<LogiKalSimplificationLevel, Section> Sections { get; }

        /// <summary>
        /// Gets the section of the given simplification level, if there is one.
        /// </summary>
        public bool TryGetValue(LogiKalSimplificationLevel level, out Section section) => Sections.TryGetValue(level, out section);

        /// <summary>
        /// Enumerates the sections with their simplification levels.
        /// </summary>
        public IEnumerator<KeyValuePair<LogiKalSimplificationLevel, Section>> GetEnumerator() => Sections.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
