/*
 * Collects the element and tag names of the legacy XML exchange format as string constants,
 * grouped by ELEMENT_ and TAG_ prefixes, plus one color value. Being const, each string is copied
 * into every use at compile time, so changing a value changes every place in the assembly that
 * refers to it. Several values differ from their constant names, so matching against a file has to
 * go by the value.
 */
namespace Telmelia.BIM.Gdx.Exchange.LegacyXml
{
    internal static class Pm3DXmlKeys
    {
        public const string ELEMENT_ELEVATION = "ELEVATION";
        /// <summary>
        /// The value has no underscore between 3 and D, unlike the constant name.
        /// </summary>
        public const string ELEMENT_ELEVATION3_D = "ELEVATION3D";
        public const string ELEMENT_BLOCKS = "BLOCKS";
        public const string ELEMENT_BLOCK = "BLOCK";
        public const string ELEMENT_SIMPLIFIED = "SIMPLIFIED";
        public const string ELEMENT_BLOCKREF = "BLOCKREF";
        public const string ELEMENT_AXIS = "AXIS";
        public const string ELEMENT_POLYGONS = "POLYGONS";
        public const string ELEMENT_POLYGON = "POLYGON";
        public const string ELEMENT_POLY = "POLY";
        public const string ELEMENT_INNERPOLY = "INNERPOLY";
        public const string ELEMENT_LINE = "LINE";
        public const string ELEMENT_ARC = "ARC";
        public const string ELEMENT_PROFMEM = "PROFMEM";
        public const string ELEMENT_PROFILE = "PROFILE";
        public const string ELEMENT_VERTEX = "VERTEX";
        public const string ELEMENT_GLASS = "GLASS";
        public const string ELEMENT_PANE = "PANE";
        /// <summary>
        /// These three pane values are bare words without a PANE prefix, so they read only INSIDE,
        /// MIDDLE and OUTSIDE.
        /// </summary>
        public const string ELEMENT_PANE_INSIDE = "INSIDE";
        public const string ELEMENT_PANE_MIDDLE = "MIDDLE";
        public const string ELEMENT_PANE_OUTSIDE = "OUTSIDE";
        public const string ELEMENT_COLOR = "COLOR";
        public const string ELEMENT_STARTPOINT = "STARTPOINT";
        public const string ELEMENT_ENDPOINT = "ENDPOINT";
        public const string ELEMENT_MIDPOINT = "MIDPOINT";
        public const string ELEMENT_VECTOP = "VECTOP";
        public const string ELEMENT_VECOUT = "VECOUT";
        public const string ELEMENT_NORMAL = "NORMAL";
        public const string ELEMENT_INSERTIONSYMBOL = "INSERTIONSYMBOL";
        public const string ELEMENT_VERTICES = "VERTICES";
        public const string ELEMENT_SYMBOLLINE = "SYMBOLLINE";
        public const string ELEMENT_CUT = "CUT";
        public const string ELEMENT_STARTCUTS = "STARTCUTS";
        public const string ELEMENT_ENDCUTS = "ENDCUTS";
        public const string ELEMENT_MACHININGS = "MACHININGS";
        public const string ELEMENT_MACHININGGROUP = "MACHININGGROUP";
        public const string ELEMENT_MACHINING = "MACHINING";
        public const string ELEMENT_POINT = "POINT";
        public const string ELEMENT_STRUCTURE = "STRUCTURE";
        /// <summary>
        /// Singular chop cut elements, unlike the plural STARTCUTS and ENDCUTS above; names
        /// differing by one letter select different elements.
        /// </summary>
        public const string ELEMENT_STARTCHOPCUT = "STARTCHOPCUT";
        public const string ELEMENT_ENDCHOPCUT = "ENDCHOPCUT";
        public const string ELEMENT_POSITION = "POSITION";
        public const string ELEMENT_HARDWAREGROUP = "HARDWAREGROUP";
        public const string ELEMENT_HARDWARE = "HARDWARE";
        public const string ELEMENT_PARTS = "PARTS";
        public const string ELEMENT_PART = "PART";
        public const string ELEMENT_GEOMETRYREFERENCE = "GEOMETRYREFERENCE";
        public const string ELEMENT_GEOMETRY = "GEOMETRY";
        public const string ELEMENT_MATRIX = "MATRIX";
        public const string TAG_GUID = "GUID";
        public const string TAG_REFGUID = "REFGUID";

        public const string TAG_SUPPLIER = "SUPPLIER";
        public const string TAG_ARTICLETYPE = "ARTICLETYPE";
        public const string TAG_PROFILEUSETYPE = "PROFILEUSETYPE";
        public const string TAG_NUMBER = "NUMBER";
        public const string TAG_NAME = "NAME";
        /// <summary>
        /// The value is spelled TYPNAME, without the E in the constant's name.
        /// </summary>
        public const string TAG_TYPENAME = "TYPNAME";

        public const string TAG_WIDTH = "WIDTH";
        public const string TAG_HEIGHT = "HEIGHT";
        public const string TAG_DIAMETER = "DIAMETER";

        public const string TAG_ANGLE = "ANGLE";
        /// <summary>
        /// The front pattern uses the plain PATTERN tag; only the back pattern carries a prefix.
        /// </summary>
        public const string TAG_FRONT_PATTERN = "PATTERN";
        public const string TAG_BACK_PATTERN = "BACKPATTERN";

