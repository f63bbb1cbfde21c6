/*
 * Maps timing-device names to the COM port names of their FTDI USB serial channels, by two routes.
 * FindPortFor and FindFTDIPortFor ask the FTDI D2XX library for the connected devices and look for
 * one channel whose serial number is the enum name plus a letter A to D; they then open that
 * channel to read its COM port. FindPortsFor searches the Windows WMI Win32_PnPEntity list for
 * devices whose DeviceID carries a fixed FTDI bus prefix. It matches the name by exact text, by
 * prefix or by wildcard, and collects the COM port shown in each device's display name. Errors are
 * caught inside each method and reported as an empty string or null.
 */
using FTD2XX_NET;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Reflection;
using DradeZa.Quantum.UILib.BaseView;


namespace SyreDor.Class
{
    static class FtdiUsbPorts
    {
        /// <summary>
        /// This prefix is searched for inside each PnP DeviceID; the text after it is parsed by
        /// FindPortsFor(string).
        /// </summary>
        const string m_FtdiString = "FTDIBUS\\VID_0403+PID_6011+";

        public static string FindPortFor(StUsbDeviceList stDevice, QuantumSerial timSerial)
        {
            try
            {
                // Only the TIM023 and TIM021 entries are looked up; the INT217 entries and AnyFtdi
                // give an empty string.
                switch (stDevice)
                {
                    case StUsbDeviceList.TIM023_1PR:
                    case StUsbDeviceList.TIM023_2SE:
                    case StUsbDeviceList.TIM023_SIN:
                    case StUsbDeviceList.TIM021_1PR:
                    case StUsbDeviceList.TIM021_2SE:
                        return FindFTDIPortFor(stDevice, timSerial);
                    default:
                        return "";
                }
            }
            catch (Exception)
            {
                return "";
            }
        }

