/*
 * Opens the pulse modify window with a new PulseModifyViewModel as data context and registers the
 * window with Misc under "PulseModifyView". In the designer only InitializeComponent runs.
 */
using DradeZa.Quantum.UILib.Helpers;
using SyreDor.ViewModels;
using DradeZa.Quantum.UILib.BaseView;
using System.Windows;

namespace SyreDor.Views
{
    /// <summary>
    /// Interaction logic for PulseModifyView.xaml
    /// </summary>
    public partial class PulseModifyView : Window
    {
        public PulseModifyView()
        {
            this.InitializeComponent();

            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }

            this.DataContext = new PulseModifyViewModel();
            Misc.AddToDictionnary("PulseModifyView", this);
        }
    }
}
