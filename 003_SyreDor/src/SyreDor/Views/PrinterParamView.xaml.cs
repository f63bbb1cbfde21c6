/*
 * Builds the printer parameters view and, except in the designer, binds it to a new
 * PrinterParamViewModel.
 */
using DradeZa.Quantum.UILib.Helpers;
using SyreDor.ViewModels;
using DradeZa.Quantum.UILib.Class;
using DradeZa.Wpf.Framework.UI;

namespace SyreDor.Views
{
    /// <summary>
    /// Logique d'interaction pour PrinterParamView.xaml
    /// </summary>
    public partial class PrinterParamView : StUserControl
    {
        public PrinterParamView()
        {
            this.InitializeComponent();

            // Design mode returns before the view model exists, so no PrinterParamViewModel is
            // created there.
            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }

            this.DataContext = new PrinterParamViewModel();
        }
    }
}
