/*
 * Registers this language management view under a name and builds its XAML. Outside the designer,
 * it also gets a new LanguageMgmtViewModel as its data context.
 */
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Quantum.UILib.Class;
using DradeZa.Quantum.UILib.Helpers;


namespace DradeZa.Quantum.UILib.GenericView
{
    /// <summary>
    /// Interaction logic for LanguageMgmtView.xaml
    /// </summary>
    public partial class LanguageMgmtView : StUserControl
    {
        public LanguageMgmtView()
        {
            Misc.AddToDictionnary("LanguageMgmtView", this);
            InitializeComponent();

            // The designer stops here, so it never creates the view model.
            if (DesignModeHelper.IsInDesignModeStatic)
                return;


            this.DataContext = new LanguageMgmtViewModel();
        }
    }
}
