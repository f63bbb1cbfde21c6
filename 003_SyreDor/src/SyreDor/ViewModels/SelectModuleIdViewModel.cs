/*
 * Backs a popup for picking a module ID from two-digit buttons and passes the choice to the
 * popup's parent. A digit button stores its parsed value in SelectedId and sends "PopupOk" through
 * AQPopupsAccess; it neither closes the popup nor clears the command. Cancel detaches the command
 * and closes the popup itself. The boolean list and the two visibility wrappers are created here
 * for binding.
 */
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc.DataDirectAcces;
using SyreDor.Class;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using DradeZa.Quantum.UILib;
using DradeZa.Wpf.Framework.Commanding;
using DradeZa.Wpf.Framework.ViewModel;
using System.Windows.Threading;
using DradeZa.Quantum.UILib.Helpers;
using DradeZa.Drc;

namespace SyreDor.ViewModels
{
    public class SelectModuleIdViewModel : ViewModelBase
    {

        public CustomDataWrapper<List<Boolean>> DWMyList { get; set; }
        public CustomDataWrapper<Visibility> Nb12IsVisible { get; set; }
        public CustomDataWrapper<Visibility> Nb00IsVisible { get; set; }
        public HASide Side { get; set; }
        public StCommand ButtonsCommand { get; private set; }
        public int SelectedId { get; set; }

        #region Constructors
        public SelectModuleIdViewModel()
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
            Nb12IsVisible = new CustomDataWrapper<Visibility>();
            Nb00IsVisible = new CustomDataWrapper<Visibility>();
            // Twelve entries, indices 0 to 11, all starting false.
            DWMyList = new CustomDataWrapper<List<bool>> {Value = new List<bool>()};
            for (var i = 0; i <= 11; i++)
            {
                DWMyList.Value.Add(false);
            }

            this.ButtonsCommand = new StCommand { CanExecuteDelegate = CanOnButtons, ExecuteDelegate = OnButtons };
        }
        #endregion

        #region CanOnButtons
        private Boolean CanOnButtons(Object o)
        {
            var ox = o as String;

            switch (ox)
            {
                case "Ok":
                    return true;
                case "Cancel":
                    return true;
            }
            return true;
        }
        #endregion

        #region OnButtons
        private void OnButtons(Object o)
        {
            var ox = o as String;
            AQDebugAccess.Instance.TimerLogMessage("Cmd VM:{0} M:{1} Prm:{2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, ox);

            switch (ox)
            {
                // The two-character parameter is parsed as a number: "00" gives 0, "09" gives 9,
                // "10" gives 10 and "12" gives 12.
                case "00":
                case "10":
                case "01":
                case "11":
                case "02":
                case "12":
                case "03":
                case "04":
                case "05":
                case "06":
                case "07":
                case "08":
                case "09":
                    {
                        var ret = 0;
                        // Every listed case is numeric, so SelectedId is replaced on each digit
                        // press.
                        if (Int32.TryParse(ox, out ret))
                        {
                            this.SelectedId = ret;
                        }
                    }
                    // The parent is notified after SelectedId is set, so the value is already in
                    // place when "PopupOk" arrives.
                    AQPopupsAccess.Instance.CmdToPopupParent(this, "PopupOk");
                    break;
                case "Cancel":
                    this.ButtonsCommand.CanExecuteDelegate = null;
                    this.ButtonsCommand.ExecuteDelegate = null;
                    AQPopupsAccess.Instance.CloseMyself(this);
                    break;
            }
        }
        #endregion

    }
}
