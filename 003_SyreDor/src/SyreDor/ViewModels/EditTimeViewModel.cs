/*
 * Backs a popup for typing a single time, whose input mask depends on the contact kind (platform,
 * touch pad or start) and on the meet's timing precision. InitString picks the mask, and a handler
 * on TimeMask then selects and focuses the view's text box. On "Ok", FormatMyTimeString turns
 * digit-only text into an NN:NN:NN.NNNN string. That string is parsed into EditedTime at 1/100
 * precision, and the popup closes only when the parse succeeds. "Cancel" empties the text and
 * closes.
 */
using System;
using System.ComponentModel;
using System.Linq;
using DradeZa.Drc;
using SyreDor.Class;
using DradeZa.Wpf.Framework.ViewModel;
using DradeZa.Wpf.Framework.Commanding;
using SyreDor.Views;
using DradeZa.Quantum.UILib.BaseView;
using System.Windows.Controls;
using DradeZa.Quantum.UILib.Helpers;
using DradeZa.Drc.Data.QuantumAQ;
using System.Reflection;
using SyreDor.DataAccess;
using DradeZa.Drc.DataDirectAcces;

namespace SyreDor.ViewModels
{
    public class EditTimeViewModel : ViewModelBase, INotifyPropertyChanged
    {
        #region Constuctor
        public EditTimeViewModel()
        {
            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }
            // Skipped in the designer, which leaves the wrappers and ButtonsCommand null.
            ExtendedConstructor();
        }

        private void ExtendedConstructor()
        {
            this.EditedTimeStr = new CustomDataWrapper<string>();
            this.TimeStringLenght = new CustomDataWrapper<int>();
            this.TimeMask = new CustomDataWrapper<string>();

            // Starting text of the edit box until InitString's mask or the user replaces it.
            this.EditedTimeStr.Value = "mmssdc";

            // add a callback to a mask value that focus and set all on edit string when 
            // mask is changed. Convenince at first time editing
            this.TimeMask.PropertyChanged +=
                (s, a) =>
                {
                    EditTimeView view;
                    // The view is looked up by its type name in Misc's dictionary; when no
                    // EditTimeView is found the handler does nothing.
                    view = Misc.GetFromDictionnary(typeof(EditTimeView).Name) as EditTimeView;
                    if (view != null)
                    {
                        view.EditTimeWnd_Time.SelectAll();
                        view.EditTimeWnd_Time.Focus();
                    }
                };

            this.ButtonsCommand = new StCommand();
            this.ButtonsCommand.CanExecuteDelegate = CanOnButtons;
            this.ButtonsCommand.ExecuteDelegate = OnButtons;
        }
        #endregion

        #region Binding properties
        public CustomDataWrapper<string> EditedTimeStr { get; private set; }
        public CustomDataWrapper<int> TimeStringLenght { get; private set; }
        public CustomDataWrapper<string> TimeMask {get; private set; }
        #endregion

        #region Tiem edit parameters
        /// <summary>
        /// Public result for the caller, replaced only when "Ok" runs; it holds a parsed value only
        /// if FromString succeeded.
        /// </summary>
        public StTime EditedTime;
        #endregion

        #region Command
        public StCommand ButtonsCommand { get; private set; }
        #endregion

