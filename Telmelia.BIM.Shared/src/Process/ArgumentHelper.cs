using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Telmelia.BIM.Shared.Process
{
    /// <summary>
    /// Helper for reading/writing arguments that are passed to a process
    /// </summary>
    public abstract class ArgumentHelper
    {
        /// <summary>
        /// Default splitter used to split key/value parameters: KEY?VALUE
        /// </summary>
        public const char DefaultSplitter = '?';

        /// <summary>
        /// List of all command-line arguments passed to the process
        /// </summary>
        public abstract IReadOnlyList<string> Arguments { get; }

        /// <summary>
        /// The character used to split arguments of KEY?VALUE pair: 'KEY<Splitter<VALUE'
        /// </summary>
        public abstract char Splitter { get; }

        /// <summary>
        /// All arguments as a combined string where each argument is enclosed in quotation marks: arg1 "arg2"...
        /// </summary>
        /// <remarks>
        /// This ensures the pass parameters are evaluated in the same way in the target process, as they are in the host process
        /// </remarks>
        public string AsParameterChain()
        {
            // Trailing backslashes are doubled so that a final backslash does not escape the
            // closing quote; an argument "C:\dir\" becomes "C:\dir\\". Inner quotes are not
            // escaped, and the chain ends with a space.
            return Arguments.Aggregate(
                string.Empty,
                (current, argument) =>
                    current + "\"" + Regex.Replace(
                        argument,
                        @"(\\+)$",
                        @"$1$1") + "\" ");
        }

        /// <summary>
        /// Splits the arguments of KEY?VALUE pair format into a dictionary
        /// </summary>
        public Dictionary<string, string> SplitArguments()
        {
            var dictionary = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            foreach (var argument in Arguments
                                     .Select(argument => argument.Split(Splitter))
                                     .Where(argument => argument.Length == 2))
            {
                // Keys are upper-cased and trimmed, so " key" and "KEY" clash as duplicates.
                var key = ValidateParameterKey(argument[0]);
                var value = argument[1];

                if (dictionary.ContainsKey(key))
                {
                    // A key given twice throws rather than letting one value win.
                    throw new Exception($"Already found a key with name '{key}'.");
                }

                dictionary.Add(
                    key,
                    value);
            }

            return dictionary;
        }

        protected static string ValidateParameterKey(string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            // Writer and reader both use this, so keys match across processes whatever their case.
            return value.ToUpperInvariant().Trim();
        }
    }
}
