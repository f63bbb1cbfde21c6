/*
 * Builds the IO setup view and forwards its key events to
 * KeyboardAcceleratorManagerForOneView.Instance.
 */
using System.Windows.Input;
using SyreDor.ViewModels;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Quantum.UILib.Class;

namespace SyreDor.Views
{
    /// <summary>
    /// Interaction logic for IOSetupView.xaml
    /// </summary>
    public partial class IOSetupView : StUserControl
    {
        public IOSetupView()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// The constructor sets no DataContext, so the handler passes whatever DataContext the
        /// control holds when the key arrives, possibly null.
        /// </summary>
        public void Window_KeyDown(object sender, KeyEventArgs e)
        {
            KeyboardAcceleratorManagerForOneView.Instance.LocalWindowChronoKeyDown(this.DataContext, e);
        }
    }
}
