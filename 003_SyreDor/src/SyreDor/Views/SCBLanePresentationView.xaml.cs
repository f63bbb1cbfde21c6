/*
 * Code-behind of a window whose constructor, unless running in the designer, gives it a new
 * SCBLanePresentationViewModel as data context. Its Window_KeyDown hands key events and that data
 * context to KeyboardAcceleratorManagerForOneView.Instance.
 */
using DradeZa.Quantum.UILib.Helpers;
using SyreDor.ViewModels;
using DradeZa.Quantum.UILib.BaseView;
using System.Windows;
using System.Windows.Input;

namespace SyreDor.Views
{
    /// <summary>
    /// Interaction logic for SCBLanePresentationView.xaml
    /// </summary>
    public partial class SCBLanePresentationView : Window
    {
        public SCBLanePresentationView()
        {
            this.InitializeComponent();

            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }

            this.DataContext = new SCBLanePresentationViewModel();
        }

        public void Window_KeyDown(object sender, KeyEventArgs e)
        {
            KeyboardAcceleratorManagerForOneView.Instance.LocalWindowChronoKeyDown(this.DataContext, e);
        }
    }
}
