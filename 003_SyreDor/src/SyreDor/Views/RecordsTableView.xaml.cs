/*
 * Builds the records table view and, at run time, binds it to a new AllTablesViewModel, as the
 * other table views do.
 */
using DradeZa.Quantum.UILib.Helpers;
using SyreDor.ViewModels;
using DradeZa.Quantum.UILib.Class;
using DradeZa.Wpf.Framework.UI;

namespace SyreDor.Views
{
    /// <summary>
    /// Interaction logic for RecordsTableView.xaml
    /// </summary>
    public partial class RecordsTableView : StUserControl
    {
        public RecordsTableView()
        {
            this.InitializeComponent();

            // Returns early in the designer, before any view model is created.
            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }

            this.DataContext = new AllTablesViewModel();
        }
    }
}
