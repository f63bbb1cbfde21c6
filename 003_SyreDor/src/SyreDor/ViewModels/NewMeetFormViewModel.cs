/*
 * Backs a popup that asks for a new meet name and whether to import competitors from the last
 * meet. ButtonsCommand enables "Ok" only for a non-empty name that contains no characters invalid
 * in a file name. Both buttons null the command delegates and close the popup, and "Cancel" first
 * empties the name.
 */
using System;
using System.ComponentModel;
using System.IO;
using DradeZa.Drc.DataDirectAcces;
using SyreDor.Class;
using DradeZa.Wpf.Framework.ViewModel;
using DradeZa.Wpf.Framework.Commanding;
using DradeZa.Quantum.UILib.Helpers;

namespace SyreDor.ViewModels
{
    public class NewMeetFormViewModel : ViewModelBase, INotifyPropertyChanged
    {
        public NewMeetFormViewModel()
        {
            // In the designer neither the name wrapper nor the command is created.
            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }
            ExtendedConstructor();
        }

        private void ExtendedConstructor()
        {
            this.NewMeetName = new CustomDataWrapper<string>();
            this.ButtonsCommand = new StCommand { CanExecuteDelegate = CanOnButtons, ExecuteDelegate = OnButtons };
        }

        #region Binding properties
        public CustomDataWrapper<string> NewMeetName { get; private set; }
        /// <summary>
        /// Plain auto-property: setting it raises no PropertyChanged from this class.
        /// </summary>
        public bool ImportCompetitorFromLastMeet { get; set; }
        #endregion

        #region Commands
        public StCommand ButtonsCommand { get; private set; }
        #endregion

        private bool CanOnButtons(object obj)
        {
            var parameter = obj as string;
            switch (parameter)
            {
                case "Ok":
                    // A null or empty name disables "Ok".
                    if (string.IsNullOrEmpty(this.NewMeetName.Value))
                    {
                        return false;
                    }
                    // Any character from Path.GetInvalidFileNameChars, such as '/', also disables
                    // "Ok".
                    if (this.NewMeetName.Value.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                    {
                        return false;
                    }
                    break;
                case "Cancel":
                    break;
            }
            return true;
        }

        private void OnButtons(object obj)
        {
            var parameter = obj as string;
            switch (parameter)
            {
                case "Ok":
                    {
                        // clear our commands
                        this.ButtonsCommand.CanExecuteDelegate = null;
                        this.ButtonsCommand.ExecuteDelegate = null;

                        AQPopupsAccess.Instance.CloseMyself(this);

                        break;
                    }
                case "Cancel":
                    {
                        // Cancel leaves the name empty, while Ok keeps the typed name after
                        // closing.
                        this.NewMeetName.Value = "";
                        // clear our commands
                        this.ButtonsCommand.CanExecuteDelegate = null;
                        this.ButtonsCommand.ExecuteDelegate = null;

                        AQPopupsAccess.Instance.CloseMyself(this);
                        break;
                    }
            }
        }

    }
}
