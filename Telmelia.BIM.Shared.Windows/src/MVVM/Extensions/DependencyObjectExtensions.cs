/*
 * Helpers for WPF dependency objects: they write a property's local value only under a condition,
 * and they search up the logical or visual tree, or down the visual tree, for a type. The write
 * helpers compare only the local value from ReadLocalValue, so values that come from styles or
 * inheritance count as not set. The upward searches test the starting object too, and the downward
 * search yields results lazily as the caller enumerates.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Telmelia.BIM.Shared.Windows.MVVM.Extensions
{
    public static class DependencyObjectExtensions
    {
        public static bool SetValueIfEmpty(
            this DependencyObject targetObject,
            DependencyProperty property,
            object value)
        {
            if (targetObject is null)
            {
                throw new ArgumentNullException(nameof(targetObject));
            }

            if (property is null)
            {
                throw new ArgumentNullException(nameof(property));
            }

            // UnsetValue means there is no local value. A property whose value comes only from a
            // style therefore counts as empty and gets a local value here.
            if (targetObject.ReadLocalValue(property) != DependencyProperty.UnsetValue)
            {
                return false;
            }

            targetObject.SetValue(property, value);

            return true;
        }

        /// <summary>
        /// Returns true only when it writes. An unset local value never equals the new value, null
        /// included, so on a fresh object null is written and true is returned.
        /// </summary>
        public static bool SetValueIfChanged(
            this DependencyObject targetObject,
            DependencyProperty property,
            object? value)
        {
            if (targetObject is null)
            {
                throw new ArgumentNullException(nameof(targetObject));
            }

            if (property is null)
            {
                throw new ArgumentNullException(nameof(property));
            }

            // Equals compares boxed values by value, so an equal value is not written again.
            if (object.Equals(targetObject.ReadLocalValue(property), value))
            {
                return false;
            }

            targetObject.SetValue(property, value);

            return true;
        }

        public static T? GetLogicalParent<T>(this DependencyObject targetObject)
            where T : DependencyObject
        {
            var parent = targetObject;

            // The start object is tested first, so an object that is already a T is returned
            // itself; the result is null when no ancestor matches.
            while (parent != null && parent is not T)
            {
                parent = System.Windows.LogicalTreeHelper.GetParent(parent);
            }

            return parent as T;
        }

        public static T? GetVisualParent<T>(this DependencyObject targetObject)
            where T : DependencyObject
        {
            var parent = targetObject;

            while (parent != null && parent is not T)
            {
                // VisualTreeHelper.GetParent accepts only a Visual or Visual3D, so each object on
                // this path must be one.
                parent = VisualTreeHelper.GetParent(parent);
            }

            return parent as T;
        }

        public static IEnumerable<T> GetChildrenOfType<T>(this DependencyObject targetObject)
            where T : DependencyObject
        {
            if (targetObject == null)
            {
                yield break;
            }

            // Depth-first, with a parent before its descendants; the subtree of a match is still
            // searched, so nested matches are returned as well.
            var count = VisualTreeHelper.GetChildrenCount(targetObject);
            for (var ii = 0; ii < count; ii++)
            {
                var child = VisualTreeHelper.GetChild(targetObject, ii);
                if (child is T childOfType)
                {
                    yield return childOfType;
                }

                foreach (var childTyped in GetChildrenOfType<T>(child))
                {
                    yield return childTyped;
                }
            }
        }
    }
}
