/*
 * Builds the round table view, and outside design mode it binds its own new AllTablesViewModel.
 */
using DradeZa.Quantum.UILib.Helpers;
using SyreDor.ViewModels;
using DradeZa.Quantum.UILib.Class;
using DradeZa.Wpf.Framework.UI;

namespace SyreDor.Views
{
    /// <summary>
    /// Interaction logic for RoundTableView.xaml
    /// </summary>
    public partial class RoundTableView : StUserControl
    {
        public RoundTableView()
        {
            this.InitializeComponent();

            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }

            // The same view model type backs the category, distance, records, status and style
            // table views, each with its own instance.
            this.DataContext = new AllTablesViewModel();
        }
    }
}
