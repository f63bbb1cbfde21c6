/*
 * Outside the designer, the constructor registers for the home-event message, records the printer
 * panel's visible and expanded states, then collapses and hides the printer. When that message
 * arrives, OnLeaveView unregisters itself, puts the expanded state back to the recorded value and
 * shows the printer again. The message id kept in m_MessageId connects the two steps.
 */
using DradeZa.Quantum.UILib.Helpers;
using System.Reflection;

using DradeZa.Wpf.Framework.UI;
using DradeZa.Wpf.Framework.ViewModel;
using DradeZa.Wpf.Framework.Commanding;
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Quantum.UILib.BaseView;

using DradeZa.Quantum.Core;

using SyreDor.DataAccess;
using SyreDor.Class;


namespace SyreDor.ViewModels
{
    public class GlobalPoolConfigViewModel : ViewModelBase
    {
        private bool m_PrinterVisibility;
        private bool m_PrinterExpanded;
        /// <summary>
        /// Registration id returned by DrcApp.RegMess; OnLeaveView needs it to unregister.
        /// </summary>
        int m_MessageId;

        public GlobalPoolConfigViewModel()
        {
            if (!DesignModeHelper.IsInDesignModeStatic)
            {
                this.ExtendedConstructor();
            }
        }

        private void ExtendedConstructor()
        {
            // Registering before the printer is collapsed means the home event can restore the
            // panel as soon as the view has changed it.
            m_MessageId = DrcApp.RegMess(DRCMsg.QuantumUIHomeEvent.ToString(), OnLeaveView);
            m_PrinterVisibility = StTimerShell.Shell.IsPrinterExpanderVisible();
            m_PrinterExpanded = StTimerShell.Shell.IsPrinterExpanded();

            StTimerShell.Shell.ExpandPrinter(false);
            StTimerShell.Shell.ShowPrinter(false);


        }
        /// <summary>
        /// Only the fact that the message arrived matters here; all four arguments are ignored.
        /// </summary>
        private void OnLeaveView(long dummy1, long dummy2, object param1, object param2)
        {
            AQDebugAccess.Instance.DebugMessage(DebugCategory.OnMessage, "On Message" + this.GetType().ToString() + " " + MethodInfo.GetCurrentMethod().Name);

            // Unregistering first makes the restore below run once for each registration made by
            // the constructor.
            DrcApp.UnRegMess(m_MessageId);

            StTimerShell.Shell.ExpandPrinter(m_PrinterExpanded);
            StTimerShell.Shell.ShowPrinter(true);

        }


    }
}
