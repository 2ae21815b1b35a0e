using System;
using System.Collections.Generic;
using System.Globalization;

namespace Telmelia.BIM.Shared.Process
{
    /// <summary>
    /// Helper for writing parameters that are passed to a process
    /// </summary>
    public sealed class ArgumentWriter : ArgumentHelper
    {
        /// <summary>
        /// List of all command-line arguments passed to the process
        /// </summary>
        private readonly List<string> _arguments = new List<string>();

        /// <summary>
        /// Creates a new ArgumentWriter
        /// </summary>
        /// <param name="splitter">The character used to split key/values pairs</param>
        public ArgumentWriter(char splitter = DefaultSplitter)
        {
            this.Splitter = splitter;
        }

        /// <summary>
        /// Adds an already assigned <paramref name="parameter"/>
        /// </summary>
        public void AddParameter(string parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException(nameof(parameter));
            }

            this._arguments.Add(parameter);
        }

        /// <summary>
        /// Adds a string parameter assigned to the specified <paramref name="key"/>
        /// </summary>
        public void AddStringParameter(
                        string key,
                        string value)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            // A value that contains the splitter makes the argument split into more than two
            // parts, so the reader silently drops it.
            this.AddParameter(ValidateParameterKey(key) + this.Splitter + value);
        }

        /// <summary>
        /// Adds a double parameter assigned to the specified <paramref name="key"/>
        /// </summary>
        public void AddDoubleParameter(
                        string key,
                        double value)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            this.AddStringParameter(
                key,
                value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Adds a float parameter assigned to the specified <paramref name="key"/>
        /// </summary>
        public void AddFloatParameter(
                        string key,
                        float value)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            this.AddStringParameter(
                key,
                value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Adds an int parameter assigned to the specified <paramref name="key"/>
        /// </summary>
        public void AddIntParameter(
                        string key,
                        int value)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            this.AddStringParameter(
                key,
                value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Adds an bool parameter assigned to the specified <paramref name="key"/>
        /// </summary>
        public void AddBoolParameter(
                        string key,
                        bool value)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            this.AddStringParameter(
                key,
                value.ToString());
        }

        /// <summary>
        /// The live list is exposed, so arguments added later appear in views taken earlier.
        /// </summary>
        public override IReadOnlyList<string> Arguments => this._arguments;

        public override char Splitter { get; }
    }
}
