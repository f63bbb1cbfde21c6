using DradeZa.Quantum.UILib.Helpers;
using SyreDor.ViewModels;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Quantum.UILib.Class;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace SyreDor.Views
{
    /// <summary>
    /// Interaction logic for TimingView.xaml
    /// </summary>
    public partial class TimingView : StUserControl
    {
        public TimingView()
        {
            this.InitializeComponent();

            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }

            this.DataContext = new TimingViewModel();
            Misc.AddToDictionnary("TimingView", this);
        }

        public void Window_KeyDown(object sender, KeyEventArgs e)
        {
            KeyboardAcceleratorManagerForOneView.Instance.LocalWindowChronoKeyDown(this.DataContext, e);
        }

        /// <summary>
        /// The lane menu is built on each read from the lane status and the heat's active side, so
        /// the menu reads it again each time it opens.
        /// </summary>
        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            BindingOperations.GetBindingExpression((ContextMenu)sender, ItemsControl.ItemsSourceProperty)?.UpdateTarget();
        }
    }
}
