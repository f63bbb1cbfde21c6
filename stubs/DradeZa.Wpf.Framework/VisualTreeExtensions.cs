// Stand-in for the maker's visual-tree helpers of DradeZa.Wpf.Framework (not to be had).
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace DradeZa.Wpf.Framework
{
    public static class VisualTreeExtensions
    {
        /// <summary>
        /// All visual descendants of the given type, in tree order.
        /// </summary>
        public static IEnumerable<UIElement> FindChildren(this DependencyObject parent, Type type)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (type.IsInstanceOfType(child) && child is UIElement)
                    yield return (UIElement)child;
                foreach (UIElement descendant in FindChildren(child, type))
                    yield return descendant;
            }
        }

        /// <summary>
        /// The first visual descendant of type T with that name, or null.
        /// </summary>
        public static T FindChild<T>(this DependencyObject parent, string name) where T : FrameworkElement
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                T found = child as T;
                if (found != null && found.Name == name)
                    return found;
                found = FindChild<T>(child, name);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
