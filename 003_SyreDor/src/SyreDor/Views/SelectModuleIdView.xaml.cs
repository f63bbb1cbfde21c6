/*
 * Code-behind of a window that, after InitializeComponent, takes a new SelectModuleIdViewModel as
 * data context unless it runs in the designer.
 */
using DradeZa.Quantum.UILib.Helpers;
using SyreDor.ViewModels;
using System.Windows;

namespace SyreDor.Views
{
    /// <summary>
    /// Interaction logic for SelectModuleIdView.xaml
    /// </summary>
    public partial class SelectModuleIdView : Window
    {
        public SelectModuleIdView()
        {
            this.InitializeComponent();

            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }

            this.DataContext = new SelectModuleIdViewModel();
        }
    }
}
