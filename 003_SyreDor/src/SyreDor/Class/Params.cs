/*
 * Exposes timing and connection settings as typed properties over the parameter store of a
 * GlobalsContext. Each getter passes a key string and a typed default to Ctx.GetParameter; the key
 * is the name of an enum member. Each setter turns the value into text and hands it to
 * Ctx.SetParameter under the same key. Neither class holds any setting value of its own, so every
 * read and write goes straight to the shared context. Each constructor stores the context, then
 * reads a fixed set of properties once, so those keys pass through GetParameter with their
 * defaults before callers use them.
 */
using System.Globalization;

namespace SyreDor.Class
{
    /// <summary>
    /// Holds timing, display, schedule-sort and simulator settings. Several property names differ
    /// from their stored keys: Arming_Frame_Radius is stored under AP_Arming_Frame_Radius and
    /// ColorSelectedSide under TP_SelectedSideColor. To trace a stored value, search by the enum
    /// member rather than by the property name.
    /// </summary>
    public class TimingParams
    {
        /// <summary>
        /// The context that owns the parameter store. Only the constructor assigns it, and every
        /// accessor goes through it, so it must be set before any property is read.
        /// </summary>
        private GlobalsContext Ctx { get; set; }
        public TimingParams(GlobalsContext parent)
        {
            Ctx = parent;
            // Must come after the assignment above, because SetDefaultValues reads properties and
            // each getter dereferences Ctx.
            SetDefaultValues();
        }
        /// <summary>
        /// Each line reads a property and throws the result away with the discard; the only effect
        /// is the GetParameter call that the getter makes with its key and default. DisplayNation
        /// and DisplayClub are not in this list, so their keys first reach GetParameter when a
        /// caller reads them. A new property that needs the same treatment needs its own line here.
        /// </summary>
        private void SetDefaultValues()
        {
            _ = PoolLengthMin;
            _ = PoolLengthMax;
            _ = Arming_Frame_Radius;
            _ = PrinterSpacerTime;
            _ = ReactionHalfWindow;
            _ = RelayHalfWindow;
            _ = StartArmTime25m;
            _ = StartArmTime50m;
            _ = ArmTime25m;
            _ = ArmTime50m;
            _ = NetHoldTime;
            _ = DeltaBackupOver;
            _ = DeltaBackupUnder;
            _ = WarningDelayWhenNotouch;
            _ = ScheduleHeatSortCol;
            _ = ScheduleHeatSortDir;
            _ = ScheduleRaceSortCol;
            _ = ScheduleRaceSortDir;
            _ = FirstHeatOffset;
            _ = ColorSelectedSide;
            _ = ColorWaitingTouch;
            _ = ColorArmed;
            _ = ColorArming;
            _ = Precision;
            _ = LastMeet;
            _ = CurrentKeyboard;
            _ = CurrentLanguage;
            _ = NoSplitsWhenNoTP;
            _ = AutoUnusedLanes;
            _ = OfficialRaceWarning;
            _ = CheckIfNotFinishWarning;
            _ = Enable_Simulator;
            _ = EnableQuickBackupTime;
            _ = EnableRelayTOTimeOnBackupTime;
        }

        public int PoolLengthMin
        {
            get
            {
                // The key is the enum member's name, so this call becomes
                // GetParameter("PoolLengthMin", 10). Renaming an enum member makes the getter ask
                // for a different key string, so a value stored under the old name is no longer
                // asked for.
                return Ctx.GetParameter(TimingParamsEnum.PoolLengthMin.ToString(), 10);
            }
            set
            {
                // InvariantCulture keeps the stored text independent of the machine's culture: 25
                // is written as "25", and -25 as "-25" whatever negative sign the current culture
                // uses.
                Ctx.SetParameter(TimingParamsEnum.PoolLengthMin.ToString(), value.ToString(CultureInfo.InvariantCulture));
            }
        }

