/*
 * Builds the in-race configuration view from its XAML only, and unlike ConfigurationView its
 * constructor assigns no DataContext or view model.
 */
using SyreDor.ViewModels;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Quantum.UILib.Class;

namespace SyreDor.Views
{
    /// <summary>
    /// Logique d'interaction pour ConfigurationViewInRace.xaml
    /// </summary>
    public partial class ConfigurationViewInRace : StUserControl
    {
        public ConfigurationViewInRace()
        {
            this.InitializeComponent();
        }
    }
}
