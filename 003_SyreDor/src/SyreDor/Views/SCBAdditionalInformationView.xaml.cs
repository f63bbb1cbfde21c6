/*
 * Code-behind of a window that, outside the designer, takes a new
 * SCBAdditionalInformationViewModel as data context. Its Window_KeyDown passes each key event,
 * with that data context, to KeyboardAcceleratorManagerForOneView.Instance. In the designer no
 * view model is set.
 */
using DradeZa.Quantum.UILib.Helpers;
using SyreDor.ViewModels;
using DradeZa.Quantum.UILib.BaseView;
using System.Windows;
using System.Windows.Input;

namespace SyreDor.Views
{
    /// <summary>
    /// Interaction logic for SCBAdditionalInformationView.xaml
    /// </summary>
    public partial class SCBAdditionalInformationView : Window
    {
        public SCBAdditionalInformationView()
        {
            this.InitializeComponent();

            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }

            this.DataContext = new SCBAdditionalInformationViewModel();
        }

        public void Window_KeyDown(object sender, KeyEventArgs e)
        {
            KeyboardAcceleratorManagerForOneView.Instance.LocalWindowChronoKeyDown(this.DataContext, e);
        }
    }
}