        public static string[] FindPortsFor(StUsbDeviceList uDevice)
        {
            try
            {
                string deviceName = uDevice.ToString();
                // AnyFtdi becomes the "*" wildcard, so every FTDI entity matches; any other entry
                // searches by its exact enum name.
                if (uDevice == StUsbDeviceList.AnyFtdi)
                {
                    deviceName = "*";
                }
                IEnumerable<string> results = FindPortsFor(deviceName);
                // A null result means there are no serial ports or no matching device, and it is
                // passed through as null.
                if (results == null)
                {
                    return null;
                }
                return results.ToArray();
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Selects the letter appended to the device name to form the serial number in
        /// FindFTDIPortFor: PC gives A, Serial1 B, Serial2 C and Serial3 D.
        /// </summary>
        public enum QuantumSerial
        {
            PC,			// for timing PC (FTD2XX_SERIAL_A)
            Serial1,	// for RS232 serial 1 (FTD2XX_SERIAL_B)
            Serial2,	// for RS232 serial 2 (FTD2XX_SERIAL_C)
            Serial3,	// for RS232 serial 3 (FTD2XX_SERIAL_D)
        }

        public enum StUsbDeviceList
        {
            INT217_1PR_1,  // 1+PR for timing left
            INT217_1PR_2,  // 1+PR for timing right
            INT217_2SE_1,  // 2+SE for timing left
            INT217_2SE_2,  // 2+SE for timing right
            INT217_SERIAL15_16, // serial 15 and serial 16 
            TIM023_1PR,     // TIM 023 "1" 
            TIM023_2SE,     // TIM 023 "2" 
            TIM023_SIN,     // TIM 023 "S" 
            TIM021_1PR,     // TIM 021 "1" 
            TIM021_2SE,     // TIM 021 "2" 

            AnyFtdi,        // used only when searching for a device serial number automatically
        }

        public static string FindFTDIPortFor(StUsbDeviceList deviceName, QuantumSerial s)
        {
            try
            {
                uint DevCount = 0;
                FTDI.FT_STATUS ftStatus = FTDI.FT_STATUS.FT_OK;
                FTDI usbDevice = new FTDI();
                // Determine the number of FTDI devices connected to the machine
                ftStatus = usbDevice.GetNumberOfDevices(ref DevCount);
                // When no FTDI devices are connected, the method returns an empty string before
                // any list is allocated.
                if (DevCount == 0)
                {
                    return "";
                }
                // Allocate storage
                FTDI.FT_DEVICE_INFO_NODE[] usbDeviceNode = new FTDI.FT_DEVICE_INFO_NODE[DevCount];
                // Get the device information list
                ftStatus = usbDevice.GetDeviceList(usbDeviceNode);
                if (ftStatus != FTDI.FT_STATUS.FT_OK)
                {
                    return "";
                }
                // The serial number is the enum name plus the channel letter; for example,
                // TIM023_2SE with Serial2 gives TIM023_2SEC.
                string sn = deviceName.ToString();
                switch (s)
                {
                    case QuantumSerial.PC: sn += "A"; break;
                    case QuantumSerial.Serial1: sn += "B"; break;
                    case QuantumSerial.Serial2: sn += "C"; break;
                    case QuantumSerial.Serial3: sn += "D"; break;
                }
                // Checking the device list first means a serial number that is not connected is
                // never opened.
                if (!usbDeviceNode.Any(p => p.SerialNumber == sn))
                {
                    return ("");
                }

                ftStatus = usbDevice.OpenBySerialNumber(sn);
                if (ftStatus != FTDI.FT_STATUS.FT_OK)
                {
                    usbDevice.ResetPort();
                    return ("");
                }
                string port;
                ftStatus = usbDevice.GetCOMPort(out port);
                // The device is closed before the GetCOMPort status is checked, so it is released
                // on both outcomes.
                usbDevice.Close();
                if (ftStatus != FTDI.FT_STATUS.FT_OK)
                {
                    return "";
                }
                return port;
            }
            catch (Exception e)
            {
                Misc.LogException("FtdiUsbPorts", MethodBase.GetCurrentMethod().Name, 0, e.Message.ToString());
                // Unlike the other failure paths, an exception here yields null, so a caller can
                // receive either null or an empty string when no port is found.
                return null;
            }
        }

        /// <summary>
        /// Returns all ports corresponding to the request by device name.
        /// </summary>
        /// <param name="deviceName">Device name, "*" for any device or a prefix ending with "*"</param>
        /// <returns>List of ports corresponding to the device</returns>
        public static IEnumerable<string> FindPortsFor(string deviceName)
        {
            try
            {
                // Do we have ports in the system
                if (SerialPort.GetPortNames().Length == 0)
                {
                    return null;
                }

                // Reached only when at least one COM port exists; it enumerates every Plug and
                // Play entity and keeps the FTDI ones.
                ManagementObjectSearcher mos = new ManagementObjectSearcher("Select * from Win32_PnPEntity");
                // Keyed by full DeviceID, so each entity is recorded once and the results come out
                // in DeviceID order, not in COM number order.
                SortedList<string, string> mslist = new SortedList<string, string>();

                foreach (ManagementObject mo in mos.Get())
                {
                    try
                    {
                        PropertyData PnPDeviceId = mo.Properties["DeviceID"];
                        if (PnPDeviceId.Value.ToString().Contains(m_FtdiString))
                        {
                            // Worked example: a remainder of "TIM021_2SEA\0000" has its backslash
                            // at index 11, so the letter before it is dropped and device becomes
                            // "TIM021_2SE", which is then compared with deviceName.
                            string device = PnPDeviceId.Value.ToString().Substring(m_FtdiString.Length);
                            int pos = device.IndexOf('\\');
                            char s = device.ElementAt(pos - 1);
                            device = device.Substring(0, pos - 1);
                            bool found = false;
                            if (deviceName == "*")
                            {
                                found = true;
                            }
                            else if (deviceName.Last() == '*')
                            {
                                string prefix = deviceName.Substring(0, deviceName.Length - 1);
                                // A device name shorter than the prefix makes Substring throw; the
                                // inner catch then skips that entity.
                                if (device.Substring(0, prefix.Length) == prefix)
                                {
                                    found = true;
                                }
                            }
                            else if (deviceName == device)
                            {
                                found = true;
                            }

                            if (found)
                            {
                                foreach (PropertyData prop in mo.Properties)
                                {
                                    if (prop.Name.IndexOf("Name") == 0) // only start of text "Name", but for french Windows it's "Nom"
                                    {
                                        // From a name such as "USB Serial Port (COM7)", the text
                                        // after "(" up to ")" gives "COM7".
                                        int index = prop.Value.ToString().IndexOf("(COM");
                                        if (index != -1)
                                        {
                                            string com = prop.Value.ToString().Substring(index + 1);
                                            index = com.IndexOf(')');
                                            com = com.Substring(0, index);
                                            if (!mslist.ContainsKey(PnPDeviceId.Value.ToString()))
                                            {
                                                mslist.Add(PnPDeviceId.Value.ToString(), com);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                        // empty catch
                    }
                }
                if (mslist.Count > 0)
                {
                    // Only the port names are returned; an empty result is reported as null rather
                    // than as an empty list.
                    return mslist.Select(elem => elem.Value).ToList();
                }
                return null;
            }
            catch (Exception e)
            {
                Misc.LogException("FtdiUsbPorts", MethodBase.GetCurrentMethod().Name, 0, e.Message.ToString());
                return null;
            }
        }
    }
}
