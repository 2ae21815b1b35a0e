/*
 * Value-equality tag that identifies a model part by an integer plus optional user data. Because
 * Equals requires the same closed generic type, tags with different TDomain arguments never
 * compare equal. SurfaceResolver creates these tags from a polygon index and a section repository
 * key.
 */
using System;

namespace Telmelia.BIM.Gdx.Provider.Geometry
{
    public sealed class IntModelPartTag<TDomain>
    {
        /// <summary>
        /// Shared sentinel used by the one-argument constructor, so UserData is never null and
        /// Equals can call it directly; all tags created without user data share this instance and
        /// compare equal on it.
        /// </summary>
        private static readonly object EmptyUserData = new object();
        private static readonly int DomainHashCode = typeof(TDomain).GetHashCode();

        public int Value { get; }
        public object UserData { get; }

        public IntModelPartTag(int value)
        {
            Value = value;
            UserData = EmptyUserData;
        }

        public IntModelPartTag(int value, object userData)
        {
            Value = value;
            UserData = userData ?? throw new ArgumentNullException(nameof(userData));
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            if (!(obj is IntModelPartTag<TDomain> tag)) return false;
            return Value == tag.Value && UserData.Equals(tag.UserData);
        }

        public override int GetHashCode()
        {
            // UserData is left out of the hash, which still agrees with Equals because equal tags
            // share Value; tags that differ only in user data collide.
            return DomainHashCode ^ Value;
        }

        public override string ToString()
        {
            return $"{typeof(TDomain).Name} {Value}";
        }
    }
}
