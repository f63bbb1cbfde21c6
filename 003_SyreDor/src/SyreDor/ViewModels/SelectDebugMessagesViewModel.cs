/*
 * Backs a popup for choosing debug messages. Its only data is the AQDebug singleton, exposed for
 * binding, plus one command for its buttons. The command is enabled for every parameter, but only
 * "Ok" acts: it clears the command's delegates and asks AQPopupsAccess to close this popup.
 */
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Quantum.UILib;
using DradeZa.Wpf.Framework.Commanding;
using DradeZa.Wpf.Framework.ViewModel;
using SyreDor.Class;
using SyreDor.DataAccess;
using System.Windows.Threading;
using SyreDor.Interfaces;
using DradeZa.Wpf.Framework;
using DradeZa.Quantum.UILib.Helpers;
using System.Windows;

namespace SyreDor.ViewModels
{
    public class SelectDebugMessagesViewModel : ViewModelBase
    {
        public StCommand ButtonsCommand { get; private set; }

        #region Constructors
        public SelectDebugMessagesViewModel()
        {
            // Detect if we are in design mode
            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }

            ExtendedConstructor();
        }

        private void ExtendedConstructor()
        {
            this.ButtonsCommand = new StCommand { CanExecuteDelegate = CanOnButtons, ExecuteDelegate = OnButtons };
        }
        #endregion

        /// <summary>
        /// Returns the shared instance on every read, so settings changed through this popup apply
        /// to the same object that the other view models send their debug and timer messages
        /// through.
        /// </summary>
        public AQDebug AQDebug
        {
            get { return AQDebugAccess.Instance; }
        }

        #region ButtonsCommand
        /// <summary>
        /// Always returns true; the named cases change nothing.
        /// </summary>
        private bool CanOnButtons(object o)
        {
            var ox = o as string;

            switch (ox)
            {
                case "Ok":
                    return true;
                case "Cancel":
                    return true;
            }
            return true;

        }

        private void OnButtons(object o)
        {
            var ox = o as string;

            switch (ox)
            {
                case "Ok":
                    // Clearing both delegates before closing detaches the command from this
                    // instance's methods.
                    this.ButtonsCommand.CanExecuteDelegate = null;
                    this.ButtonsCommand.ExecuteDelegate = null;
                    AQPopupsAccess.Instance.CloseMyself(this);
                    break;
            }
        }
        #endregion

    }
}