        #region Private methods
        /// <summary>
        /// "Ok" is enabled only when the formatted text parses into a 1/100-precision StTime. The
        /// parse runs on a throwaway instance, so EditedTime is untouched. "Cancel" and any other
        /// parameter are always enabled.
        /// </summary>
        private bool CanOnButtons(object obj)
        {
            var parameter = obj as string;
            switch (parameter)
            {
                case "Ok":
                    StTime edit_time = new StTime(StPrecision.One100Th);
                    string formatedTime = FormatMyTimeString(EditedTimeStr.Value);
                    return edit_time.FromString(formatedTime);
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
                    EditedTime = new StTime(StPrecision.One100Th);
                    // The formatted form replaces the bound text, so the normalised string stays
                    // in the box even when the parse below fails.
                    EditedTimeStr.Value  = FormatMyTimeString(EditedTimeStr.Value);

                    AQDebugAccess.Instance.TimerLogMessage(
                            "Cmd VM:{0} M:{1} Prm:{2} Time:{3}",
                            GetType().Name,
                            MethodBase.GetCurrentMethod().Name,
                            parameter,
                            EditedTimeStr.Value
                        );
                    // On a failed parse the delegates stay set and the popup stays open for
                    // another try.
                    if (EditedTime.FromString(EditedTimeStr.Value))
                    {
                        // clear our commands
                        this.ButtonsCommand.CanExecuteDelegate = null;
                        this.ButtonsCommand.ExecuteDelegate = null;
                        AQPopupsAccess.Instance.CloseMyself(this);
                    }
                    break;
                case "Cancel":
                    // Cancel leaves the bound text empty, while EditedTime keeps whatever it held
                    // before.
                    EditedTimeStr.Value = "";
                    AQDebugAccess.Instance.TimerLogMessage(
                            "Cmd VM:{0} M:{1} Prm:{2}",
                            GetType().Name,
                            MethodBase.GetCurrentMethod().Name,
                            parameter                            
                        );
                    // clear our commands
                    this.ButtonsCommand.CanExecuteDelegate = null;
                    this.ButtonsCommand.ExecuteDelegate = null;
                    AQPopupsAccess.Instance.CloseMyself(this);
                    break;
            }
        }

       
        /// <summary>
        /// Trims underscores from both ends first, then plus signs. A minus anywhere in the text
        /// sets a leading "-" prefix, though only minus signs at the ends are trimmed off.
        /// </summary>
        private string FormatMyTimeString(string str)
        {
            string modif = "";

            str = str.Trim(new char[] { '_' });         // 1rst do this
            str = str.Trim(new char[] { '+' });

            if (str.Contains("-"))
            {
                modif = "-";
                str = str.Trim(new char[] { '-' });
            }

            // Only text with no '.', ',' or ':' is reshaped. Zeros are appended by precision
            // (1/1000 adds one, 1/100 two, 1/10 three, any other none), then the text is
            // left-padded to ten and cut 2-2-2-4. Example at 1/100: "12345" becomes "1234500",
            // then "0001234500", giving "00:01:23.4500".
            if (str.IndexOfAny(new char[] { '.', ',', ':' }) == -1)
            {
                switch (DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.TimingParams.Precision)
                {
                    case "1/1000":
                        {
                            str = str + "0";
                            break;
                        }
                    case "1/100":
                        {
                            str = str + "00";
                            break;
                        }
                    case "1/10":
                        {
                            str = str + "000";
                            break;
                        }
                }
                // PadLeft only lengthens, so text longer than ten characters stays longer, and
                // Substring(6, 4) keeps characters 6 to 9 and drops the rest.
                str = str.PadLeft(10, '0');
                return string.Format("{4}{0}:{1}:{2}.{3}"
                                    , str.Substring(0, 2)
                                    , str.Substring(2, 2)
                                    , str.Substring(4, 2)
                                    , str.Substring(6, 4)
                                    , modif
                    );
            }
            // Text that already contains a separator is not reshaped; the current bound text is
            // returned unchanged.
            return EditedTimeStr.Value;
        }

        /// <summary>
        /// Stores the contact kind and sets TimeMask from it, which also fires the handler that
        /// selects and focuses the text box. A precision matching no case leaves the mask as it
        /// was.
        /// </summary>
        public void InitString(Contact ct)
        {

            EditTimeView view;
            // The view may be absent, so each SelectAll below is skipped when it is null.
            view = Misc.GetFromDictionnary(typeof(EditTimeView).Name) as EditTimeView;
            string precision = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.TimingParams.Precision;
            m_ContactTime = ct;
            switch (m_ContactTime)
            {
                case Contact.Platform:
                    switch (precision)
                    {
                        case "1/10000":
                            // Platform masks are "#" followed by one more zero than the precision
                            // has decimal digits: five for 1/10000 down to two for 1/10.
                            TimeMask.Value = "#00000";
                            break;
                        case "1/1000":
                            TimeMask.Value = "#0000";
                            break;
                        case "1/100":
                            TimeMask.Value = "#000";
                            break;
                        case "1/10":
                            TimeMask.Value = "#00";
                            break;
                    }
                    if (view != null)
                        view.EditTimeWnd_Time.SelectAll();
                    break;
                case Contact.TouchPad:
                    // change the maxlength
                    switch (precision)
                    {
                        case "1/10000":
                            // Touch pad masks are all nines, four more than the precision's
                            // decimal digits: eight for 1/10000 down to five for 1/10.
                            TimeMask.Value = "99999999";
                            break;
                        case "1/1000":
                            TimeMask.Value = "9999999";
                            break;
                        case "1/100":
                            TimeMask.Value = "999999";
                            break;
                        case "1/10":
                            TimeMask.Value = "99999";
                            break;
                    }
                    if (view != null)
                        view.EditTimeWnd_Time.SelectAll();
                    break;
                case Contact.Start:
                    // Start uses one fixed mask whatever the precision.
                    TimeMask.Value = "00:00:00.0000";
                    if (view != null)
                        view.EditTimeWnd_Time.SelectAll();
                    break;
            }

        }
        #endregion
               #region Private fields

        /// <summary>
        /// Contact kind from the last InitString call; only that method's switch reads it.
        /// </summary>
        private Contact m_ContactTime;

             #endregion
    }
}
