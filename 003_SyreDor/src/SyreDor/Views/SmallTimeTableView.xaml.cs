using DradeZa.Quantum.UILib.Helpers;
using SyreDor.ViewModels;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Quantum.UILib.Class;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace SyreDor.Views
{
    /// <summary>
    /// Interaction logic for SmallTimeTableView.xaml
    /// </summary>
    public partial class SmallTimeTableView : StUserControl
    {
        public SmallTimeTableView()
        {
            this.InitializeComponent();

            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }

            this.DataContext = new TimeTableViewModel();
            Misc.AddToDictionnary("SmallTimeTableView", this);
        }

        /// <summary>
        /// The race and heat menus are built on each read, so the menu reads them again each time
        /// it opens.
        /// </summary>
        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            BindingOperations.GetBindingExpression((ContextMenu)sender, ItemsControl.ItemsSourceProperty)?.UpdateTarget();
        }
    }
}
