using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Telmelia.Framework.Translation.Core.Impl
{
    /// <summary>
    /// Implements the <see cref="ILanguage" />
    /// </summary>
    /// <seealso cref="ILanguage" />
    [DebuggerDisplay("{DebuggerDisplay(),nq}")]
    internal class Language : ILanguage, IEquatable<Language>, IEquatable<ILanguage>
    {
        /// <summary>
        /// Gets the value of the IsoCode
        /// </summary>
        public string IsoCode { get; private set; }

        /// <summary>
        /// Gets the value of the Name
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Initializes a new instance of the Language class
        /// </summary>
        /// <param name="isoCode">The isoCode</param>
        /// <param name="name">The name</param>
        internal Language(string isoCode, string name)
        {
            this.IsoCode = isoCode;
            this.Name = name;
        }

        /// <summary>
        /// The Equals
        /// </summary>
        /// <param name="obj">The obj</param>
        /// <returns>The bool</returns>
        public override bool Equals(object obj)
        {
            // Equality is by IsoCode only and is case-sensitive, while the registry lookup ignores
            // case.
            return Equals(obj as Language);
        }

        /// <summary>
        /// The Equals
        /// </summary>
        /// <param name="other">The other</param>
        /// <returns>The bool</returns>
        public bool Equals(Language other)
        {
            return Equals((ILanguage)other);
        }

        /// <summary>
        /// The Equals
        /// </summary>
        /// <param name="other">The other</param>
        /// <returns>The bool</returns>
        public bool Equals(ILanguage other)
        {
            return other != null &&
                   IsoCode == other.IsoCode;
        }

        /// <summary>
        /// The GetHashCode
        /// </summary>
        /// <returns>The int</returns>
        public override int GetHashCode()
        {
            // The hash uses IsoCode alone, matching Equals.
            return 2108858624 + IsoCode.GetHashCode();
        }

        /// <summary>
        /// The ==
        /// </summary>
        /// <param name="left">The left</param>
        /// <param name="right">The right</param>
        /// <returns>The bool</returns>
        public static bool operator ==(Language left, Language right)
        {
            // Handles null on either side before calling Equals.
            return EqualityComparer<Language>.Default.Equals(left, right);
        }

        /// <summary>
        /// The !=
        /// </summary>
        /// <param name="left">The left</param>
        /// <param name="right">The right</param>
        /// <returns>The bool</returns>
        public static bool operator !=(Language left, Language right)
        {
            return !(left == right);
        }

        /// <summary>
        /// The DebuggerDisplay
        /// </summary>
        /// <returns>The string</returns>
        private string DebuggerDisplay()
        {
            return "Iso = " + IsoCode + ", Name = " + Name;
        }
    }
}