        public int PoolLengthMax
        {
            get
            {
                return Ctx.GetParameter(TimingParamsEnum.PoolLengthMax.ToString(), 100);
            }
            set
            {
                Ctx.SetParameter(TimingParamsEnum.PoolLengthMax.ToString(), value.ToString(CultureInfo.InvariantCulture));
            }
        }
        public int Arming_Frame_Radius
        {
            get
            {
                // The stored key carries an AP_ prefix that the property name lacks.
                return Ctx.GetParameter(TimingParamsEnum.AP_Arming_Frame_Radius.ToString(), 4);
            }
            set
            {
                Ctx.SetParameter(TimingParamsEnum.AP_Arming_Frame_Radius.ToString(), value.ToString(CultureInfo.InvariantCulture));
            }
        }
        public string ColorSelectedSide
        {
            get
            {
                // The key is TP_SelectedSideColor, not a name built from the property. It shares
                // the default "LightGreen" with ColorArmed, but the two are stored apart, so
                // changing one leaves the other as it was.
                return Ctx.GetParameter(TimingParamsEnum.TP_SelectedSideColor.ToString(), "LightGreen");
            }
            set
            {
                // String settings are already text, so the value goes to SetParameter unchanged
                // with no culture conversion. A null value is passed through as it stands.
                Ctx.SetParameter(TimingParamsEnum.TP_SelectedSideColor.ToString(), value);
            }
        }
        public string ColorWaitingTouch
        {
            get
            {
                // The waiting-touch, armed and arming colours are three separate AP_ keys, with
                // the defaults "Red", "LightGreen" and "Yellow". Nothing here checks that a colour
                // name is valid, so any string set is handed on as given.
                return Ctx.GetParameter(TimingParamsEnum.AP_WaitingTouch_Color.ToString(), "Red");
            }
            set
            {
                Ctx.SetParameter(TimingParamsEnum.AP_WaitingTouch_Color.ToString(), value);
            }
        }
        public string ColorArmed
        {
            get
            {
                return Ctx.GetParameter(TimingParamsEnum.AP_Armed_Color.ToString(), "LightGreen");
            }
            set
            {
                Ctx.SetParameter(TimingParamsEnum.AP_Armed_Color.ToString(), value);
            }
        }
        public string ColorArming
        {
            get
            {
                return Ctx.GetParameter(TimingParamsEnum.AP_Arming_Color.ToString(), "Yellow");
            }
            set
            {
                Ctx.SetParameter(TimingParamsEnum.AP_Arming_Color.ToString(), value);
            }
        }
        public bool NoSplitsWhenNoTP
        {
            get
            {
                // The type of the default picks the bool overload of GetParameter. The setter
                // writes "True" or "False", because bool.ToString ignores its format provider.
                return Ctx.GetParameter(TimingParamsEnum.NoSplitsWhenNoTP.ToString(), true);
            }
            set
            {
                Ctx.SetParameter(TimingParamsEnum.NoSplitsWhenNoTP.ToString(), value.ToString(CultureInfo.InvariantCulture));
            }
        }
        public bool AutoUnusedLanes
        {
            get
            {
                // The stored key has a TP_ prefix, unlike NoSplitsWhenNoTP just above, which is
                // stored under its own name.
                return Ctx.GetParameter(TimingParamsEnum.TP_AutoUnusedLanes.ToString(), true);
            }
            set
            {
                Ctx.SetParameter(TimingParamsEnum.TP_AutoUnusedLanes.ToString(), value.ToString(CultureInfo.InvariantCulture));
            }
        }

        public bool DisplayNation
        {
            get
            {
                return Ctx.GetParameter(TimingParamsEnum.TP_DisplayNation.ToString(), true);
            }
            set
            {
                Ctx.SetParameter(TimingParamsEnum.TP_DisplayNation.ToString(), value.ToString(CultureInfo.InvariantCulture));
            }
        }

