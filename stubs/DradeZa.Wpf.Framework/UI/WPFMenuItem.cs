// Stand-in for the maker's DradeZa.Wpf.Framework.UI.WPFMenuItem (not to be had):
// one entry of the context menus the view models build; a null header is a separator.
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace DradeZa.Wpf.Framework.UI
{
    public class WPFMenuItem
    {
        public WPFMenuItem(string header)
        {
            Header = header;
            Children = new ObservableCollection<WPFMenuItem>();
        }

        public string Header { get; private set; }

        public ICommand Command { get; set; }

        public string CommandParameter { get; set; }

        public string IconUrl { get; set; }

        public ObservableCollection<WPFMenuItem> Children { get; private set; }
    }
}
