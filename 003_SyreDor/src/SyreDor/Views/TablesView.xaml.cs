/*
 * Builds the tables view and, except in the designer, binds it to a new TablesViewModel rather
 * than the AllTablesViewModel used by the individual table views.
 */
using DradeZa.Quantum.UILib.Helpers;
using SyreDor.ViewModels;
using DradeZa.Quantum.UILib.Class;
using DradeZa.Wpf.Framework.UI;

namespace SyreDor.Views
{
    /// <summary>
    /// Interaction logic for TablesView.xaml
    /// </summary>
    public partial class TablesView : StUserControl
    {
        public TablesView()
        {
            this.InitializeComponent();

            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }

            this.DataContext = new TablesViewModel();
        }
    }
}
