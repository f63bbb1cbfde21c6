/*
 * Serves as an Xceed PropertyGrid editor that sets a string property to "1" or "0" from Start and
 * Stop buttons. ResolveEditor binds Value to the grid's property item, so a click writes through
 * to that property. The Start button stays highlighted green until Stop is pressed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace SyreDor.Views.Configuration.IOSetup
{

    /// <summary>
    /// Interaction logic for IOParamsTestStartStopView.xaml
    /// </summary>
    public partial class IOParamsTestStartStopView : UserControl, ITypeEditor
    {
        /// <summary>
        /// Defaults to null and binds two-way unless ResolveEditor sets up a one-way binding.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(String), typeof(IOParamsTestStartStopView), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public IOParamsTestStartStopView()
        {
            this.InitializeComponent();
            // Captured after InitializeComponent, when the buttons exist, so both handlers can
            // restore the original look.
            defaultBack = StartButton.Background;
        }

        public String Value
        {
            get { return (String)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        Brush defaultBack;

        /// <summary>
        /// Resolves the <see cref="FrameworkElement"/> to use for editing.
        /// </summary>
        /// <param name="propertyItem">The <see cref="PropertyItem"/> to edit.</param>
        /// <returns>A <see cref="FrameworkElement"/> used to edit the property value.</returns>
        public FrameworkElement ResolveEditor(PropertyItem propertyItem)
        {
            var binding = new System.Windows.Data.Binding("Value");
            binding.Source = propertyItem;
            // Read-only items are bound one-way, so the grid value is shown but not written back.
            binding.Mode = propertyItem.IsReadOnly ? System.Windows.Data.BindingMode.OneWay : System.Windows.Data.BindingMode.TwoWay;
            System.Windows.Data.BindingOperations.SetBinding(this, ValueProperty, binding);
            // Returns this control itself, so each instance edits one property.
            return this;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            this.Value = "1";
            this.StartButton.Background = Brushes.LightGreen;
            this.StopButton.Background = defaultBack;
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            this.Value = "0";
            this.StopButton.Background = defaultBack;
            this.StartButton.Background = defaultBack;
        }
    }
}
