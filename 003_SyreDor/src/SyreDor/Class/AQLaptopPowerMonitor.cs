/*
 * Turns the system power status into six bindable wrapper values: level, text, tooltip,
 * visibility, plugged-in flag and low-battery flag. Each call to CheckLaptopBattery reads the
 * status once, rebuilds the tooltip from scratch and sets the flags according to the charge state.
 * The class is reached through the lazily created Instance.
 */
using System.Windows;
using System.Windows.Forms;
using DradeZa.Drc.DataDirectAcces;
using Application = System.Windows.Application;
using Binding = System.Windows.Data.Binding;
using NotifyIcon = System.Windows.Forms.NotifyIcon;


namespace SyreDor.Class
{
    public class AQLaptopPowerMonitor
    {
        //----------------------------------------
        private static AQLaptopPowerMonitor m_Instance;

        public static AQLaptopPowerMonitor Instance
        {
            get
            {
                // Creates the single instance on first access. Later reads return the same object,
                // so all bindings share one set of wrappers.
                return m_Instance ?? (m_Instance = new AQLaptopPowerMonitor());
            }
        }

        //-----------------------------------------------------------
        public CustomDataWrapper<Visibility> LaptopBatteryVisibility { get; set; }

        public CustomDataWrapper<string> LaptopBatteryTooltip { get; set; }

        public CustomDataWrapper<int> LaptopBatteryLevel { get; set; }

        public CustomDataWrapper<string> LaptopBatteryText { get; set; }

        public CustomDataWrapper<bool> LaptopBatteryPlugged { get; set; }

        public CustomDataWrapper<bool> LaptopLowBattery { get; set; }

        //-----------------------------
        //just store a ref leved
        private PowerStatus  sysInfo = System.Windows.Forms.SystemInformation.PowerStatus;

        //------------------------------------------------
        public AQLaptopPowerMonitor()
        {
            LaptopBatteryLevel = new CustomDataWrapper<int>();
            LaptopBatteryText = new CustomDataWrapper<string>();
            LaptopLowBattery = new CustomDataWrapper<bool>();
            // The indicator starts hidden until the first CheckLaptopBattery call decides
            // otherwise.
            LaptopBatteryVisibility = new CustomDataWrapper<Visibility>() { Value = Visibility.Hidden };
            LaptopBatteryPlugged = new CustomDataWrapper<bool>();
            LaptopBatteryTooltip = new CustomDataWrapper<string>();

        }


        //------------------------------------------------------------------------------
        public void CheckLaptopBattery()
        {
            // BatteryLifePercent is a fraction; for example 0.57 becomes 57, the text becomes
            // "57%" and the tooltip starts as "Laptop battery 57% ".
            int battPerc = (int)(sysInfo.BatteryLifePercent * 100);  //float from 0-1
            LaptopBatteryLevel.Value = battPerc;
            LaptopBatteryText.Value = battPerc.ToString() + "%";

            LaptopBatteryTooltip.Value = "Laptop battery " + LaptopBatteryText.Value+" ";

            // BatteryChargeStatus is a flags value, and these three tests use exact equality. A
            // combined value such as Low together with Charging does not match the Low branch and
            // falls through to the final else.
            if (sysInfo.BatteryChargeStatus == BatteryChargeStatus.NoSystemBattery)
            {
                // With no system battery, only visibility changes; the low-battery and plugged
                // flags keep whatever value the previous call left in them.
                LaptopBatteryVisibility.Value = Visibility.Hidden;
            }
            else if (sysInfo.BatteryChargeStatus == BatteryChargeStatus.Critical)
            {
                LaptopLowBattery.Value = true;
                LaptopBatteryVisibility.Value = Visibility.Visible;
                LaptopBatteryTooltip.Value += "(Critical! Connect power!)";
            }
            else if (sysInfo.BatteryChargeStatus == BatteryChargeStatus.Low)
            {
                LaptopLowBattery.Value = true;
                LaptopBatteryVisibility.Value = Visibility.Visible;
                LaptopBatteryTooltip.Value += "(Critical! Connect power!)";
            }
            else
            {
                // Any status other than the three exact matches counts as not low, so
                // LaptopLowBattery is reset here.
                LaptopLowBattery.Value = false; //Battery status returned to OK

                if (sysInfo.PowerLineStatus == System.Windows.Forms.PowerLineStatus.Online)
                {
                    LaptopBatteryPlugged.Value = true;
                    LaptopBatteryVisibility.Value = Visibility.Hidden;
                    // Charging is tested as a bit, so it is found even when combined with other
                    // flags such as High.
                    if ((sysInfo.BatteryChargeStatus & BatteryChargeStatus.Charging) == BatteryChargeStatus.Charging)
                    {
                        LaptopBatteryTooltip.Value += "(Plugged in,charging)";
                    }
                    else
                    {
                        LaptopBatteryTooltip.Value += "(Plugged in)";
                    }

                }
                else
                {
                    // On battery power the indicator is shown even when the charge is fine; on
                    // mains power, and in the branches above, it is shown only for Critical or
                    // Low.
                    LaptopBatteryVisibility.Value = Visibility.Visible;
                    LaptopBatteryPlugged.Value = false;
                    LaptopBatteryTooltip.Value += "(Not plugged in)";
                }
            }
        }
    }
}
