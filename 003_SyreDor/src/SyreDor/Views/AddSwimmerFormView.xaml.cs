using DradeZa.Quantum.UILib.Helpers;
using SyreDor.ViewModels;
using System.Windows;

namespace SyreDor.Views
{
    /// <summary>
    /// Interaction logic for AddSwimmerFormView.xaml
    /// </summary>
    public partial class AddSwimmerFormView : Window
    {
        public AddSwimmerFormView()
        {
            this.InitializeComponent();

            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }

            AddSwimmerFormViewModel vm = new AddSwimmerFormViewModel();
            // "Search" sets IsSearchTextFocused to put the cursor back in the search box.
            vm.IsSearchTextFocused.PropertyChanged += (s, a) =>
            {
                if (vm.IsSearchTextFocused.Value)
                    tbSearch.Focus();
            };
            this.DataContext = vm;
        }
    }
}
