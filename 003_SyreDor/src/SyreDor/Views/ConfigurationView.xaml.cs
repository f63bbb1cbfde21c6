/*
 * Builds the configuration view and, except in the designer, binds it to a newly created
 * ConfigurationViewModel.
 */
using DradeZa.Quantum.UILib.Helpers;
using SyreDor.ViewModels;
using DradeZa.Quantum.UILib.Class;
using DradeZa.Wpf.Framework.UI;

namespace SyreDor.Views
{
    /// <summary>
    /// Logique d'interaction pour ConfigurationView.xaml
    /// </summary>
    public partial class ConfigurationView : StUserControl
    {
        public ConfigurationView()
        {
            this.InitializeComponent();

            // Returning here in design mode keeps the designer from constructing the view model.
            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }

            this.DataContext = new ConfigurationViewModel();
        }
    }
}
