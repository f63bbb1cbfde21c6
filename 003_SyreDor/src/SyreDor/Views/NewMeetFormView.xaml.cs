/*
 * Opens the new meet form window with a fresh NewMeetFormViewModel as data context, except in the
 * designer, where the constructor stops after InitializeComponent.
 */
using DradeZa.Quantum.UILib.Helpers;
using SyreDor.ViewModels;
using System.Windows;

namespace SyreDor.Views
{
    /// <summary>
    /// Interaction logic for NewMeetFormView.xaml
    /// </summary>
    public partial class NewMeetFormView : Window
    {
        public NewMeetFormView()
        {
            this.InitializeComponent();

            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }

            this.DataContext = new NewMeetFormViewModel();
        }
    }
}
