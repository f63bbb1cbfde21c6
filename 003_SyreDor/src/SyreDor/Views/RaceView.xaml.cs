/*
 * Code-behind of a user control that, outside the designer, takes a new RaceViewModel as data
 * context and passes itself to Misc.AddToDictionnary under the key "RaceView"; in the designer it
 * does neither.
 */
using DradeZa.Quantum.UILib.Helpers;
using SyreDor.ViewModels;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Quantum.UILib.Class;

namespace SyreDor.Views
{
    /// <summary>
    /// Interaction logic for RaceView.xaml
    /// </summary>
    public partial class RaceView : StUserControl
    {
        public RaceView()
        {
            this.InitializeComponent();

            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }

            this.DataContext = new RaceViewModel();
            Misc.AddToDictionnary("RaceView", this);
        }
    }
}
