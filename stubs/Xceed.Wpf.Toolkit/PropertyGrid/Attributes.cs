// Stand-in for the Extended WPF Toolkit's PropertyGrid item-source types (the package is not
// served here): the attribute that names a property's list of values, and that list.
using System;
using System.Collections.Generic;

namespace Xceed.Wpf.Toolkit.PropertyGrid.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class ItemsSourceAttribute : Attribute
    {
        public ItemsSourceAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; private set; }
    }

    public interface IItemsSource
    {
        ItemCollection GetValues();
    }

    public class Item
    {
        public string DisplayName { get; set; }

        public object Value { get; set; }
    }

    /// <summary>
    /// The values offered for a property; a value added without a name shows as its text.
    /// </summary>
    public class ItemCollection : List<Item>
    {
        public void Add(object value)
        {
            Add(value, value?.ToString());
        }

        public void Add(object value, string displayName)
        {
            base.Add(new Item { Value = value, DisplayName = displayName });
        }
    }
}
