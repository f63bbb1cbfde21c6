/*
 * Closes the whole application as soon as this view is built. It registers itself, builds its
 * XAML, clears the two quit flags on StTimerShell and then calls Shutdown.
 */
using System.Windows.Controls;
using DradeZa.Drc;
using DradeZa.Quantum.UILib.Class;
using System.Windows;
using DradeZa.Quantum.Core;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Quantum.UILib.BaseControl;
using System.Windows.Threading;
using Application = System.Windows.Application;

namespace DradeZa.Quantum.UILib.GenericView
{
    /// <summary>
    /// Interaction logic for QuitView.xaml
    /// </summary>
    public partial class QuitView : StUserControl
    {
        public QuitView()
        {
            Misc.AddToDictionnary("QuitView", this);
            InitializeComponent();

            // Both flags are set false before Shutdown is called, so anything that reads them
            // while the application closes sees them cleared.
            StTimerShell.OnlyQuitWithMenu = false;
            StTimerShell.AskBeforeQuit = false;

            Application.Current.Shutdown();
        }
    }
}
