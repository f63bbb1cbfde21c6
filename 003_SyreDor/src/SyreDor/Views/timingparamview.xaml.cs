/*
 * Builds TimingParamView and, outside the designer, binds it to a newly created
 * TimingParamViewModel.
 */
using DradeZa.Quantum.UILib.Helpers;
using SyreDor.ViewModels;
using DradeZa.Quantum.UILib.Class;
using DradeZa.Wpf.Framework.UI;

namespace SyreDor.Views
{
    /// <summary>
    /// Interaction logic for TimingParamView.xaml
    /// </summary>
    public partial class TimingParamView : StUserControl
    {
        public TimingParamView()
        {
            this.InitializeComponent();

            // InitializeComponent runs first, so the XAML content exists even when design mode
            // returns early.
            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }

            this.DataContext = new TimingParamViewModel();
        }
    }
}
