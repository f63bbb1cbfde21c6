/*
 * Opens the race parameters form with a new EditRaceParametersFormViewModel as its data context.
 * In the designer the constructor stops after InitializeComponent, so no view model is built.
 */
using DradeZa.Quantum.UILib.Helpers;
using SyreDor.ViewModels;
using System.Windows;

namespace SyreDor.Views
{
    /// <summary>
    /// Interaction logic for EditRaceParametersFormView.xaml
    /// </summary>
    public partial class EditRaceParametersFormView : Window
    {
        public EditRaceParametersFormView()
        {
            this.InitializeComponent();

            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }

            this.DataContext = new EditRaceParametersFormViewModel();
        }
    }
}
