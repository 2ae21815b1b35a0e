// Replacement for the STEP writer of Xbim.IO (not the real Xbim library): writes a model as an ISO 10303-21
// physical file, each entity's explicit attributes in the order of the IFC4 schema.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Xbim.Common;
using Xbim.Common.Step21;

namespace Xbim.IO
{
    /// <summary>
    /// Writes the header, then every entity ordered by label, one line each in the form
    /// #label=TYPENAME(values). The values follow the ExpressAttributes names of the class and its
    /// bases, supertypes first, cached per type under a lock. A name with a property is formatted
    /// by Value, which recurses into aggregates. A name without a property gives $, and a Name=text
    /// entry gives the text as it is.
    /// </summary>
    internal static class Part21Writer
    {
        private static readonly Dictionary<Type, string[]> AttributeOrder = new Dictionary<Type, string[]>();

        public static void Write(TextWriter writer, StepFileHeader header, IEnumerable<PersistEntity> entities)
        {
            writer.Write("ISO-10303-21;\n");
            writer.Write("HEADER;\n");
            StepFileDescription description = header.FileDescription;
            writer.Write($"FILE_DESCRIPTION({List(description.Description)},{String(description.ImplementationLevel)});\n");
            StepFileName name = header.FileName;
            writer.Write($"FILE_NAME({String(name.Name)},{String(name.TimeStamp)},{List(name.AuthorName)},{List(name.Organization)},"
                + $"{String(name.PreprocessorVersion)},{String(name.OriginatingSystem)},'');\n");
            writer.Write($"FILE_SCHEMA({List(header.FileSchema.Schemas)});\n");
            writer.Write("ENDSEC;\n");
            writer.Write("DATA;\n");
            foreach (PersistEntity entity in entities.OrderBy(e => e.EntityLabel))
            {
                writer.Write(EntityLine(entity));
                writer.Write('\n');
            }
            writer.Write("ENDSEC;\n");
            writer.Write("END-ISO-10303-21;\n");
        }

        public static string EntityLine(PersistEntity entity)
        {
            Type type = entity.GetType();
            IEnumerable<string> values = GetAttributeOrder(type).Select(attribute =>
            {
                int fixedValue = attribute.IndexOf('=');
                if (fixedValue >= 0)
                {
                    return attribute.Substring(fixedValue + 1);
                }
                PropertyInfo property = type.GetProperty(attribute, BindingFlags.Public | BindingFlags.Instance);
                return property == null ? "$" : Value(property.GetValue(entity), property.PropertyType);
            });
            return $"#{entity.EntityLabel}={type.Name.ToUpperInvariant()}({string.Join(",", values)});";
        }

        /// <summary>
        /// Attributes of the supertypes come first, as EXPRESS orders them.
        /// </summary>
        private static string[] GetAttributeOrder(Type type)
        {
            lock (AttributeOrder)
            {
                if (!AttributeOrder.TryGetValue(type, out string[] order))
                {
                    List<string> names = new List<string>();
                    for (Type current = type; current != null && current != typeof(PersistEntity); current = current.BaseType)
                    {
                        ExpressAttributesAttribute attribute = current.GetCustomAttribute<ExpressAttributesAttribute>(false);
                        if (attribute != null)
                        {
                            names.InsertRange(0, attribute.Names);
                        }
                    }
                    order = names.ToArray();
                    AttributeOrder[type] = order;
                }
                return order;
            }
        }

        private static string Value(object value, Type declaredType)
        {
            switch (value)
            {
                case null:
                    return "$";
                case PersistEntity entity:
                    return "#" + entity.EntityLabel;
                case string text:
                    return String(text);
                case bool flag:
                    return flag ? ".T." : ".F.";
                case Enum enumValue:
                    return "." + enumValue.ToString().ToUpperInvariant() + ".";
                case double number:
                    return Real(number);
                case float number:
                    return Real(number);
                case int number:
                    return number.ToString(CultureInfo.InvariantCulture);
                case long number:
                    return number.ToString(CultureInfo.InvariantCulture);
                case IExpressValueType definedValue:
                    // A defined type inside a SELECT carries its type name.
                    Type underlying = Nullable.GetUnderlyingType(declaredType) ?? declaredType;
                    return underlying == value.GetType()
                        ? definedValue.ToStepValue()
                        : definedValue.ExpressTypeName.ToUpperInvariant() + "(" + definedValue.ToStepValue() + ")";
                case IEnumerable items:
                    Type itemType = declaredType.IsGenericType ? declaredType.GetGenericArguments()[0] : typeof(object);
                    List<string> parts = items.Cast<object>().Select(item => Value(item, itemType)).ToList();
                    // An empty aggregate counts as unset.
                    return parts.Count == 0 ? "$" : "(" + string.Join(",", parts) + ")";
                default:
                    throw new NotSupportedException($"No STEP form for {value.GetType().Name}.");
            }
        }

        /// <summary>
        /// A STEP REAL always has a decimal point, e.g. 0., 1.5, 1.E-05.
        /// </summary>
        internal static string Real(double value)
        {
            string text = value.ToString("R", CultureInfo.InvariantCulture);
            int exponent = text.IndexOf('E');
            string mantissa = exponent >= 0 ? text.Substring(0, exponent) : text;
            if (mantissa.IndexOf('.') < 0)
            {
                mantissa += ".";
            }
            return exponent >= 0 ? mantissa + text.Substring(exponent) : mantissa;
        }

        /// <summary>
        /// Apostrophes and backslashes are doubled; characters outside printable ASCII are written as
        /// \X2\hhhh\X0\ (UTF-16 code units).
        /// </summary>
        internal static string String(string value)
        {
            if (value == null)
            {
                return "$";
            }

            StringBuilder builder = new StringBuilder("'");
            int i = 0;
            while (i < value.Length)
            {
                char c = value[i];
                if (c >= 32 && c <= 126)
                {
                    builder.Append(c == '\'' ? "''" : c == '\\' ? "\\\\" : c.ToString());
                    i++;
                    continue;
                }

                builder.Append("\\X2\\");
                while (i < value.Length && (value[i] < 32 || value[i] > 126))
                {
                    builder.Append(((int)value[i]).ToString("X4", CultureInfo.InvariantCulture));
                    i++;
                }
                builder.Append("\\X0\\");
            }
            return builder.Append('\'').ToString();
        }

        private static string List(IEnumerable<string> values)
        {
            List<string> items = (values ?? Enumerable.Empty<string>()).Select(String).ToList();
            return items.Count == 0 ? "('')" : "(" + string.Join(",", items) + ")";
        }
    }
}
