/*
 * Builds the timer configuration view and, at run time, binds it to a new TimerConfigViewModel.
 */
using DradeZa.Quantum.UILib.Helpers;
using SyreDor.ViewModels;
using DradeZa.Quantum.UILib.Class;
using DradeZa.Wpf.Framework.UI;

namespace SyreDor.Views
{
    /// <summary>
    /// Logique d'interaction pour TimerConfigView.xaml
    /// </summary>
    public partial class TimerConfigView : StUserControl
    {

        public TimerConfigView()
        {
            this.InitializeComponent();

            // Returning here keeps the designer from constructing the view model.
            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }

            this.DataContext = new TimerConfigViewModel();
        }
    }
}
