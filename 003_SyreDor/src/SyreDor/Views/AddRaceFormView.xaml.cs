using DradeZa.Quantum.UILib.Helpers;
namespace SyreDor.Views
{
    using DradeZa.Quantum.UILib;
    using DradeZa.Quantum.UILib.BaseControl;
    using DradeZa.Wpf.Framework.UI;
    using System.Windows;
    using SyreDor.ViewModels;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for AddRaceFormView.xaml
    /// </summary>
    public partial class AddRaceFormView : Window
    {
        public AddRaceFormView()
        {
            // The DataContext should only be defined when not in the Design Mode of Visual Studio.
            // It is not important for Visual Studio to have a DataContext, it just shows some issues that should not appear during runtime.
            this.InitializeComponent();
            if (!DesignModeHelper.IsInDesignModeStatic)
            {
                // Each window gets a new view model, so values entered in an earlier dialog never
                // carry over into the next one opened.
                this.DataContext = new AddRaceFormViewModel();
            }
        }
    }
}
