using System;
using System.Collections.Generic;

namespace Telmelia.BIM.Shared.Collections {
    public static class DictionaryExtensions {
        /// <summary>
        /// Retrieves the list associated with the given key from the provided dictionary.
        /// If not found an empty list is returned instead. Note that the dictionary - if defined
        /// - is also updated with the empty list created from this method. So all additional
        /// additions induced by this method are kept in the original dictionary.
        /// </summary>
        /// <typeparam name="TKey">Type of the key of the dictionary.</typeparam>
        /// <typeparam name="TValue">Value of the value within the list of the dictionary.</typeparam>
        /// <param name="dictionary">Dictionary that caches the list.</param>
        /// <param name="key">The key that stores the list.</param>
        /// <returns>The list stored within the dictionary or a newly created list which is stored as well.</returns>
        /// <exception cref="ArgumentNullException">Thrown when the <paramref name="dictionary"/> is <code>null</code>.</exception>
        public static List<TValue> GetNested<TKey, TValue>(this IDictionary<TKey, List<TValue>> dictionary, TKey key) {
            // Even a plain lookup for a missing key inserts an empty list, so reading grows the
            // dictionary.
            if(dictionary is null)
                throw new ArgumentNullException(nameof(dictionary));

            // TryGetValue is used so an existing list is returned without replacing it.
            if(!dictionary.TryGetValue(key, out var list))
                dictionary[key] = list = new List<TValue>();

            return list;
        }

        /// <summary>
        /// Adds a value to a nested list. If the key isn't existing a new list is created
        /// and the key is inserted into the dictionary. Adding the value just appends the value
        /// to the nested list. If the key already stores a list no creation and insertion is done.
        /// </summary>
        /// <typeparam name="TKey">Type of the key of the dictionary.</typeparam>
        /// <typeparam name="TValue">Value of the value within the list of the dictionary.</typeparam>
        /// <param name="dictionary">Dictionary where the values should be added.</param>
        /// <param name="key">Key within the dictionary. If the key is not existing it's added with the added
        /// value the call. If the key already exists no key addition is done.</param>
        /// <param name="value">Value in the nested list with the given key.</param>
        /// <exception cref="ArgumentNullException">Thrown when the <paramref name="dictionary"/> is <code>null</code>.</exception>
        public static void AddNested<TKey, TValue>(this IDictionary<TKey, List<TValue>> dictionary, TKey key, TValue value) =>
            dictionary.GetNested(key).Add(value);

        /// <summary>
        /// Retrieves the <see cref="HashSet{T}"/> associated with the given key from the provided dictionary.
        /// If not found an empty <see cref="HashSet{T}"/> returned instead. Note that the dictionary - if defined
        /// - is also updated with the empty <see cref="HashSet{T}"/> created from this method. So all additional
        /// additions induced by this method are kept in the original dictionary.
        /// </summary>
        /// <typeparam name="TKey">Type of the key of the dictionary.</typeparam>
        /// <typeparam name="TValue">Value of the value within the HashSet of the dictionary.</typeparam>
        /// <param name="dictionary">Dictionary that caches the HashSet.</param>
        /// <param name="key">The key that stores the HashSet.</param>
        /// <returns>The HashSet stored within the dictionary or a newly created HashSet which is stored as well.</returns>
        /// <exception cref="ArgumentNullException">Thrown when the <paramref name="dictionary"/> is <code>null</code>.</exception>
        public static HashSet<TValue> GetNested<TKey, TValue>(this IDictionary<TKey, HashSet<TValue>> dictionary, TKey key) {
            // Even a plain lookup for a missing key inserts an empty set, so reading grows the
            // dictionary.
            if(dictionary is null)
                throw new ArgumentNullException(nameof(dictionary));

            // TryGetValue is used so an existing set is returned without replacing it.
            if(!dictionary.TryGetValue(key, out var list))
                dictionary[key] = list = new HashSet<TValue>();

            return list;
        }

        /// <summary>
        /// Adds a value to a nested HashSet. If the key isn't existing a new HashSet is created
        /// and the key is inserted into the dictionary. Adding the value just inserts the value
        /// to the nested HashSet. If the key already stores a HashSet no creation and insertion is done.
        /// </summary>
        /// <typeparam name="TKey">Type of the key of the dictionary.</typeparam>
        /// <typeparam name="TValue">Value of the value within the HashSet of the dictionary.</typeparam>
        /// <param name="dictionary">Dictionary where the values should be added.</param>
        /// <param name="key">Key within the dictionary. If the key is not existing it's added with the added
        /// value the call. If the key already exists no key addition is done.</param>
        /// <param name="value">Value in the nested HashSet with the given key.</param>
        /// <exception cref="ArgumentNullException">Thrown when the <paramref name="dictionary"/> is <code>null</code>.</exception>
        public static void AddNested<TKey, TValue>(this IDictionary<TKey, HashSet<TValue>> dictionary, TKey key, TValue value) =>
            dictionary.GetNested(key).Add(value);
    }
}
