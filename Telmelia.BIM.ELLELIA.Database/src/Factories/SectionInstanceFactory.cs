/*
 * Expands each section into an unmirrored instance, followed by a mirrored one unless the section
 * sets NotToMirror. Because this is an iterator, the null check only throws once enumeration
 * starts.
 */
using System;
using System.Collections.Generic;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.Database.Factories
{
    public static class SectionInstanceFactory
    {
        public static IEnumerable<SectionInstance> Create(IReadOnlyCollection<Section> sections)
        {
            if (sections == null) throw new ArgumentNullException(nameof(sections));

            foreach (var section in sections)
            {
                yield return new SectionInstance(section, false);
                if (!section.NotToMirror)
                    yield return new SectionInstance(section, true);
            }
        }
    }
}
