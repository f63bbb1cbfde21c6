/*
 * Builds SynchroView and, outside design mode, binds it to a new SynchroViewModel.
 */
using DradeZa.Quantum.UILib.Helpers;
using SyreDor.ViewModels;
using DradeZa.Quantum.UILib.Class;
using DradeZa.Wpf.Framework.UI;

namespace SyreDor.Views
{
    /// <summary>
    /// Logique d'interaction pour SynchroView.xaml
    /// </summary>
    public partial class SynchroView : StUserControl
    {
        public SynchroView()
        {
            this.InitializeComponent();

            // In design mode the constructor ends after InitializeComponent and leaves DataContext
            // unset.
            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }

            this.DataContext = new SynchroViewModel();
        }
    }
}
