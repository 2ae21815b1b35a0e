/*
 * Parses a STEP physical file into a dictionary of entities keyed by instance number, so tests can
 * look up attributes and follow references. Read checks the file's frame, splits the data section
 * into one instance per line and hands each attribute list to a small recursive descent parser.
 * ReadList calls ReadValue for each item, and ReadValue recurses into ReadList for nested lists,
 * into itself for typed values and into ReadString for quoted text. All the readers share one
 * position index passed by ref, and each leaves it just past what it consumed. The lookup members
 * then resolve Ref values through the same dictionary.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Telmelia.BIM.ELLELIA.Gdx3DExport.Tests
{
    /// <summary>
    /// Reads the data section of an IFC STEP physical file (ISO 10303-21) as the tests check it:
    /// entity instances with their attribute values ($ gives null, #n a Ref, .X. an enumeration
    /// name, TYPE(v) a Typed value, (a,b) a list).
    /// </summary>
    internal sealed class StepFile
    {
        /// <summary>
        /// Matches a whole data line such as #12=IFCWALL(...); and captures the number, the
        /// upper-case type name and the raw attribute text without its closing parenthesis. An
        /// instance spread over several lines does not match.
        /// </summary>
        private static readonly Regex InstanceLine = new Regex(@"^#(\d+)=([A-Z0-9_]+)\((.*)\);$");

        private StepFile(string header, Dictionary<int, StepEntity> entities)
        {
            Header = header;
            Entities = entities;
        }

        public string Header { get; }

        public IReadOnlyDictionary<int, StepEntity> Entities { get; }

        public static StepFile Read(string path)
        {
            string text = File.ReadAllText(path);
            // Finds "\nDATA;\n"; its 7 characters are skipped below so parsing starts on the first
            // instance line, and everything before it is kept as the header.
            int data = text.IndexOf("\nDATA;\n", StringComparison.Ordinal);
            if (!text.StartsWith("ISO-10303-21;") || data < 0 || !text.TrimEnd().EndsWith("END-ISO-10303-21;"))
            {
                throw new FormatException("Not a STEP physical file.");
            }

            Dictionary<int, StepEntity> entities = new Dictionary<int, StepEntity>();
            // Lines are read only up to ENDSEC;, so the closing lines of the file never reach the
            // regex.
            foreach (string line in text.Substring(data + 7).Split('\n').TakeWhile(line => line != "ENDSEC;"))
            {
                Match match = InstanceLine.Match(line);
                // Any line in the section that is not a single instance aborts the whole read.
                if (!match.Success) throw new FormatException("Bad instance: " + line);
                int position = 0;
                // The closing parenthesis that the regex left out is put back so ReadList stops at
                // it. For example, 'A',$,(#3,#4) becomes ["A", null, [Ref 3, Ref 4]].
                List<object> arguments = ReadList(match.Groups[3].Value + ")", ref position);
                int id = int.Parse(match.Groups[1].Value);
                // A repeated instance number makes Dictionary.Add throw, so duplicates fail the
                // read.
                entities.Add(id, new StepEntity(id, match.Groups[2].Value, arguments));
            }
            return new StepFile(text.Substring(0, data), entities);
        }

        /// <summary>
        /// Uses an exact, case-sensitive match on the type name and builds a fresh list on each
        /// call.
        /// </summary>
        public IReadOnlyList<StepEntity> OfType(string type) => Entities.Values.Where(entity => entity.Type == type).ToList();

        /// <summary>
        /// Follows an attribute value read as a Ref. Any other value fails the cast, and a number
        /// with no entity fails the lookup.
        /// </summary>
        public StepEntity this[object reference] => Entities[((Ref)reference).Id];

        /// <summary>
        /// The entities whose attribute at the index refers to the given entity (directly or in a list).
        /// </summary>
        public IReadOnlyList<StepEntity> ReferencingAt(string type, int index, StepEntity target) =>
            OfType(type).Where(entity => entity[index] is Ref r && Entities[r.Id] == target
                || entity[index] is List<object> items && items.OfType<Ref>().Any(item => Entities[item.Id] == target)).ToList();

        /// <summary>
        /// Expects position just after an opening parenthesis. Collects values until the matching
        /// ')', stepping over one comma after each, then moves past the ')'. "()" gives an empty
        /// list.
        /// </summary>
        private static List<object> ReadList(string text, ref int position)
        {
            List<object> items = new List<object>();
            while (text[position] != ')')
            {
                items.Add(ReadValue(text, ref position));
                if (text[position] == ',') position++;
            }
            position++;
            return items;
        }

        private static object ReadValue(string text, ref int position)
        {
            // The first character alone picks the kind of value; a quote is left in place for
            // ReadString to consume.
            char c = text[position];
            switch (c)
            {
                case '$':
                    position++;
                    return null;
                case '*':
                    position++;
                    // The derived-attribute marker comes back as the string "*", so it can be told
                    // apart from $, which gives null.
                    return "*";
                case '(':
                    position++;
                    return ReadList(text, ref position);
                case '#':
                    // Reads the digits after '#'. For example, "#42," yields Ref 42 and leaves
                    // position on the comma.
                    int start = ++position;
                    while (char.IsDigit(text[position])) position++;
                    return new Ref(int.Parse(text.Substring(start, position - start)));
                case '.':
                    int end = text.IndexOf('.', position + 1);
                    string name = text.Substring(position + 1, end - position - 1);
                    position = end + 1;
                    // .T. and .F. become booleans, and any other name such as .ELEMENT. becomes an
                    // Enumeration.
                    return name == "T" ? true : name == "F" ? false : (object)new Enumeration(name);
                case '\'':
                    return ReadString(text, ref position);
            }

            // A letter starts a typed value like IFCLABEL('x'). The name runs to the first '(',
            // one value is read inside, and the following ')' is skipped without being checked.
            if (char.IsLetter(c))
            {
                int open = text.IndexOf('(', position);
                string type = text.Substring(position, open - position);
                position = open + 1;
                object value = ReadValue(text, ref position);
                position++;
                return new Typed(type, value);
            }

            int numberStart = position;
            while (position < text.Length && "+-.0123456789E".IndexOf(text[position]) >= 0) position++;
            // Number characters are sign, digit, point and E. "1.5E-3" gives 0.0015, and integers
            // such as "7" also come back as double. With no such characters the substring is empty
            // and double.Parse throws FormatException.
            return double.Parse(text.Substring(numberStart, position - numberStart), CultureInfo.InvariantCulture);
        }

        private static string ReadString(string text, ref int position)
        {
            StringBuilder builder = new StringBuilder();
            // Skips the opening quote. The loop ends on a quote not followed by another, and the
            // final increment skips that quote.
            position++;
            while (true)
            {
                if (text[position] == '\'')
                {
                    // Two quotes in a row stand for one quote inside the string.
                    if (text[position + 1] != '\'') break;
                    builder.Append('\'');
                    position += 2;
                }
                else if (string.CompareOrdinal(text, position, "\\X2\\", 0, 4) == 0)
                {
                    // Between \X2\ and \X0\, each four hex digits are one UTF-16 code unit. For
                    // example, \X2\00FC\X0\ appends 'ü'.
                    int end = text.IndexOf("\\X0\\", position, StringComparison.Ordinal);
                    for (int i = position + 4; i < end; i += 4)
                    {
                        builder.Append((char)int.Parse(text.Substring(i, 4), NumberStyles.HexNumber));
                    }
                    position = end + 4;
                }
                else if (text[position] == '\\' && text[position + 1] == '\\')
                {
                    // A doubled backslash stands for one backslash.
                    builder.Append('\\');
                    position += 2;
                }
                else
                {
                    builder.Append(text[position++]);
                }
            }
            position++;
            return builder.ToString();
        }

        internal sealed class Ref
        {
            public Ref(int id) => Id = id;

            public int Id { get; }

            /// <summary>
            /// Equality is by number, so Assert.Equal and dictionary keys treat two Refs to the
            /// same instance as equal.
            /// </summary>
            public override bool Equals(object obj) => obj is Ref other && other.Id == Id;

            public override int GetHashCode() => Id;
        }

        internal sealed class Enumeration
        {
            public Enumeration(string name) => Name = name;

            public string Name { get; }

            /// <summary>
            /// Lets enumeration values print as their bare name in assertion messages.
            /// </summary>
            public override string ToString() => Name;
        }

        internal sealed class Typed
        {
            public Typed(string type, object value)
            {
                Type = type;
                Value = value;
            }

            public string Type { get; }

            public object Value { get; }
        }
    }

    /// <summary>
    /// One parsed instance. Its argument list keeps the file's attribute order, so index 0 is the
    /// first attribute.
    /// </summary>
    internal sealed class StepEntity
    {
        public StepEntity(int id, string type, IReadOnlyList<object> arguments)
        {
            Id = id;
            Type = type;
            Arguments = arguments;
        }

        public int Id { get; }

        public string Type { get; }

        public IReadOnlyList<object> Arguments { get; }

        public object this[int index] => Arguments[index];
    }
}
