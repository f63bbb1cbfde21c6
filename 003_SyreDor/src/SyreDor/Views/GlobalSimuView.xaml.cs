/*
 * Hosts the simulation setup view: outside the designer it creates a SimuConfigViewModel as its
 * data context. Its key handler passes each key press, together with that data context, to the
 * shared keyboard accelerator manager.
 */
using DradeZa.Quantum.UILib.Helpers;
using SyreDor.ViewModels;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Quantum.UILib.Class;
using System.Windows.Input;

namespace SyreDor.Views
{
    /// <summary>
    /// Interaction logic for GlobalSimuView.xaml
    /// </summary>
    public partial class GlobalSimuView : StUserControl
    {
        public GlobalSimuView()
        {
            this.InitializeComponent();

            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }

            this.DataContext = new SimuConfigViewModel();
        }

        public void Window_KeyDown(object sender, KeyEventArgs e)
        {
            KeyboardAcceleratorManagerForOneView.Instance.LocalWindowChronoKeyDown(this.DataContext, e);
        }
    }
}
