using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace Telmelia.BIM.Shared.Process
{
    /// <summary>
    /// Helper for reading passed arguments that are passed to a process
    /// </summary>
    public sealed class ArgumentReader : ArgumentHelper
    {
        /// <summary>
        /// Creates a new ArgumentReader with the processes set of parameters as argument
        /// </summary>
        public static ArgumentReader CreateFromEnvironment()
        {
            var arguments = Environment.GetCommandLineArgs().ToList();

            // The first entry from GetCommandLineArgs is the program itself, not an argument.
            arguments.RemoveAt(0);

            return new ArgumentReader(
                arguments,
                DefaultSplitter);
        }

        /// <summary>
        /// Creates a new ArgumentReader with the specified set of <paramref name="arguments"/>
        /// </summary>
        /// <param name="arguments">List of all command-line arguments</param>
        /// <param name="splitter">The character used to split key/values pairs</param>
        public ArgumentReader(
                        IEnumerable<string> arguments,
                        char splitter = DefaultSplitter)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException(nameof(arguments));
            }

            // The arguments are copied into a list, so later changes to the source sequence are
            // not seen.
            this.Arguments = new ReadOnlyCollection<string>(
                                                            arguments.ToList());
            this.Splitter = splitter;
        }

        /// <summary>
        /// Gets a string parameter with the specified <paramref name="key"/>, else returns <paramref name="defaultValue"/>
        /// </summary>
        public string GetStringParameter(
                        string key,
                        string defaultValue = null)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            if (this.TryGetArgument(
                key,
                out var argumentValue))
            {
                return argumentValue;
            }

            return defaultValue;
        }

        /// <summary>
        /// Gets a double parameter with the specified <paramref name="key"/>, else returns <paramref name="defaultValue"/>
        /// </summary>
        public double GetDoubleParameter(
                        string key,
                        double defaultValue = 0)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            if (this.TryGetArgument(
                key,
                out var argumentValue))
            {
                // Values are parsed with the invariant culture to match the writer; a malformed
                // value throws FormatException instead of falling back to the default.
                return double.Parse(argumentValue, CultureInfo.InvariantCulture);
            }

            return defaultValue;
        }

        /// <summary>
        /// Gets a float parameter with the specified <paramref name="key"/>, else returns <paramref name="defaultValue"/>
        /// </summary>
        public float GetFloatParameter(
                        string key,
                        float defaultValue = 0)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            if (this.TryGetArgument(
                key,
                out var argumentValue))
            {
                return float.Parse(argumentValue, CultureInfo.InvariantCulture);
            }

            return defaultValue;
        }

        /// <summary>
        /// Gets an int parameter with the specified <paramref name="key"/>, else returns <paramref name="defaultValue"/>
        /// </summary>
        public int GetIntParameter(
                        string key,
                        int defaultValue = 0)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            if (this.TryGetArgument(
                key,
                out var argumentValue))
            {
                return int.Parse(argumentValue, CultureInfo.InvariantCulture);
            }

            return defaultValue;
        }

        /// <summary>
        /// Gets a bool parameter with the specified <paramref name="key"/>, else returns <paramref name="defaultValue"/>
        /// </summary>
        public bool GetBoolParameter(
                        string key,
                        bool defaultValue = false)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            if (this.TryGetArgument(
                key,
                out var argumentValue))
            {
                // bool.Parse accepts "True" or "false" in any case, which matches the output of
                // bool.ToString in the writer.
                return bool.Parse(argumentValue);
            }

            return defaultValue;
        }

        /// <summary>
        /// Tries to get parameters assigned by a <paramref name="key"/> and parses it to <paramref name="value"/>
        /// </summary>
        private bool TryGetArgument(
                        string key,
                        out string value)
        {
            // The whole argument list is split again on every lookup, so a duplicate key throws on
            // any get, even for an unrelated key.
            return this.SplitArguments()
                   .TryGetValue(
                       ValidateParameterKey(key),
                       out value);
        }

        public override IReadOnlyList<string> Arguments { get; }

        public override char Splitter { get; }
    }
}
