/*
 * Code-behind of a window that, outside the designer, gets a new SCBPodiumViewModel as data
 * context. Window_KeyDown forwards each key event, together with that data context, to
 * KeyboardAcceleratorManagerForOneView.Instance.
 */
using DradeZa.Quantum.UILib.Helpers;
using SyreDor.ViewModels;
using DradeZa.Quantum.UILib.BaseView;
using System.Windows;
using System.Windows.Input;

namespace SyreDor.Views
{
    /// <summary>
    /// Interaction logic for SCBPodiumView.xaml
    /// </summary>
    public partial class SCBPodiumView : Window
    {
        public SCBPodiumView()
        {
            this.InitializeComponent();

            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }

            this.DataContext = new SCBPodiumViewModel();
        }

        public void Window_KeyDown(object sender, KeyEventArgs e)
        {
            KeyboardAcceleratorManagerForOneView.Instance.LocalWindowChronoKeyDown(this.DataContext, e);
        }
    }
}
