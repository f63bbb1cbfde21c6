/*
 * Shows the laps timing grid over a new LapsTimingViewModel and registers itself with Misc as
 * "LapsTimingView". It binds each grid column's visibility to the view model, and forwards key
 * presses and grid events to the view model's commands wrapped in SCommandArgs.
 */
using DradeZa.Quantum.UILib.Helpers;
using SyreDor.ViewModels;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Quantum.UILib.Class;
using System;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace SyreDor.Views
{
    /// <summary>
    /// Interaction logic for LapsTimingView.xaml
    /// </summary>
    public partial class LapsTimingView : StUserControl
    {
        public LapsTimingView()
        {
            this.InitializeComponent();

            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }

            // The bindings below use this view model as their fixed Source; for example, column 2
            // binds to ColumnsVisibility[2]. They are set only once, so columns added later get no
            // binding and a later DataContext change does not move them.
            this.DataContext = new LapsTimingViewModel();
            Misc.AddToDictionnary("LapsTimingView", this);
            // The grid's columns stand in LapsHeadersEnum order, as ColumnsVisibility does.
            for (int i = 0; i < LapsViewDataGrid.Columns.Count; i++)
                BindingOperations.SetBinding(LapsViewDataGrid.Columns[i], DataGridColumn.VisibilityProperty, new Binding("ColumnsVisibility[" + i + "]") { Source = this.DataContext });
        }

        public void Window_KeyDown(object sender, KeyEventArgs e)
        {
            KeyboardAcceleratorManagerForOneView.Instance.LocalWindowChronoKeyDown(this.DataContext, e);
        }

        /// <summary>
        /// The grid events reach the view model's commands with the grid as sender.
        /// </summary>
        private void LapsViewDataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            (this.DataContext as LapsTimingViewModel)?.LapViewBeginningEdit.Execute(new SCommandArgs(sender, e, null));
        }

        /// <summary>
        /// The null-conditional call does nothing when the data context is not a
        /// LapsTimingViewModel, as in the designer; the command parameter is always null.
        /// </summary>
        private void LapsViewDataGrid_CurrentCellChanged(object sender, EventArgs e)
        {
            (this.DataContext as LapsTimingViewModel)?.LapViewCurrentCellChanged.Execute(new SCommandArgs(sender, e, null));
        }
    }
}
