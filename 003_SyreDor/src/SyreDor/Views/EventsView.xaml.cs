/*
 * Code-behind for the events view. Outside design mode it sets a new EventsViewModel as
 * DataContext and adds itself under the key "EventsView". Key presses are forwarded to the shared
 * keyboard accelerator manager together with that view model.
 */
using DradeZa.Quantum.UILib.Helpers;
using System.Windows.Input;
using SyreDor.ViewModels;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Quantum.UILib.Class;
using DradeZa.Wpf.Framework.UI;

namespace SyreDor.Views
{
    /// <summary>
    /// Interaction logic for EventsView.xaml
    /// </summary>
    public partial class EventsView : StUserControl
    {
        public EventsView()
        {
            InitializeComponent();

            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }

            this.DataContext = new EventsViewModel();

            Misc.AddToDictionnary("EventsView", this);
        }

        public void Window_KeyDown(object sender, KeyEventArgs e)
        {
            KeyboardAcceleratorManagerForOneView.Instance.LocalWindowChronoKeyDown(this.DataContext, e);
        }

    }
}
