/*
 * Builds the style table view, and outside the designer it binds a fresh AllTablesViewModel as its
 * DataContext.
 */
using DradeZa.Quantum.UILib.Helpers;
using SyreDor.ViewModels;
using DradeZa.Quantum.UILib.Class;
using DradeZa.Wpf.Framework.UI;

namespace SyreDor.Views
{
    /// <summary>
    /// Interaction logic for StyleTableView.xaml
    /// </summary>
    public partial class StyleTableView : StUserControl
    {
        public StyleTableView()
        {
            this.InitializeComponent();

            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }

            // Each construction of this view creates a new instance.
            this.DataContext = new AllTablesViewModel();
        }
    }
}
