/*
 * Opens the time edit window with a new EditTimeViewModel as data context and registers the window
 * with Misc under "EditTimeView". In the designer the constructor stops after InitializeComponent,
 * so neither step happens.
 */
using DradeZa.Quantum.UILib.Helpers;
using SyreDor.ViewModels;
using DradeZa.Quantum.UILib.BaseView;
using System.Windows;

namespace SyreDor.Views
{
    /// <summary>
    /// Interaction logic for EditTimeView.xaml
    /// </summary>
    public partial class EditTimeView : Window
    {
        public EditTimeView()
        {
            this.InitializeComponent();

            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }

            this.DataContext = new EditTimeViewModel();
            Misc.AddToDictionnary("EditTimeView", this);
        }
    }
}
