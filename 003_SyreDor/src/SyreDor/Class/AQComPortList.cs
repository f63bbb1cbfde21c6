/*
 * Keeps a process-wide queue of candidate COM port names, guarded by a Mutex, for callers that
 * take ports one at a time. FillList scans for ports only when the queue is empty. PopOne hands
 * out the queued names in order. In descriptor mode the scan looks up the port of one known USB
 * device. Otherwise it queues every serial port name the system reports. A caller typically calls
 * FillList, then calls PopOne until it returns an empty string, and the next FillList after that
 * starts a fresh scan.
 */
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;
using SyreDor.DataAccess;

namespace SyreDor.Class
{
    //---------------------------------------------------------------------------------
    class AQComPortList
    {
        //-----------------------------------------------------------------------------
        public int FillList()
        {
            // retCount stays 0 both when the mutex cannot be taken within 2000 ms and when an
            // exception is caught, so a 0 result does not tell "no ports" apart from a failed
            // attempt.
            int retCount = 0;
            try
            {
                // FillList and PopOne share this unnamed Mutex, so a scan and a dequeue never
                // interleave; being unnamed, it only orders threads inside this process.
                if (m_Mutex.WaitOne(2000))
                {
                    // A rescan happens only on an empty queue. While names from an earlier scan
                    // remain, the call just reports how many are left.
                    if (m_Queue.Count == 0)
                    {
                        //wee need new COM list
                        bool useDescriptor = SyreDor.DataAccess.DRCAccessGlobals.Instance.GlobalsCtx.ConnectionParams.UseDescriptor;
                        AQDebugAccess.Instance.TimerLogMessage("BuildComportList: Use Descriptor {0}", useDescriptor);

                        // In descriptor mode at most one port is queued. The three device entries
                        // are tried in the order TIM023_1PR, TIM023_2SE, TIM023_SIN, and the first
                        // non-empty result stops the search.
                        if (useDescriptor)
                        {
                            string TIM023PRPort = FtdiUsbPorts.FindPortFor(FtdiUsbPorts.StUsbDeviceList.TIM023_1PR, FtdiUsbPorts.QuantumSerial.PC);
                            if (!string.IsNullOrEmpty(TIM023PRPort))
                                m_Queue.Enqueue(TIM023PRPort);

                            //if nothing found for first, try with the second one
                            if (m_Queue.Count == 0)
                            {
                                TIM023PRPort = FtdiUsbPorts.FindPortFor(FtdiUsbPorts.StUsbDeviceList.TIM023_2SE, FtdiUsbPorts.QuantumSerial.PC);
                                if (!string.IsNullOrEmpty(TIM023PRPort))
                                    m_Queue.Enqueue(TIM023PRPort);
                            }
                            //if nothing found for first and second, try with the Sin
                            if (m_Queue.Count == 0)
                            {
                                TIM023PRPort = FtdiUsbPorts.FindPortFor(FtdiUsbPorts.StUsbDeviceList.TIM023_SIN, FtdiUsbPorts.QuantumSerial.PC);
                                if (!string.IsNullOrEmpty(TIM023PRPort))
                                    m_Queue.Enqueue(TIM023PRPort);
                            }


                        }
                        else
                        {
                            // either we do not use descriptors. In that case, it is pure hardware, or we have a fatal error.  
                            // Use then to get a list of avaliable com port from the windows system

                            foreach (string sport in SerialPort.GetPortNames())
                            {
                                // All names are queued unfiltered, in the order GetPortNames
                                // returns them.
                                m_Queue.Enqueue(sport);
                            }
                        }
                        
                        // Builds the log text, for example "ports:COM3;COM5;" for two queued
                        // ports, or just "ports:" when nothing was found.
                        string lStr = "ports:";
                        foreach(string s in m_Queue)
                        {
                            lStr += s + ";"; 
                        }
                        AQDebugAccess.Instance.TimerLogMessage("BuildCommportList End:{0}", lStr);
                        
                        AQDebugAccess.Instance.DebugMessage(DebugCategory.Connection, "Scan for valid COM port... Rebuild Comport List");
                    }
                    retCount = m_Queue.Count;
                    m_Mutex.ReleaseMutex();
                }

            }
            catch (System.Exception et)
            {
                DradeZa.Quantum.UILib.BaseView.Misc.LogException(this.GetType().ToString(),
                                                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                    0,
                                                    et.Message,
                                                    System.Diagnostics.EventLogEntryType.Error);
            }
            return retCount;
        }

        //-----------------------------------------------------------------------------
        public string PopOne()
        {
            // Returns an empty string when the queue is empty or when the mutex is not obtained
            // within 1000 ms, so callers treat "" as "no further port".
            string ret = "";
            if (m_Mutex.WaitOne(1000))
            {
                if (m_Queue.Count > 0)
                {
                    ret = m_Queue.Dequeue();
                }
                m_Mutex.ReleaseMutex();
            }
            return ret;
        }

        private readonly Mutex m_Mutex = new Mutex();
        private readonly Queue<string> m_Queue = new Queue<string>();
    }
}
