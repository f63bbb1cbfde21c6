/*
 * Tests 32 timer inputs, shown as two lists of 16. A pulse from the timer turns the matching row
 * green and raises its count, and a one-second DispatcherTimer turns lit rows back to white. On
 * construction, all inputs are enabled with a 0.1 s debounce and rising-edge detection, and the
 * pulse handler is attached. Unloaded disables the inputs and detaches the handler, and Loaded
 * enables them and attaches it again.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Media;
using DradeZa.Drc;
using DradeZa.Quantum.UILib.Class;
using System.Windows;
using DradeZa.Quantum.Core;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Quantum.UILib.BaseControl;
using System.Windows.Threading;
using System;
using Application = System.Windows.Application;

namespace DradeZa.Quantum.UILib.GenericView
{
    /// <summary>
    /// Interaction logic for CheckInput.xaml
    /// </summary>
    public partial class StCheckInput : StUserControl
    {
        /// <summary>
        /// A row in an input list. Setting State also sets the ChangeState brush, and the XAML sees
        /// the change through that brush.
        /// </summary>
        public class InputState : Notifier
        {
            private string m_InputName;
            private Brush m_CurrentColor;
            private bool m_State;
            private int m_PulseCount;

            public InputState(string inputName, bool inputState)
            {
                InputName = inputName;
                State = inputState;
                PulseCount = 0;
            }

            public Brush ChangeState
            {
                get { return m_CurrentColor; }
                set 
                {
                    m_CurrentColor = value;
                    OnPropertyChanged("ChangeState");
                }
            }

            public string InputName
            {
                get { return m_InputName; }
                set 
                {
                    m_InputName = value; 
                    OnPropertyChanged("InputName"); 
                }
            }

            public int PulseCount
            {
                get { return m_PulseCount; }

                set
                {
                    m_PulseCount = value;
                    OnPropertyChanged("PulseCount");
                }
            }

            public bool State
            {
                get { return m_State; }

                set
                {
                    m_State = value;

                    // True gives a green brush and false a white one. State raises no change
                    // notification of its own.
                    if (m_State)
                    {
                        ChangeState = Brushes.Green;
                    }
                    else
                    {
                        ChangeState = Brushes.White;
                    }
                }
            }
        };

        /// <summary>
        /// Left holds Input 1–16 at indexes 0–15, and right holds Input 17–32 at the same indexes.
        /// </summary>
        private ObservableCollection<InputState> m_InputData_Left = new ObservableCollection<InputState>();
        private ObservableCollection<InputState> m_InputData_Right = new ObservableCollection<InputState>();

        public StCheckInput()
        {
            Misc.AddToDictionnary("CheckInput", this);
            InitializeComponent();

            lstInput_Left.DataContext = m_InputData_Left;
            lstInput_Right.DataContext = m_InputData_Right;

            // Runs i from 1 to 16, so i = 1 adds "Input 1" on the left and "Input 17" on the
            // right.
            for (int i = 1; i < 17; i++)
            {
                m_InputData_Left.Add(new InputState("Input " + i, false));
                m_InputData_Right.Add(new InputState("Input " + (i+16), false));
            }


            // A DispatcherTimer ticks on the UI thread. With a one-second interval, a lit row
            // stays green for between zero and one second after its last pulse.
            DispatcherTimer DelayTimer = new DispatcherTimer();

            DelayTimer.Tick += Watch_Second;

            DelayTimer.Interval = new System.TimeSpan(0, 0, 1);

            DelayTimer.Start();

            StTime dbt = new StTime(2, "0.1"); // by default, 0.1 s debouncing

            // Inputs are enabled and configured before the handler is attached.
            StTimerShell.NewTimer.EnableDisableAllInputs(true);
            StTimerShell.NewTimer.SetDebouncingTimeAllInputs(dbt);
            StTimerShell.NewTimer.SetActiveSlopeAllInputs(TfInputSlopeMode.InputSlopeUp);
            SubscribePulses();
        }

        private void Watch_Second(object sender, EventArgs e)
        {
            // The right list is read with the same index, which holds because both lists are built
            // with 16 entries.
            for (int i = 0; i < m_InputData_Left.Count; i++)
            {
                // Only lit rows are reset, so unlit rows keep their brush untouched.
                if(m_InputData_Left[i].State == true)
                {
                    m_InputData_Left[i].State = false;
                }

                if (m_InputData_Right[i].State == true)
                {
                    m_InputData_Right[i].State = false;
                }
            }
        }


        private void SubscribePulses()
        {
            // Armed and not-armed events go to the same handler, so every pulse lights a row and
            // counts.
            StTimerShell.NewTimer.OnArmedInputUI += Timer1_OnNotArmedInput;
            StTimerShell.NewTimer.OnNotArmedInputUI += Timer1_OnNotArmedInput;
        }

        private void UnSubscribePulses()
        {
            StTimerShell.NewTimer.OnArmedInputUI -= Timer1_OnNotArmedInput;
            StTimerShell.NewTimer.OnNotArmedInputUI -= Timer1_OnNotArmedInput;
        }

        private void Timer1_OnNotArmedInput(object Sender, TfInputPulseEventArgs PulseInfo)
        {
            // Maps input IDs 0–15 to the left list and 16–31 to the right list, so ID 20 reaches
            // right[4], labelled "Input 21". An ID outside 0–31 throws from the collection
            // indexer.
            if ((int)PulseInfo.InputID < 16)
            {
                m_InputData_Left[(int)PulseInfo.InputID].State = true;
                m_InputData_Left[(int)PulseInfo.InputID].PulseCount++;
            }
            else
            {
                m_InputData_Right[((int)PulseInfo.InputID) - 16].State = true;
                m_InputData_Right[((int)PulseInfo.InputID) - 16].PulseCount++;
            }

            // Builds a log line from the input ID and the pulse's time of day, then sends it to
            // the shell's printer.
            string LineToPrint = string.Format("{0} - {1:hh:mm:ss.dcmdcm} : not armed", PulseInfo.InputID, PulseInfo.DayTimeAtPulse.As24HoursDay);

            StTimerShell.Print.Addline(LineToPrint, StPrinter.PrinterColorEnum.Normal);
        }


        private void ResetAllCounter()
        {
            // The fixed count of 16 matches the number of rows the constructor builds in each
            // list.
            for (int i = 0; i < 16; i++)
            {
                m_InputData_Left[i].PulseCount = 0;
                m_InputData_Right[i].PulseCount = 0;
            }
        }

        private void resetAllBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ResetAllCounter();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Disabling the inputs and detaching the handler stops pulses from updating rows while
            // the view is off screen.
            StTimerShell.NewTimer.EnableDisableAllInputs(false);
            UnSubscribePulses();
        }      

        private void StUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            StTimerShell.NewTimer.EnableDisableAllInputs(true);
            // The constructor has already subscribed before the first Loaded, so unsubscribing
            // first keeps the handler from being attached twice.
            UnSubscribePulses();
            SubscribePulses();
        }


    }
}
