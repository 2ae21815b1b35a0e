// Replacement for netDxf's DrawingEntities (not the real netDxf library): the entities of a document's model space.
using System;
using System.Collections;
using System.Collections.Generic;
using netDxf.Entities;

namespace netDxf
{
    public sealed class DrawingEntities : IEnumerable<EntityObject>
    {
        private readonly List<EntityObject> _entities = new List<EntityObject>();

        internal DrawingEntities()
        {
        }

        public void Add(EntityObject entity)
        {
            if (entity == null)
                throw new ArgumentNullException(nameof(entity));
            _entities.Add(entity);
        }

        public IEnumerator<EntityObject> GetEnumerator() => _entities.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
