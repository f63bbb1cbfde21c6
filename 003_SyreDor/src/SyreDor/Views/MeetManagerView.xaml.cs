/*
 * Hosts the meet manager view over a new MeetManagerViewModel and registers itself with Misc as
 * "MeetManagerView". Key presses go to the shared keyboard accelerator manager, and list selection
 * changes are copied into the view model's SelectedMeets.
 */
using DradeZa.Quantum.UILib.Helpers;
using SyreDor.ViewModels;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Quantum.UILib.Class;
using System.Windows.Controls;
using System.Windows.Input;

namespace SyreDor.Views
{
    /// <summary>
    /// Interaction logic for MeetManagerView.xaml
    /// </summary>
    public partial class MeetManagerView : StUserControl
    {
        public MeetManagerView()
        {
            this.InitializeComponent();

            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }

            this.DataContext = new MeetManagerViewModel();
            Misc.AddToDictionnary("MeetManagerView", this);
        }

        public void Window_KeyDown(object sender, KeyEventArgs e)
        {
            KeyboardAcceleratorManagerForOneView.Instance.LocalWindowChronoKeyDown(this.DataContext, e);
        }

        /// <summary>
        /// Keeps the view model's SelectedMeets in step with the list's multiple selection, which
        /// the Delete button works on.
        /// </summary>
        private void MeetsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var vm = this.DataContext as MeetManagerViewModel;
            if (vm == null)
            {
                return;
            }

            // Only the event's removed and added items are applied, and SelectedMeets is never
            // rebuilt from the list. Each item is cast to Meet, so an item of any other type
            // throws InvalidCastException.
            foreach (Meet meet in e.RemovedItems)
            {
                vm.SelectedMeets.Remove(meet);
            }

            foreach (Meet meet in e.AddedItems)
            {
                vm.SelectedMeets.Add(meet);
            }
        }
    }
}