        public bool DisplayClub
        {
            get
            {
                // DisplayClub defaults to false while DisplayNation defaults to true. They are
                // independent keys, so both, either or neither can be on.
                return Ctx.GetParameter(TimingParamsEnum.TP_DisplayClub.ToString(), false);
            }
            set
            {
                Ctx.SetParameter(TimingParamsEnum.TP_DisplayClub.ToString(), value.ToString(CultureInfo.InvariantCulture));
            }
        }
        public int PrinterSpacerTime
        {
            get
            {
                // Shares the default 10 with PoolLengthMin, NetHoldTime and
                // WarningDelayWhenNotouch, but each is a separate key, so setting one leaves the
                // others unchanged.
                return Ctx.GetParameter(TimingParamsEnum.TP_PrinterSpacerTime.ToString(), 10);
            }
            set
            {
                Ctx.SetParameter(TimingParamsEnum.TP_PrinterSpacerTime.ToString(), value.ToString(CultureInfo.InvariantCulture));
            }
        }
        public string Precision
        {
            get
            {
                // Precision is held as text with the default "1/100". Nothing in this class parses
                // it; the setter stores whatever string it is given.
                return Ctx.GetParameter(TimingParamsEnum.TP_Precision.ToString(), "1/100");
            }
            set
            {
                Ctx.SetParameter(TimingParamsEnum.TP_Precision.ToString(), value);
            }
        }

        public int ReactionHalfWindow
        {
            get
            {
                // ReactionHalfWindow and RelayHalfWindow are separate keys, both with the default
                // 1, so one can be tuned without touching the other.
                return Ctx.GetParameter(TimingParamsEnum.TP_ReactionHalfWindow.ToString(), 1);
            }
            set
            {
                Ctx.SetParameter(TimingParamsEnum.TP_ReactionHalfWindow.ToString(), value.ToString(CultureInfo.InvariantCulture));
            }
        }
        public int RelayHalfWindow
        {
            get
            {
                return Ctx.GetParameter(TimingParamsEnum.TP_RelayHalfWindow.ToString(), 1);
            }
            set
            {
                Ctx.SetParameter(TimingParamsEnum.TP_RelayHalfWindow.ToString(), value.ToString(CultureInfo.InvariantCulture));
            }
        }
        public int StartArmTime25m
        {
            get
            {
                // The arm times come in 25m and 50m pairs, with separate keys and defaults.
                // Reading StartArmTime25m calls GetParameter("TP_StartArmTime25m", 8), and
                // StartArmTime50m calls GetParameter("TP_StartArmTime50m", 18). Nothing in this
                // class chooses between the pair.
                return Ctx.GetParameter(TimingParamsEnum.TP_StartArmTime25m.ToString(), 8);
            }
            set
            {
                Ctx.SetParameter(TimingParamsEnum.TP_StartArmTime25m.ToString(), value.ToString(CultureInfo.InvariantCulture));
            }
        }

        public int StartArmTime50m
        {
            get
            {
                return Ctx.GetParameter(TimingParamsEnum.TP_StartArmTime50m.ToString(), 18);
            }
            set
            {
                Ctx.SetParameter(TimingParamsEnum.TP_StartArmTime50m.ToString(), value.ToString(CultureInfo.InvariantCulture));
            }
        }
        public int ArmTime25m
        {
            get
            {
                // ArmTime25m and ArmTime50m follow the same split, with the defaults 18 and 40.
                // The default of ArmTime25m equals that of StartArmTime50m, but they are different
                // keys.
                return Ctx.GetParameter(TimingParamsEnum.TP_ArmTime25m.ToString(), 18);
            }
            set
            {
                Ctx.SetParameter(TimingParamsEnum.TP_ArmTime25m.ToString(), value.ToString(CultureInfo.InvariantCulture));
            }
        }
        public int ArmTime50m
        {
            get
            {
                return Ctx.GetParameter(TimingParamsEnum.TP_ArmTime50m.ToString(), 40);
            }
            set
            {
                Ctx.SetParameter(TimingParamsEnum.TP_ArmTime50m.ToString(), value.ToString(CultureInfo.InvariantCulture));
            }
        }
        public int NetHoldTime
        {
            get
            {
                return Ctx.GetParameter(TimingParamsEnum.TP_NetHoldTime.ToString(), 10);
            }
            set
            {
                Ctx.SetParameter(TimingParamsEnum.TP_NetHoldTime.ToString(), value.ToString(CultureInfo.InvariantCulture));
            }
        }
        public int DeltaBackupOver
        {
            get
            {
                // The over and under deltas are separate keys with the same default of 200.
                // Setting DeltaBackupOver leaves DeltaBackupUnder unchanged, and the reverse also
                // holds.
                return Ctx.GetParameter(TimingParamsEnum.TP_DeltaBackupOver.ToString(), 200);
            }
            set
            {
                Ctx.SetParameter(TimingParamsEnum.TP_DeltaBackupOver.ToString(), value.ToString(CultureInfo.InvariantCulture));
            }
        }
        public int DeltaBackupUnder
        {
            get
            {
                return Ctx.GetParameter(TimingParamsEnum.TP_DeltaBackupUnder.ToString(), 200);
            }
            set
            {
                Ctx.SetParameter(TimingParamsEnum.TP_DeltaBackupUnder.ToString(), value.ToString(CultureInfo.InvariantCulture));
            }
        }
        public int WarningDelayWhenNotouch
        {
            get
            {
                return Ctx.GetParameter(TimingParamsEnum.TP_WarningDelayWhenNotouch.ToString(), 10);
            }
            set
            {
                Ctx.SetParameter(TimingParamsEnum.TP_WarningDelayWhenNotouch.ToString(), value.ToString(CultureInfo.InvariantCulture));
            }
        }

