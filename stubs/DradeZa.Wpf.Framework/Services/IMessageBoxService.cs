// Stand-in for the maker's message box service of DradeZa.Wpf.Framework.Services (not to be had).
namespace DradeZa.Wpf.Framework.Services
{
    public enum CustomDialogButtons
    {
        YesNo
    }

    public enum CustomDialogIcons
    {
        None,
        Warning
    }

    public enum CustomDialogResults
    {
        OK,
        Yes,
        No
    }

    public interface IMessageBoxService
    {
        void ShowError(string message);

        void ShowWarning(string message);

        void ShowInformation(string message);

        /// <summary>
        /// Shows the message, formatted with args when given, and returns the answer;
        /// defaultResult is the button preselected.
        /// </summary>
        CustomDialogResults Show(string message, object[] args, string caption, CustomDialogButtons buttons, CustomDialogIcons icon, CustomDialogResults defaultResult);
    }
}
