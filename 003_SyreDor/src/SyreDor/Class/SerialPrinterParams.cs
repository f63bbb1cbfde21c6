/*
 * Exposes the current meet's serial printer settings as typed properties. Each is read from and
 * written to the current GlobalsContext under a PRTSER_PARAMS key name, and the shown default
 * applies when nothing is stored.
 */
namespace SyreDor.Class
{
    public class SerialPrinterParams
    {
        /// <summary>
        /// Looked up on every access, so the properties follow whichever meet is current.
        /// </summary>
        public GlobalsContext CurrentMeetGlobalsCtx { get { return (DataAccess.DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx); } }

        public SerialPrinterParams()
        {
        }

        public bool AutoPrintOnOfficial
        {         // Bool  Auto print on Official status 
            get { return (CurrentMeetGlobalsCtx.GetParameter(PRTSER_PARAMS.PRTSER_AutoPrintOnOfficial.ToString(), true)); }
            set { CurrentMeetGlobalsCtx.SetParameter(PRTSER_PARAMS.PRTSER_AutoPrintOnOfficial.ToString(), value.ToString()); }
        }
        public bool PrintInLaneOrder
        {         // Bool Print in ladder by lane order if not in rank order
            get { return (CurrentMeetGlobalsCtx.GetParameter(PRTSER_PARAMS.PRTSER_PrintInLaneOrder.ToString(), false)); }
            set { CurrentMeetGlobalsCtx.SetParameter(PRTSER_PARAMS.PRTSER_PrintInLaneOrder.ToString(), value.ToString()); }
        }
        public bool Enabled
        {         // Bool generate the serial data for TIM 21 11
            get { return (CurrentMeetGlobalsCtx.GetParameter(PRTSER_PARAMS.PRTSER_Enabled.ToString(), true)); }
            set
            {
                CurrentMeetGlobalsCtx.SetParameter(PRTSER_PARAMS.PRTSER_Enabled.ToString(), value.ToString());
                // Setting Enabled also pushes the value to AQPrinterAccess.fSendToTimer. The
                // getter does not, so the flag changes only when set through this property.
                AQPrinterAccess.Instance.fSendToTimer = value;
            }
        }
    }
}
