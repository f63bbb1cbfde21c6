/*
 * Attached property that, once set to true on a ListView, scrolls the current selection into view
 * each time the selection changes. Setting the property runs the change callback, which adds the
 * static selection handler for true and removes it for false. Because the handler is one static
 * method, adding and removing always refer to the same delegate.
 */
using System.Windows;
using System.Windows.Controls;

namespace SyreDor.AttachedBehaviors {
    public class ListViewBehavior {

        /// <summary>
        /// The default is false, so the callback runs only when the property is first set to true.
        /// </summary>
        public static readonly DependencyProperty AutoScrollIntoViewProperty =
        DependencyProperty.RegisterAttached("AutoScrollIntoView", typeof(bool),
        typeof(ListViewBehavior), new UIPropertyMetadata(false,
        new PropertyChangedCallback(OnAutoScrollIntoViewWhenSelectionChanged)));

        public static bool GetAutoScrollIntoView(ListView lv) {
            return (bool)lv.GetValue(AutoScrollIntoViewProperty);
        }

        public static void SetAutoScrollIntoView(ListView lv, bool value) {
            lv.SetValue(AutoScrollIntoViewProperty, value);
        }

        private static void OnAutoScrollIntoViewWhenSelectionChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e) {
            ListView listView = depObj as ListView;
            if (listView == null)
                return;
            // An unset or cleared value does not pass this type test, and nothing is changed.
            if (!(e.NewValue is bool))
                return;

            if ((bool)e.NewValue) {
                listView.SelectionChanged += OnListViewSelectionChanged;
            } else {
                listView.SelectionChanged -= OnListViewSelectionChanged;
            }
        }

        /// <summary>
        /// The RoutedEventArgs parameter lets this method serve as a SelectionChanged handler.
        /// </summary>
        private static void OnListViewSelectionChanged(object sender, System.Windows.RoutedEventArgs e) {
            // Only react to the SelectionChanged event raised by the ListView.
            // Ignore if this event was raised by a child element, such as a ToolTip.
            if (sender != e.OriginalSource)
                return;

            ListView listview = e.OriginalSource as ListView;
            // When the selection is cleared, SelectedItem is null and the list does not scroll.
            if ((listview != null) && (listview.SelectedItem != null))
                listview.ScrollIntoView(listview.SelectedItem);
        }
    }
}
