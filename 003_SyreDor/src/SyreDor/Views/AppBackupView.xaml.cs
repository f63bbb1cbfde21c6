using System.Windows.Controls;

namespace SyreDor.Views
{
    /// <summary>
    /// Logique d'interaction pour AppBackupView.xaml
    /// </summary>
    public partial class AppBackupView : UserControl
    {
        /// <summary>Constructor</summary>
        public AppBackupView()
        {
            // AppBackupView has no code-behind logic and sets no DataContext, so its bindings
            // resolve against whatever DataContext it inherits.
            this.InitializeComponent();
        }
    }
}
