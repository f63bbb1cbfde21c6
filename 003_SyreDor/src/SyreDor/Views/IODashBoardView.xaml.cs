/*
 * Builds the IO dashboard view, binds it to a new IODashBoardViewModel and, outside design mode,
 * hands this instance to Misc under the key "IODashBoardView".
 */
using DradeZa.Quantum.UILib.Helpers;
using SyreDor.ViewModels;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Quantum.UILib.Class;
using DradeZa.Wpf.Framework.UI;
using System.Windows.Controls;

namespace SyreDor.Views
{
    /// <summary>
    /// Interaction logic for IODashBoardView.xaml
    /// </summary>
    public partial class IODashBoardView : StUserControl
    {
        public IODashBoardView()
        {
            this.InitializeComponent();

            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }

            this.DataContext = new IODashBoardViewModel();
            // This runs after DataContext is set, so the instance handed over already carries its
            // view model.
            Misc.AddToDictionnary("IODashBoardView", this);
        }
    }
}
