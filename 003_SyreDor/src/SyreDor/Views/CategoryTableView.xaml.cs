/*
 * Builds the category table view and, at run time, binds it to a new AllTablesViewModel of its
 * own.
 */
using DradeZa.Quantum.UILib.Helpers;
using DradeZa.Quantum.UILib.Class;
using DradeZa.Wpf.Framework.UI;
using SyreDor.ViewModels;

namespace SyreDor.Views
{
    /// <summary>
    /// Interaction logic for CategoryTableView.xaml
    /// </summary>
    public partial class CategoryTableView : StUserControl
    {
        public CategoryTableView()
        {
            this.InitializeComponent();

            // In the designer the constructor returns early and leaves DataContext unset.
            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }

            this.DataContext = new AllTablesViewModel();
        }
    }
}
