// Stand-in for the Autodesk Revit API (not the real library): element ids and the small sets the command
// interfaces hand over.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class ElementId : IEquatable<ElementId>, IComparable<ElementId>
    {
        public static ElementId InvalidElementId { get; } = new ElementId(-1L);

        public ElementId(int id) : this((long)id)
        {
        }

        public ElementId(long id)
        {
            Value = id;
        }

        public ElementId(BuiltInCategory builtInCategory) : this((long)builtInCategory)
        {
        }

        public ElementId(BuiltInParameter builtInParameter) : this((long)builtInParameter)
        {
        }

        public long Value { get; }

        public bool Equals(ElementId other) => other is object && other.Value == Value;

        public override bool Equals(object obj) => Equals(obj as ElementId);

        public override int GetHashCode() => Value.GetHashCode();

        public int CompareTo(ElementId other) => other is null ? 1 : Value.CompareTo(other.Value);

        public static bool operator ==(ElementId left, ElementId right) => left is null ? right is null : left.Equals(right);

        public static bool operator !=(ElementId left, ElementId right) => !(left == right);

        public override string ToString() => Value.ToString();
    }

    /// <summary>Elements handed to an external command (Revit's selection when the command started).</summary>
    public class ElementSet : IEnumerable<Element>
    {
        private readonly List<Element> _elements = new List<Element>();

        /// <summary>
        /// Revit's ElementSet has a public constructor and a public Insert. In this stub both are
        /// internal, so only the stub itself fills a set.
        /// </summary>
        internal ElementSet()
        {
        }

        internal bool Insert(Element element)
        {
            if (_elements.Contains(element))
                return false;

            _elements.Add(element);
            return true;
        }

        public IEnumerator<Element> GetEnumerator() => _elements.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Categories of the selected elements handed to an availability check.</summary>
    public class CategorySet : IEnumerable<Category>
    {
        private readonly List<Category> _categories = new List<Category>();

        /// <summary>
        /// As with ElementSet, CategorySet's constructor and Insert are public in Revit but
        /// internal in this stub.
        /// </summary>
        internal CategorySet()
        {
        }

        internal bool Insert(Category category)
        {
            if (_categories.Contains(category))
                return false;

            _categories.Add(category);
            return true;
        }

        public IEnumerator<Category> GetEnumerator() => _categories.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
