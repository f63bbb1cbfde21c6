// Stand-in for the maker's WPF message box service (not to be had): System.Windows.MessageBox.
using System.Windows;

namespace DradeZa.Wpf.Framework.Services
{
    internal sealed class MessageBoxService : IMessageBoxService
    {
        public void ShowError(string message)
        {
            MessageBox.Show(message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public void ShowWarning(string message)
        {
            MessageBox.Show(message, "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        public void ShowInformation(string message)
        {
            MessageBox.Show(message, "Information", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public CustomDialogResults Show(string message, object[] args, string caption, CustomDialogButtons buttons, CustomDialogIcons icon, CustomDialogResults defaultResult)
        {
            string text = args == null ? message : string.Format(message, args);
            MessageBoxImage image = icon == CustomDialogIcons.Warning ? MessageBoxImage.Warning : MessageBoxImage.None;
            MessageBoxResult preselected = defaultResult == CustomDialogResults.No ? MessageBoxResult.No : MessageBoxResult.Yes;
            MessageBoxResult result = MessageBox.Show(text, caption, MessageBoxButton.YesNo, image, preselected);
            return result == MessageBoxResult.Yes ? CustomDialogResults.Yes : CustomDialogResults.No;
        }
    }
}
