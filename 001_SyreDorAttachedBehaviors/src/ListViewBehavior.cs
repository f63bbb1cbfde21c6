/*
 * Adds a WPF attached property for ListView that scrolls the selected item into view. Setting it
 * to true subscribes a handler to SelectionChanged, and setting it to false removes that handler.
 */
namespace SyreDor.AttachedBehaviors
{
    using System.Windows;
    using System.Windows.Controls;

    public class ListViewBehavior
    {
        /// <summary>
        /// The default is false, so the callback first runs when the value changes, such as when
        /// XAML sets it to true.
        /// </summary>
        public static readonly DependencyProperty AutoScrollIntoViewProperty = DependencyProperty.RegisterAttached("AutoScrollIntoView", typeof(bool), typeof(ListViewBehavior), new UIPropertyMetadata(false, OnAutoScrollIntoViewWhenSelectionChanged));

        public static bool GetAutoScrollIntoView(ListView lv)
        {
            return (bool)lv.GetValue(AutoScrollIntoViewProperty);
        }

        public static void SetAutoScrollIntoView(ListView lv, bool value)
        {
            lv.SetValue(AutoScrollIntoViewProperty, value);
        }

        private static void OnAutoScrollIntoViewWhenSelectionChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            if (!(depObj is ListView lv))
            {
                return;
            }

            if (!(e.NewValue is bool))
            {
                return;
            }

            if ((bool)e.NewValue)
            {
                lv.SelectionChanged += OnListViewSelectionChanged;
            }
            else
            {
                lv.SelectionChanged -= OnListViewSelectionChanged;
            }
        }

        private static void OnListViewSelectionChanged(object sender, RoutedEventArgs e)
        {
            // SelectionChanged bubbles, so a selector nested inside an item could raise it here.
            // Only events that the ListView itself raised are handled.
            if (sender != e.OriginalSource)
            {
                return;
            }

            // SelectedItem is null when the selection is cleared, which leaves nothing to scroll
            // to.
            if (e.OriginalSource is ListView lv && lv.SelectedItem != null)
            {
                lv.ScrollIntoView(lv.SelectedItem);
            }
        }
    }
}
