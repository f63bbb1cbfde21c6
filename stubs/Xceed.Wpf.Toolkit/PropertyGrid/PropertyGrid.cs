// Stand-in for the Extended WPF Toolkit's PropertyGrid control (the package is not served here):
// edits the public browsable properties of SelectedObject, grouped by category, sorted by name.
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace Xceed.Wpf.Toolkit.PropertyGrid
{
    /// <summary>
    /// Here the grid is a ContentControl whose whole content is rebuilt each time SelectedObject
    /// changes, with descriptions shown only as tooltips; the toolkit's PropertyGrid also has a
    /// search box and a description area under the grid.
    /// </summary>
    public class PropertyGrid : ContentControl
    {
        public static readonly DependencyProperty SelectedObjectProperty =
            DependencyProperty.Register("SelectedObject", typeof(object), typeof(PropertyGrid), new FrameworkPropertyMetadata(null, (d, e) => ((PropertyGrid)d).Build()));

        public object SelectedObject
        {
            get { return GetValue(SelectedObjectProperty); }
            set { SetValue(SelectedObjectProperty, value); }
        }

        /// <summary>
        /// One header for the object (its DisplayName attribute, else its type name), then per
        /// category a header row and one row per property: its name (description as tooltip) and editor.
        /// </summary>
        private void Build()
        {
            object obj = SelectedObject;
            if (obj == null)
            {
                Content = null;
                return;
            }
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.5, GridUnitType.Star) });
            var title = TypeDescriptor.GetAttributes(obj)[typeof(DisplayNameAttribute)] as DisplayNameAttribute;
            AddRow(grid, new TextBlock { Text = string.IsNullOrEmpty(title?.DisplayName) ? obj.GetType().Name : title.DisplayName, FontWeight = FontWeights.Bold, FontSize = 14, Margin = new Thickness(2, 2, 2, 6) }, null);

            var groups = TypeDescriptor.GetProperties(obj).Cast<PropertyDescriptor>()
                .Where(pd => pd.IsBrowsable)
                .GroupBy(pd => pd.Category)
                .OrderBy(g => g.Key, StringComparer.CurrentCulture);
            foreach (var group in groups)
            {
                AddRow(grid, new TextBlock { Text = group.Key, FontWeight = FontWeights.Bold, Background = SystemColors.ControlBrush, Padding = new Thickness(2) }, null);
                foreach (var pd in group.OrderBy(p => p.DisplayName, StringComparer.CurrentCulture))
                {
                    string tip = string.IsNullOrEmpty(pd.Description) ? null : pd.Description;
                    var name = new TextBlock { Text = pd.DisplayName, ToolTip = tip, Margin = new Thickness(8, 2, 4, 2), VerticalAlignment = VerticalAlignment.Center };
                    var editor = CreateEditor(obj, pd);
                    editor.Margin = new Thickness(2);
                    if (tip != null && editor.ToolTip == null) editor.ToolTip = tip;
                    AddRow(grid, name, editor);
                }
            }
            Content = new ScrollViewer { Content = grid, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
        }

        private static void AddRow(Grid grid, FrameworkElement left, FrameworkElement right)
        {
            int row = grid.RowDefinitions.Count;
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Grid.SetRow(left, row);
            if (right == null)
                Grid.SetColumnSpan(left, 2);
            grid.Children.Add(left);
            if (right != null)
            {
                Grid.SetRow(right, row);
                Grid.SetColumn(right, 1);
                grid.Children.Add(right);
            }
        }

        /// <summary>
        /// The ITypeEditor of an [Editor] attribute (bound through a PropertyItem), a ComboBox for
        /// [ItemsSource] and enums, a CheckBox for bool, else a TextBox that writes back on lost focus.
        /// </summary>
        private static FrameworkElement CreateEditor(object obj, PropertyDescriptor pd)
        {
            bool readOnly = pd.IsReadOnly;
            Type type = Nullable.GetUnderlyingType(pd.PropertyType) ?? pd.PropertyType;

            var editorAttr = pd.Attributes.OfType<EditorAttribute>().FirstOrDefault();
            Type editorType = editorAttr == null ? null : Type.GetType(editorAttr.EditorTypeName);
            if (editorType != null && typeof(ITypeEditor).IsAssignableFrom(editorType))
            {
                var item = new PropertyItem { IsReadOnly = readOnly };
                BindingOperations.SetBinding(item, PropertyItem.ValueProperty, Bind(obj, pd, readOnly));
                return ((ITypeEditor)Activator.CreateInstance(editorType)).ResolveEditor(item);
            }

            var itemsAttr = pd.Attributes.OfType<ItemsSourceAttribute>().FirstOrDefault();
            if (itemsAttr != null)
            {
                var combo = new ComboBox
                {
                    ItemsSource = ((IItemsSource)Activator.CreateInstance(itemsAttr.Type)).GetValues(),
                    DisplayMemberPath = "DisplayName",
                    SelectedValuePath = "Value",
                    IsEnabled = !readOnly,
                };
                combo.SetBinding(Selector.SelectedValueProperty, Bind(obj, pd, readOnly));
                return combo;
            }
            if (type == typeof(bool))
            {
                var check = new CheckBox { IsEnabled = !readOnly, VerticalAlignment = VerticalAlignment.Center };
                check.SetBinding(ToggleButton.IsCheckedProperty, Bind(obj, pd, readOnly));
                return check;
            }
            if (type.IsEnum)
            {
                var combo = new ComboBox { ItemsSource = Enum.GetValues(type), IsEnabled = !readOnly };
                combo.SetBinding(Selector.SelectedItemProperty, Bind(obj, pd, readOnly));
                return combo;
            }
            // Every remaining type, numbers and dates included, gets a plain TextBox in this stub,
            // whereas the toolkit gives numeric and date types their own up-down editors.
            var text = new TextBox { IsReadOnly = readOnly };
            var binding = Bind(obj, pd, readOnly);
            binding.UpdateSourceTrigger = UpdateSourceTrigger.LostFocus;
            text.SetBinding(TextBox.TextProperty, binding);
            return text;
        }

        private static Binding Bind(object obj, PropertyDescriptor pd, bool readOnly)
        {
            return new Binding { Source = obj, Path = new PropertyPath(pd.Name), Mode = readOnly ? BindingMode.OneWay : BindingMode.TwoWay };
        }
    }
}
