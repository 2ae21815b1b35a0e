/*
 * Helpers that set dependency property values only under a condition and that walk the logical and
 * visual trees. Both setters look only at the local value, read with ReadLocalValue, and report
 * whether they wrote. The parent searches walk upward starting from the object itself, and the
 * child search walks the visual tree downward lazily.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Telmelia.BIM.Shared.MVVM.Extensions
{
    public static class DependencyObjectExtensions
    {
        public static bool SetValueIfEmpty(this DependencyObject targetObject, DependencyProperty property,
            object value)
        {
            if (targetObject == null) {
                throw new ArgumentNullException(nameof(targetObject));
            }

            if (property == null) {
                throw new ArgumentNullException(nameof(property));
            }

            // Values from styles, inheritance or the default are not local, so the property still
            // counts as empty, while a locally set binding counts as a value.
            if (targetObject.ReadLocalValue(property) != DependencyProperty.UnsetValue) {
                return false;
            }

            targetObject.SetValue(property, value);
            return true;
        }

        public static bool SetValueIfChanged(this DependencyObject targetObject, DependencyProperty property,
            object value)
        {
            if (targetObject == null) {
                throw new ArgumentNullException(nameof(targetObject));
            }

            if (property == null) {
                throw new ArgumentNullException(nameof(property));
            }

            // A locally set binding is read as its expression object, which never equals a plain
            // value, so in that case the call writes and returns true.
            if (object.Equals(targetObject.ReadLocalValue(property), value)) {
                return false;
            }

            targetObject.SetValue(property, value);
            return true;
        }

        public static T GetLogicalParent<T>(this DependencyObject targetObject) where T : DependencyObject
        {
            var item = targetObject;
            // The object itself is returned when it is already a T; null comes back when the start
            // is null or the walk reaches the root without a match.
            while (item != null && item is not T) {
                item = LogicalTreeHelper.GetParent(item);
            }

            return item as T;
        }

        public static T GetVisualParent<T>(this DependencyObject targetObject) where T : DependencyObject
        {
            var item = targetObject;
            // The walk stops at the first ancestor of type T, so the nearest match is returned.
            while (item != null && item is not T) {
                item = VisualTreeHelper.GetParent(item);
            }

            return item as T;
        }

        public static IEnumerable<T> GetChildrenOfType<T>(this DependencyObject targetObject) where T : DependencyObject
        {
            if (targetObject == null) {
                yield break;
            }

            // Depth-first pre-order: each matching child is yielded before its own descendants,
            // and the next sibling comes after them; e.g. for a Grid holding a Border that holds a
            // TextBox, asking for TextBox reaches it while visiting the Border's subtree.
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(targetObject); i++) {
                var child = VisualTreeHelper.GetChild(targetObject, i);
                if (child is T item) {
                    yield return item;
                }

                foreach (var childOfChild in GetChildrenOfType<T>(child)) {
                    yield return childOfChild;
                }
            }
        }
    }
}