        public string LastMeet
        {
            get
            {
                // Read and written as text. Unlike SimuFileName, this setter makes no Save call.
                return Ctx.GetParameter(TimingParamsEnum.LastMeet.ToString(), "");
            }
            set
            {
                Ctx.SetParameter(TimingParamsEnum.LastMeet.ToString(), value);
            }
        }

        /// <summary>
        /// SimuFileName is not read in SetDefaultValues either. Its key is LastSimuFile, not a name
        /// matching the property. The simulator's choice is saved at once, not left pending.
        /// </summary>
        public string SimuFileName
        {
            get
            {
                return Ctx.GetParameter(TimingParamsEnum.LastSimuFile.ToString(), "");
            }
            set
            {
                Ctx.SetParameter(TimingParamsEnum.LastSimuFile.ToString(), value);
                // Runs after SetParameter and looks up the entry under the same key string that
                // was just passed to it, then saves that entry. None of the other setters in
                // either class make a Save call.
                Ctx.Params[TimingParamsEnum.LastSimuFile.ToString()].Save();
            }
        }

        public int ScheduleHeatSortCol
        {
            get
            {
                // The four schedule sort settings are stored under keys equal to their property
                // names, and all default to 0. Column and direction are separate keys, kept once
                // for heats and once for races.
                return Ctx.GetParameter(TimingParamsEnum.ScheduleHeatSortCol.ToString(), 0);
            }
            set
            {
                Ctx.SetParameter(TimingParamsEnum.ScheduleHeatSortCol.ToString(), value.ToString(CultureInfo.InvariantCulture));
            }
        }

        public int ScheduleHeatSortDir
        {
            get
            {
                return Ctx.GetParameter(TimingParamsEnum.ScheduleHeatSortDir.ToString(), 0);
            }
            set
            {
                Ctx.SetParameter(TimingParamsEnum.ScheduleHeatSortDir.ToString(), value.ToString(CultureInfo.InvariantCulture));
            }
        }

        public int ScheduleRaceSortCol
        {
            get
            {
                return Ctx.GetParameter(TimingParamsEnum.ScheduleRaceSortCol.ToString(), 0);
            }
            set
            {
                Ctx.SetParameter(TimingParamsEnum.ScheduleRaceSortCol.ToString(), value.ToString(CultureInfo.InvariantCulture));
            }
        }

