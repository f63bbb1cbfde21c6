/*
 * Code-behind for the pool test view: outside the designer it sets a new PoolTestViewModel as
 * DataContext and adds itself under the key "PoolTestView".
 */
using DradeZa.Quantum.UILib.Helpers;
using SyreDor.ViewModels;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Quantum.UILib.Class;
using DradeZa.Wpf.Framework.UI;


namespace SyreDor.Views
{
    /// <summary>
    /// Interaction logic for PoolTestView.xaml
    /// </summary>
    public partial class PoolTestView : StUserControl
    {
        public PoolTestView()
        {
            InitializeComponent();

            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }

            this.DataContext = new PoolTestViewModel();
            Misc.AddToDictionnary("PoolTestView", this);
        }
    }
}
