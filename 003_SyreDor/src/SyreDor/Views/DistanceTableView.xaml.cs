/*
 * Builds the distance table view and, at run time, binds it to a new AllTablesViewModel.
 */
using DradeZa.Quantum.UILib.Helpers;
using SyreDor.ViewModels;
using DradeZa.Quantum.UILib.Class;
using DradeZa.Wpf.Framework.UI;

namespace SyreDor.Views
{
    /// <summary>
    /// Interaction logic for DistanceTableView.xaml
    /// </summary>
    public partial class DistanceTableView : StUserControl
    {
        public DistanceTableView()
        {
            this.InitializeComponent();

            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }

            // Each view gets its own instance, and the other table views create separate ones.
            this.DataContext = new AllTablesViewModel();
        }
    }
}
