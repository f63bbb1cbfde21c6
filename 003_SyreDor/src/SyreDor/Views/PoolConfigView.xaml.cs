/*
 * Builds the pool configuration view, and at run time it binds a new PoolConfigViewModel and hands
 * itself to Misc under "PoolConfigView".
 */
using DradeZa.Quantum.UILib.Helpers;
using SyreDor.ViewModels;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Quantum.UILib.Class;
using DradeZa.Wpf.Framework.UI;
using System.Windows.Controls;
using System.Windows.Input;

namespace SyreDor.Views
{
    /// <summary>
    /// Interaction logic for PoolConfigView.xaml
    /// </summary>
    public partial class PoolConfigView : StUserControl
    {
        public PoolConfigView()
        {
            this.InitializeComponent();

            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }

            this.DataContext = new PoolConfigViewModel();
            Misc.AddToDictionnary("PoolConfigView", this);
        }

        /// <summary>
        /// Passes the view model set in the constructor along with the key event, but in design
        /// mode that DataContext was never assigned.
        /// </summary>
        public void Window_KeyDown(object sender, KeyEventArgs e)
        {
            KeyboardAcceleratorManagerForOneView.Instance.LocalWindowChronoKeyDown(this.DataContext, e);
        }

    }
}
