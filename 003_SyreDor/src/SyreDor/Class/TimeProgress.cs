/*
 * Drives a three-stage progress display from three tick-count timestamps, T1, T2 and T3, taken
 * from DrcApp.TickCountFromBoot. One of Reset, SetFull1_2, SetToFromNow or SetToFromTime sets the
 * timestamps, and Update turns a time into percentages held in CustomDataWrapper values.
 * PerCent1_2 fills from T1 to T2, PerCent2_3 switches to full once T2 is reached, and OverTime
 * grows after T3. The constructor also copies the arming colours and the frame radius from the
 * current meet's timing parameters through RefreshColors.
 */
using SyreDor.DataAccess;
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;
using System;
using System.Linq;

namespace SyreDor.Class
{
    public class TimeProgress
    {
        public CustomDataWrapper<long> PerCent1_2 { get; private set; }
        public CustomDataWrapper<long> PerCent2_3 { get; private set; }

        public CustomDataWrapper<long> InvPerCent1_2 { get; private set; }
        public CustomDataWrapper<long> InvPerCent2_3 { get; private set; }

        public CustomDataWrapper<long> OverTime { get; private set; }

        public CustomDataWrapper<string> Color1 { get; private set; }
        public CustomDataWrapper<string> Color2 { get; private set; }
        public CustomDataWrapper<string> Color3 { get; private set; }
        public CustomDataWrapper<long> Radius { get; private set; }

        public enum Parameters
        {         // Provide the colors for the GUI / Arming status
            AP_Arming_Color, // string red,green,yellow,orange,white,grey,black,blue,#78FF52,#09FE03,#A0A0A0,#808080,#FFFFFF,#000000
            AP_Armed_Color,
            AP_WaitingTouch_Color,

            AP_Arming_Frame_Radius,     // radius of the progress bar
        }


        public TimeProgress()
        {
            PerCent1_2 = new CustomDataWrapper<long>();
            PerCent2_3 = new CustomDataWrapper<long>();

            InvPerCent1_2 = new CustomDataWrapper<long>();
            InvPerCent2_3 = new CustomDataWrapper<long>();

            OverTime = new CustomDataWrapper<long>();
            Color1 = new CustomDataWrapper<string>();
            Color2 = new CustomDataWrapper<string>();
            Color3 = new CustomDataWrapper<string>();
            Radius = new CustomDataWrapper<long>();
            RefreshColors();
        }

        /// <summary>
        /// Zero marks an unset timestamp in Update: a zero T1 leaves the first stage at 0, and a
        /// zero T3 leaves OverTime at 0.
        /// </summary>
        public ulong T1 { get; set; }
        public ulong T2 { get; set; }
        public ulong T3 { get; set; }

        /// <summary>
        /// Call this again after the timing parameters change, because the constructor reads them
        /// only once.
        /// </summary>
        public int RefreshColors()
        {
            Color1.Value = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.TimingParams.ColorArming;
            Color2.Value = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.TimingParams.ColorArmed;
            Color3.Value = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.TimingParams.ColorWaitingTouch;
            Radius.Value = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.TimingParams.Arming_Frame_Radius;
            return (0);

        }

        public int Reset()
        {
            // With all three timestamps zero, the Update call below sets every percentage and
            // OverTime to zero.
            T1 = 0;
            ulong t2 = 0;
            ulong t3 = 0;
            T2 = t2;
            T3 = t3;
            Update();
            return (1);
        }

        /// <summary>
        /// Does not call Update. On the next Update, the zero T1 to T2 span gives 100 for both
        /// stages, and the zero T2 to T3 span keeps OverTime at zero.
        /// </summary>
        public int SetFull1_2()
        {
            T1 = DrcApp.TickCountFromBoot;
            T2 = T1;
            T3 = T1;
            return (1);
        }
        /// <summary>
        /// Set 2 and 3 time to ms ms after now, 3 is sencond ms later
        /// </summary>
        /// <param name="ms"></param>Duration of 2 to 3
        /// <returns></returns>
        public int SetToFromNow(ulong ms)
        {
            return SetToFromTime(DrcApp.TickCountFromBoot, ms);
        }

        /// <summary>
        /// Set 2 and 3 time to ms ms after time ti, 3 is sencond ms later
        /// </summary>
        /// <param name="ti"></param>acces Time
        /// <param name="ms"></param>Duration of 2 to 3
        /// <returns></returns>
        public int SetToFromTime(ulong ti, ulong ms)
        {
            // WarningDelayWhenNotouch is multiplied by 1000 and added after T2. For example, ti
            // 1000, ms 2000 and a delay of 5 give T2 3000 and T3 8000.
            int additionalDelay = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.TimingParams.WarningDelayWhenNotouch;

            // pour attendre sans tirer... on laisse un compteur gonfler après la fin du t3
            ulong zero = 0;
            T2 = zero;
            T3 = zero;
            T1 = ti;
            T2 = T1 + ms;
            T3 = T2 + (ulong)additionalDelay*1000UL;
            Update();
            return (1);
        }

        public int Update(ulong time = 0)
        {
            // Trace with T1 1000, T2 3000 and T3 8000: at 2000, PerCent1_2 is 50 and PerCent2_3 is
            // 0; at 5500, both are 100 and the T2 to T3 ratio is 50, so OverTime stays 0; at
            // 10500, the ratio is 150 and OverTime is 50.
            ulong t2_10 = 0;
            ulong t23_10 = 0;
            // A zero argument means now; passing a time lets a caller evaluate a given moment.
            if (time == 0)
                time = DrcApp.TickCountFromBoot;
            ulong d = 0;
            if (T1 != 0)
            {
                ulong delta = time - T1;
                if (T2 != 0)
                {
                    d = T2 - T1;
                }
                if (d != 0)
                {
                    // This is the integer percentage of the T1 to T2 span that has elapsed; it
                    // exceeds 100 past T2 and is capped when stored.
                    t2_10 = 100 * delta / d;
                }
                else
                {
                    t2_10 = 100;
                }
                if (t2_10 < 0)
                {
                    t2_10 = 0;
                }
            }
            d = 0;
            if (T2 < time)
            {
                ulong delta = time - T2;
                if (T3 != 0)
                {
                    d = T3 - T2;
                    if (d != 0)
                    {
                        t23_10 = 100 * delta / d;
                        if (t23_10 < 0)
                        {
                            t23_10 = 0;
                        }
                    }
                }
            }
            // The Inv values hold the unfilled remainder, except that a stage at 0 gives 0 rather
            // than 100.
            PerCent1_2.Value = Math.Min((long)t2_10, 100); // on limite à 100 <= coloration de l'outline
            PerCent2_3.Value = (t2_10 >= 100) ? 100 : 0;
            if (PerCent1_2.Value == 0)
                InvPerCent1_2.Value = 0;
            else
                InvPerCent1_2.Value = 100 - PerCent1_2.Value;

            if (PerCent2_3.Value == 0)
                InvPerCent2_3.Value = 0;
            else
                InvPerCent2_3.Value = 100 - PerCent2_3.Value;

            // Subtracting 100 counts only the progress past T3, clamped to 0 to 100; it reaches
            // 100 once a time equal to the T2 to T3 span has passed after T3.
            long ot = (long)(t23_10) - 100;
            ot = Math.Min(100, Math.Max(ot, 0));
            OverTime.Value = ot; // Used to animate the outline blinking
            return (0);
        }
    }
}