        public const string TAG_DESCRIPTION = "DESCRIPTION";
        /// <summary>
        /// Values here are shorter than the constant names, namely INSX, INSY, SX, SY and SZ, so
        /// search by the value when matching files.
        /// </summary>
        public const string TAG_BLOCKINS_X = "INSX";
        public const string TAG_BLOCKINS_Y = "INSY";
        public const string TAG_POLY_SX = "SX";
        public const string TAG_POLY_SY = "SY";
        public const string TAG_POLY_SZ = "SZ";
        /// <summary>
        /// RGB tags; the ARGB tags further down form a parallel set with the same inside, outside
        /// and description split.
        /// </summary>
        public const string TAG_RGB_DESCRIPTION_INSIDE = "DESCRIPTION_INSIDE";
        public const string TAG_RGB_DESCRIPTION_OUTSIDE = "DESCRIPTION_OUTSIDE";
        public const string TAG_RGB_INSIDE = "RGB_INSIDE";
        public const string TAG_RGB_OUTSIDE = "RGB_OUTSIDE";
        public const string TAG_ISTRANSPARENT = "ISTRANSPARENT";
        /// <summary>
        /// One tag for each of LEFT1, LEFT2, RIGHT1 and RIGHT2; the values drop the underscore the
        /// names have before ANGLE.
        /// </summary>
        public const string TAG_LEFT1_ANGLE = "LEFT1ANGLE";
        public const string TAG_LEFT2_ANGLE = "LEFT2ANGLE";
        public const string TAG_RIGHT1_ANGLE = "RIGHT1ANGLE";
        public const string TAG_RIGHT2_ANGLE = "RIGHT2ANGLE";

        public const string TAG_STAGE = "STAGE";
        public const string TAG_MATERIAL = "MATERIAL";
        public const string TAG_FROMMACRO = "FROMMACRO";
        public const string TAG_FROMSUBMACRO = "FROMSUBMACRO";
        public const string TAG_MIRROREDX = "MIRROREDX";
        public const string TAG_TYPE = "TYPE";
        public const string TAG_PRIOGROUP = "PRIOGROUP";
        public const string TAG_PRIORITY = "PRIORITY";
        public const string TAG_ID = "ID";
        public const string TAG_EXTERNALID = "EXTERNALID";
        public const string TAG_CORNERRADIUS = "CORNERRADIUS";
        public const string TAG_NOPOSTINTRUSION = "NOPOSTINTRUSION";
        public const string TAG_MILLINGBROACH = "MILLINGBROACH";
        public const string TAG_ISARC = "ISARC";

        /// <summary>
        /// The value TYPID does not match the constant name TAG_GLASSTYPE.
        /// </summary>
        public const string TAG_GLASSTYPE = "TYPID";
        /// <summary>
        /// NAME1 to NAME3 are numbered variants, distinct from the plain NAME value of TAG_NAME.
        /// </summary>
        public const string TAG_GLASSNAME = "NAME1";
        public const string TAG_INNERSPECIALGLASSNAME = "NAME2";
        public const string TAG_OUTERSPECIALGLASSNAME = "NAME3";
        public const string TAG_CATEGORY = "CATEGORY";
        public const string TAG_DESCRIPTION1 = "DESCRIPTION1";
        public const string TAG_DESCRIPTION2 = "DESCRIPTION2";
        /// <summary>
        /// Pane type tags use INNER, MIDDLE and OUTER, while the pane elements above use INSIDE,
        /// MIDDLE and OUTSIDE.
        /// </summary>
        public const string TAG_INNERPANETYPE = "INNERPANETYPE";
        public const string TAG_MIDDLEPANETYPE = "MIDDLEPANETYPE";
        public const string TAG_OUTERPANETYPE = "OUTERPANETYPE";
        /// <summary>
        /// The value says NAMEONPOSITION although the constant is named NAMEONELEVATION.
        /// </summary>
        public const string TAG_NAMEONELEVATION = "NAMEONPOSITION";
        public const string TAG_THICKNESS = "THICKNESS";
        /// <summary>
        /// The value STEPGLASS lacks the IS of the constant name.
        /// </summary>
        public const string TAG_ISSTEPGLASS = "STEPGLASS";
        public const string TAG_STEPGLASSSIDE = "STEPGLASSSIDE";
        /// <summary>
        /// The codes D1, D2, D3, Z1 and Z2 are kept as they are; the constant names are the only
        /// place in this code that ties them to a meaning.
        /// </summary>
        public const string TAG_INSIDEPANETHICKNESS = "D1";
        public const string TAG_CENTERPANETHICKNESS = "D2";
        public const string TAG_OUTSIDEPANETHICKNESS = "D3";
        public const string TAG_SPACE1 = "Z1";
        public const string TAG_SPACE2 = "Z2";

        /// <summary>
        /// ARGB counterparts of the RGB tags above, each value being the RGB one with an A prefix.
        /// </summary>
        public const string TAG_ARGB_INSIDE = "ARGB_INSIDE";
        public const string TAG_ARGB_DESCRIPTION_INSIDE = "ARGB_DESCRIPTION_INSIDE";
        public const string TAG_ARGB_OUTSIDE = "ARGB_OUTSIDE";
        public const string TAG_ARGB_DESCRIPTION_OUTSIDE = "ARGB_DESCRIPTION_OUTSIDE";

        public const string TAG_KEY = "KEY";
        public const string TAG_PATH = "PATH";

        /// <summary>
        /// Unlike the ELEMENT_ and TAG_ constants, this one has neither prefix and is named as a
        /// color rather than a tag.
        /// </summary>
        public const string EMPTY_COLOR = "$00000000";

    }
}
