/*
 * Builds VersionView and, at run time, binds it to a new VersionViewModel as its DataContext.
 */
using DradeZa.Quantum.UILib.Helpers;
using SyreDor.ViewModels;
using DradeZa.Quantum.UILib.Class;
using DradeZa.Wpf.Framework.UI;

namespace SyreDor.Views
{
    /// <summary>
    /// Logique d'interaction pour VersionView.xaml
    /// </summary>
    public partial class VersionView : StUserControl
    {
        public VersionView()
        {
            InitializeComponent();

            // Design mode stops here, so no VersionViewModel is created in the designer.
            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }

            this.DataContext = new VersionViewModel();
        }
    }
}
