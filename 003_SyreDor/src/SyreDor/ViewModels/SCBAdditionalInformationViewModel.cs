/*
 * Backs a popup that collects four counter texts plus the current event, heat and record time, and
 * sends them as formatted messages through the owning scoreboard component's serial output.
 * Assigning MyParent fills event, heat and record from the parent's online heat, so it must happen
 * after construction has created the wrappers. Send builds two messages from format strings held
 * in the parent's parameters. Ok and Cancel unhook the accelerators and command delegates and
 * close the popup, and the parent's reference to this popup is cleared on window close and on
 * Cancel.
 */
using DradeZa.Quantum.UILib.Helpers;
using System;
using System.Linq;
using System.Windows;

using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Wpf.Framework.Commanding;
using DradeZa.Wpf.Framework.BusinessObjects;
using SyreDor.Class;
using SyreDor.Converters;
using System.ComponentModel;


namespace SyreDor.ViewModels
{
    public class SCBAdditionalInformationViewModel : DradeZa.Wpf.Framework.ViewModel.ViewModelBase, INotifyPropertyChanged
    {
        private SyreDor.IOs.IOSCB_Calypso m_Parent { get; set; }

        /// <summary>
        /// Format provider passed to String.Format for both outgoing messages.
        /// </summary>
        private StringTruncateFormatInfo strFormatInfo = new StringTruncateFormatInfo();

        /// <summary>
        /// Record shows the heat's first record time as mm:ss.dd, or an empty string when the heat
        /// has no records. When there is no online heat, the three values keep their previous text.
        /// </summary>
        public SyreDor.IOs.IOSCB_Calypso MyParent
        {
            get { return m_Parent; }
            set {
                m_Parent = value;
                if(m_Parent != null)
                {
                    var actuaHeat =MyParent.GetOnlineHeat();
                    if (actuaHeat != null)
                    {
                        EventNb.Value=actuaHeat.GetRaceParent().RaceId.Value;
                        HeatNb.Value = actuaHeat.HeatStr;
                        var record  = actuaHeat.Records.FirstOrDefault();
                        if(record!=null)
                        {
                             Record.Value = record.Time.ToString("mm:ss.dd");
                        }
                        else
                        {
                            Record.Value = "";
                        }

                        
                    }
                    
                }
            }
        }
        public StCommand ButtonsCommand { get; private set; }
        public StCommand ShortCutsCommand { get; private set; }
        /// <summary>
        /// Free-text values placed into the counters format as {0} to {3}.
        /// </summary>
        public DataWrapper<string> Counter1 { get; set; }
        public DataWrapper<string> Counter2 { get; set; }
        public DataWrapper<string> Counter3 { get; set; }
        public DataWrapper<string> Counter4 { get; set; }
        public DataWrapper<string> EventNb { get; set; }
        public DataWrapper<string> HeatNb { get; set; }
        public DataWrapper<string> Record { get; set; }
        public DataWrapper<bool> AutoSendEventHeat { get; set; }

        /// <summary>
        /// In design mode the constructor returns before the wrappers and commands are created.
        /// </summary>
        public SCBAdditionalInformationViewModel()
        {
                // DO NOT REMOVE FOR DESIGN MODE
                if (DradeZa.Quantum.UILib.Helpers.DesignModeHelper.IsInDesignModeStatic)
                    return;

                ExtendedConstructor();
  
        }

        private void ExtendedConstructor()
        {        
            Counter1 = new DataWrapper<string>("");
            Counter2 = new DataWrapper<string>("");
            Counter3 = new DataWrapper<string>("");
            Counter4 = new DataWrapper<string>("");
            EventNb = new DataWrapper<string>("");
            HeatNb = new DataWrapper<string>("");
            Record = new DataWrapper<string>("");
            AutoSendEventHeat = new DataWrapper<bool>();


            ButtonsCommand = new StCommand()
            {
                CanExecuteDelegate = CanOnButtons,
                ExecuteDelegate = OnButtons
            };
            ShortCutsCommand = new StCommand()
            {              
                ExecuteDelegate = OnShortCutsCommand
            };
            
            AQKeyboard.AddMyAccellerators(this);    // add this add last to catch key strokes

        }

        /// <summary>
        /// Clears the parent's reference to this popup when the window closes.
        /// </summary>
        protected override void OnWindowClose()
        {
            base.OnWindowClose();
            MyParent.AdditionalInformationPopup=null;
        }

       
        private void OnShortCutsCommand(object obj)
        {
       
        }


        private void OnButtons(object obj)
        {
            string param = obj as string;
            switch (param)
            {
                // Counters go out first, then record, event and heat, as two separate serial
                // messages.
                case "Send":
                    {
                        SendCounters();
                        SendRecordEventHeat();
                        break;
                    }
                case "Ok":
                    {
                        AQKeyboard.RemoveMyAccellerators(this, true);
                        ButtonsCommand.CanExecuteDelegate = null;
                        ButtonsCommand.ExecuteDelegate = null;
                        AQPopupsAccess.Instance.CloseMyself(this);
                        break;                      
                    }

                // Unlike Ok, Cancel also clears the parent's popup reference immediately.
                case "Cancel":
                    {
                        AQKeyboard.RemoveMyAccellerators(this, true);
                        ButtonsCommand.CanExecuteDelegate = null;
                        ButtonsCommand.ExecuteDelegate = null;
                        AQPopupsAccess.Instance.CloseMyself(this);
                        MyParent.AdditionalInformationPopup=null;
                        break;
                    }




                default:
                    break;
            }
        }

        private void SendRecordEventHeat()
        {
            // The record text is parsed into a time at hundredth-second precision. It is passed as
            // {0}, with event number {1} and heat {2}, into the parent's record/event/heat format.
            var time = new DradeZa.Drc.StTime(DradeZa.Drc.StPrecision.HundredthSecond, Record.Value);
            var format = MyParent.Param.FormatAddInfoRecordEventHeat;
            var message = String.Format(strFormatInfo, format, time, EventNb.Value, HeatNb.Value);
            MyParent.SendMessageToSerial(message);

        }

        private void SendCounters()
        {
            // The format string is read from the parent's parameters on each send.
            var format = MyParent.Param.FormatAddInfoCounters;
            var message = String.Format(strFormatInfo, format, Counter1.Value, Counter2.Value, Counter3.Value, Counter4.Value);
            MyParent.SendMessageToSerial(message);

        }

        /// <summary>
        /// Every button is always enabled.
        /// </summary>
        private bool CanOnButtons(object obj)
        {
            return (true);
        }
    }
}