        public int ScheduleRaceSortDir
        {
            get
            {
                return Ctx.GetParameter(TimingParamsEnum.ScheduleRaceSortDir.ToString(), 0);
            }
            set
            {
                Ctx.SetParameter(TimingParamsEnum.ScheduleRaceSortDir.ToString(), value.ToString(CultureInfo.InvariantCulture));
            }
        }
        public bool OfficialRaceWarning
        {
            get
            {
                return Ctx.GetParameter(TimingParamsEnum.TP_OfficialRaceWarning.ToString(), false);
            }
            set
            {
                Ctx.SetParameter(TimingParamsEnum.TP_OfficialRaceWarning.ToString(), value.ToString(CultureInfo.InvariantCulture));
            }
        }
        public bool CheckIfNotFinishWarning
        {
            get
            {
                return Ctx.GetParameter(TimingParamsEnum.TP_CheckIfNotFinishWarning.ToString(), true);
            }
            set
            {
                Ctx.SetParameter(TimingParamsEnum.TP_CheckIfNotFinishWarning.ToString(), value.ToString(CultureInfo.InvariantCulture));
            }
        }
        public bool Enable_Simulator
        {
            get
            {
                // The key has no TP_ prefix and matches the property name; the default is false.
                return Ctx.GetParameter(TimingParamsEnum.Enable_Simulator.ToString(), false);
            }
            set
            {
                Ctx.SetParameter(TimingParamsEnum.Enable_Simulator.ToString(), value.ToString(CultureInfo.InvariantCulture));
            }
        }
        public string CurrentKeyboard
        {
            get
            {
                // CurrentKeyboard and CurrentLanguage are separate keys, both with the default
                // "English", so setting the language leaves the keyboard setting as it was.
                return Ctx.GetParameter(TimingParamsEnum.CurrentKeyboard.ToString(), "English");
            }
            set
            {
                Ctx.SetParameter(TimingParamsEnum.CurrentKeyboard.ToString(), value);
            }
        }
        public string CurrentLanguage
        {
            get
            {
                return Ctx.GetParameter(TimingParamsEnum.CurrentLanguage.ToString(), "English");
            }
            set
            {
                Ctx.SetParameter(TimingParamsEnum.CurrentLanguage.ToString(), value);
            }
        }

        public int FirstHeatOffset
        {
            get
            {
                // Stored under its own name with the default 1. The setter writes it with
                // InvariantCulture like the other ints.
                return Ctx.GetParameter(TimingParamsEnum.FirstHeatOffset.ToString(), 1);
            }
            set
            {
                Ctx.SetParameter(TimingParamsEnum.FirstHeatOffset.ToString(), value.ToString(CultureInfo.InvariantCulture));
            }
        }
        public bool EnableQuickBackupTime
        {
            get
            {
                // Both backup-time switches default to true and use keys equal to their property
                // names.
                return Ctx.GetParameter(TimingParamsEnum.EnableQuickBackupTime.ToString(), true);
            }
            set
            {
                Ctx.SetParameter(TimingParamsEnum.EnableQuickBackupTime.ToString(), value.ToString(CultureInfo.InvariantCulture));
            }
        }
        public bool EnableRelayTOTimeOnBackupTime
        {
            get
            {
                return Ctx.GetParameter(TimingParamsEnum.EnableRelayTOTimeOnBackupTime.ToString(), true);
            }
            set
            {
                Ctx.SetParameter(TimingParamsEnum.EnableRelayTOTimeOnBackupTime.ToString(), value.ToString(CultureInfo.InvariantCulture));
            }
        }
        /// <summary>
        /// In this file only the member names are used, through ToString, as stored key strings;
        /// member order and numeric values play no part in the accessors here. Renaming a member
        /// changes the key its property reads and writes. LastSimuFile is the key behind
        /// SimuFileName.
        /// </summary>
        public enum TimingParamsEnum
        {
            TP_AutoUnusedLanes,
            TP_StartArmTime50m,
            TP_StartArmTime25m,
            TP_ArmTime50m,
            TP_ArmTime25m,
            TP_NetHoldTime,
            TP_OfficialRaceWarning,
            TP_CheckIfNotFinishWarning,
            TP_ReactionHalfWindow,
            TP_RelayHalfWindow,
            TP_WarningDelayWhenNotouch,
            CurrentLanguage,
            CurrentKeyboard,
            ScheduleHeatSortCol,
            ScheduleHeatSortDir,
            ScheduleRaceSortDir,
            ScheduleRaceSortCol,
            TP_Precision,
            TP_PrinterSpacerTime,
            LastMeet,
            LastSimuFile,
            TP_DeltaBackupOver,
            TP_DeltaBackupUnder,
            TP_SelectedSideColor,
            Enable_Simulator,
            FirstHeatOffset,
            NoSplitsWhenNoTP,
            AP_Arming_Color,
            AP_Armed_Color,
            AP_WaitingTouch_Color,
            AP_Arming_Frame_Radius,
            PoolLengthMin,
            PoolLengthMax,
            EnableQuickBackupTime,
            EnableRelayTOTimeOnBackupTime,
            TP_DisplayNation,
            TP_DisplayClub
        };
    }

