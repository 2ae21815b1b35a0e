// Stand-in for the Autodesk Revit API (not the real library): the elements that hold a family's body (free-form
// solids, direct shapes) and the materials and colours of its faces. They keep the geometry they were given, which
// a host reads back with get_Geometry; nothing is rendered.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Color
    {
        public Color(byte red, byte green, byte blue)
        {
            Red = red;
            Green = green;
            Blue = blue;
        }

        public byte Red { get; }

        public byte Green { get; }

        public byte Blue { get; }

        /// <summary>False for the colour of an override that sets none.</summary>
        public bool IsValid { get; private set; } = true;

        internal static Color Invalid => new Color(0, 0, 0) { IsValid = false };
    }

    public class Material : Element
    {
        /// <summary>The characters Revit refuses in names.</summary>
        private const string ProhibitedCharacters = "\\:{}[]|;<>?`~";

        private Color _color = new Color(127, 127, 127);
        private int _transparency;

        private Material(Document document, string name) : base(document)
        {
            InitializeName(name);
        }

        /// <summary>Creates a material named <paramref name="name"/> (unique, without prohibited characters).</summary>
        public static ElementId Create(Document document, string name)
        {
            if (document is null)
                throw new ArgumentNullException(nameof(document));
            if (string.IsNullOrEmpty(name) || name.Any(ProhibitedCharacters.Contains))
                throw new Exceptions.ArgumentException($"'{name}' is no valid material name.");

            var material = new Material(document, name);
            document.ValidateName(material, name);
            document.AddElement(material);
            return material.Id;
        }

        public Color Color
        {
            get => _color;
            set
            {
                var previous = _color;
                Document.RecordChange(() => _color = previous);
                _color = value ?? throw new ArgumentNullException(nameof(value));
            }
        }

        /// <summary>0 (opaque) to 100 (fully transparent).</summary>
        public int Transparency
        {
            get => _transparency;
            set
            {
                if (value < 0 || value > 100)
                    throw new Exceptions.ArgumentException("The transparency lies between 0 and 100.");

                var previous = _transparency;
                Document.RecordChange(() => _transparency = previous);
                _transparency = value;
            }
        }
    }

    /// <summary>A solid of a family's body (family documents only).</summary>
    public class FreeFormElement : Element
    {
        private readonly Solid _solid;

        private FreeFormElement(Document document, Solid solid) : base(document)
        {
            _solid = solid;
            Category = document.OwnerFamily.FamilyCategory;
        }

        public static FreeFormElement Create(Document document, Solid solid)
        {
            if (document is null)
                throw new ArgumentNullException(nameof(document));
            if (!document.IsFamilyDocument)
                throw new Exceptions.InvalidOperationException("Free-form elements can only be created in family documents.");

            var element = new FreeFormElement(document, solid ?? throw new ArgumentNullException(nameof(solid)));
            document.AddElement(element);
            return element;
        }

        internal override IReadOnlyList<GeometryObject> GetGeometryObjects() => new GeometryObject[] { _solid };
    }

    /// <summary>Geometry taken over as it is (solids and meshes), in a project or a family.</summary>
    public class DirectShape : Element
    {
        private IReadOnlyList<GeometryObject> _shape = new GeometryObject[0];

        private DirectShape(Document document, ElementId categoryId) : base(document)
        {
            Category = Category.GetCategory(document, categoryId);
        }

        public static DirectShape CreateElement(Document document, ElementId categoryId)
        {
            if (document is null)
                throw new ArgumentNullException(nameof(document));

            var element = new DirectShape(document, categoryId ?? throw new ArgumentNullException(nameof(categoryId)));
            document.AddElement(element);
            return element;
        }

        public void SetShape(IList<GeometryObject> shape)
        {
            if (shape is null || shape.Any(each => !(each is Solid) && !(each is Mesh)))
                throw new Exceptions.ArgumentException("A direct shape holds solids and meshes.");

            var previous = _shape;
            Document.RecordChange(() => _shape = previous);
            _shape = shape.ToList();
        }

        internal override IReadOnlyList<GeometryObject> GetGeometryObjects() => _shape;
    }
}