    /// <summary>
    /// Connection settings, built the same way as TimingParams but with a private key enum whose
    /// members carry a CP_ prefix.
    /// </summary>
    public class ConnectionParams
    {
        /// <summary>
        /// Assigned only in the constructor, before SetDefaultValues runs any getter.
        /// </summary>
        private GlobalsContext Ctx { get; set; }
        public ConnectionParams(GlobalsContext parent)
        {
            Ctx = parent;
            // Unlike TimingParams, this list covers every property that ConnectionParams declares.
            SetDefaultValues();
        }
        private void SetDefaultValues()
        {
            _ = ConnectionMode;
            _ = ComPort;
            _ = ConnectOnce;
            _ = UseDescriptor;
            _ = Use24HMode;
            _ = ShowExternalClockStatus;
            _ = EnableAdvancedComSelector;
        }
        public string ConnectionMode
        {
            get
            {
                // The default "Auto" is text, and nothing here checks the value against a fixed
                // set of modes.
                return Ctx.GetParameter(ConnectionsParams.CP_ConnectionMode.ToString(), "Auto");
            }
            set
            {
                // The value is already a string, and string.ToString(IFormatProvider) returns that
                // same string, so the culture has no effect. Assigning null throws
                // NullReferenceException here, before SetParameter is reached; the TimingParams
                // string setters instead pass null through.
                Ctx.SetParameter(ConnectionsParams.CP_ConnectionMode.ToString(), value.ToString(CultureInfo.InvariantCulture));
            }
        }
        public string ComPort
        {
            get
            {
                // The port is kept as text rather than a number, and its setter has the same null
                // behaviour as ConnectionMode.
                return Ctx.GetParameter(ConnectionsParams.CP_ComPort.ToString(), "");
            }
            set
            {
                Ctx.SetParameter(ConnectionsParams.CP_ComPort.ToString(), value.ToString(CultureInfo.InvariantCulture));
            }
        }
        public bool ConnectOnce
        {
            get
            {
                return Ctx.GetParameter(ConnectionsParams.CP_ConnectOnce.ToString(), false);
            }
            set
            {
                Ctx.SetParameter(ConnectionsParams.CP_ConnectOnce.ToString(), value.ToString(CultureInfo.InvariantCulture));
            }
        }
        public bool UseDescriptor
        {
            get
            {
                return Ctx.GetParameter(ConnectionsParams.CP_UseDescriptor.ToString(), true);
            }
            set
            {
                Ctx.SetParameter(ConnectionsParams.CP_UseDescriptor.ToString(), value.ToString(CultureInfo.InvariantCulture));
            }
        }
        public bool Use24HMode
        {
            get
            {
                // The key CP_24HMode does not match the property name Use24HMode; the default is
                // true.
                return Ctx.GetParameter(ConnectionsParams.CP_24HMode.ToString(), true);
            }
            set
            {
                Ctx.SetParameter(ConnectionsParams.CP_24HMode.ToString(), value.ToString(CultureInfo.InvariantCulture));
            }
        }
        public bool ShowExternalClockStatus
        {
            get
            {
                return Ctx.GetParameter(ConnectionsParams.CP_ShowExternalClockStatus.ToString(), false);
            }
            set
            {
                Ctx.SetParameter(ConnectionsParams.CP_ShowExternalClockStatus.ToString(), value.ToString(CultureInfo.InvariantCulture));
            }
        }
        public bool EnableAdvancedComSelector
        {
            get
            {
                return Ctx.GetParameter(ConnectionsParams.CP_EnableAdvancedComSelector.ToString(), false);
            }
            set
            {
                Ctx.SetParameter(ConnectionsParams.CP_EnableAdvancedComSelector.ToString(), value.ToString(CultureInfo.InvariantCulture));
            }
        }
        /// <summary>
        /// Private, so the enum itself is visible only inside ConnectionParams. Its member names
        /// become the stored key strings, for example "CP_ComPort".
        /// </summary>
        private enum ConnectionsParams
        {
            CP_ConnectionMode,
            CP_ComPort,
            CP_UseDescriptor,
            CP_ConnectOnce,
            CP_ShowExternalClockStatus,
            CP_EnableAdvancedComSelector,
            CP_24HMode
        };
    }
}
