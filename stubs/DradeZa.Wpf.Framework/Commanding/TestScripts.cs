// Stand-in for the maker's DradeZa.Wpf.Framework.Commanding.TestScripts (not to be had):
// routes generic commands to the objects registered by name and plays the test script files
// (lines "label;VERB;args;" with WAIT, COMMAND, SOUND, GOSUB/BEGINSUB/ENDSUB and GOTO).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using DradeZa.Wpf.Framework.Services;

namespace DradeZa.Wpf.Framework.Commanding
{
    public sealed class TestScripts
    {
        private readonly Dictionary<string, KeyValuePair<object, Type>> m_Clients = new Dictionary<string, KeyValuePair<object, Type>>();
        private CancellationTokenSource m_Stop;

        public static TestScripts Instance { get; } = new TestScripts();

        /// <summary>
        /// Full paths of the script files (*.txt) in the TestScript folder of the current directory.
        /// </summary>
        public List<string> m_scriptFileList = new List<string>();

        public void RegisterForTestScripts(string name, object client, Type type)
        {
            lock (m_Clients)
            {
                m_Clients[name] = new KeyValuePair<object, Type>(client, type);
            }
        }

        public void RemoveMe(object client)
        {
            lock (m_Clients)
            {
                foreach (string name in m_Clients.Where(c => c.Value.Key == client).Select(c => c.Key).ToList())
                {
                    m_Clients.Remove(name);
                }
            }
        }

        /// <summary>
        /// "Property:parameter" executes the command held in that property of the object registered
        /// under the name, with the text after the first ':' as parameter (none without a ':').
        /// </summary>
        public void SendGenericCmd(string name, string command)
        {
            KeyValuePair<object, Type> client;
            lock (m_Clients)
            {
                if (!m_Clients.TryGetValue(name, out client))
                {
                    ServiceProvider.Logger.Log(EventLogEntryType.Warning, 0, string.Format("TestScripts: no client {0} for command {1}", name, command));
                    return;
                }
            }
            int colon = command.IndexOf(':');
            string property = colon < 0 ? command : command.Substring(0, colon);
            string parameter = colon < 0 ? null : command.Substring(colon + 1);
            ICommand cmd = client.Value.GetProperty(property)?.GetValue(client.Key, null) as ICommand;
            if (cmd == null)
            {
                ServiceProvider.Logger.Log(EventLogEntryType.Warning, 0, string.Format("TestScripts: {0} has no command {1}", name, property));
                return;
            }
            cmd.Execute(parameter);
        }

        public void UpdateScriptFileList()
        {
            string folder = Path.Combine(Directory.GetCurrentDirectory(), "TestScript");
            m_scriptFileList.Clear();
            if (Directory.Exists(folder))
            {
                m_scriptFileList.AddRange(Directory.GetFiles(folder, "*.txt").OrderBy(f => f, StringComparer.OrdinalIgnoreCase));
            }
        }

        /// <summary>
        /// "Play" starts the named script file (stopping a running one), "Stop" stops it.
        /// </summary>
        public void Command(string command, string parameter)
        {
            switch (command.ToUpperInvariant())
            {
                case "PLAY":
                    Play(parameter);
                    break;
                case "STOP":
                    m_Stop?.Cancel();
                    break;
                default:
                    ServiceProvider.Logger.Log(EventLogEntryType.Warning, 0, "TestScripts: unknown command " + command);
                    break;
            }
        }

        private void Play(string scriptName)
        {
            m_Stop?.Cancel();
            if (string.IsNullOrEmpty(scriptName))
            {
                ServiceProvider.Logger.Log(EventLogEntryType.Warning, 0, "TestScripts: no script to play");
                return;
            }
            UpdateScriptFileList();
            string file = m_scriptFileList.FirstOrDefault(f => string.Equals(Path.GetFileName(f), scriptName, StringComparison.OrdinalIgnoreCase))
                          ?? (File.Exists(scriptName) ? scriptName : null);
            if (file == null)
            {
                ServiceProvider.Logger.Log(EventLogEntryType.Warning, 0, "TestScripts: script not found " + scriptName);
                return;
            }
            string[] lines = File.ReadAllLines(file);
            CancellationTokenSource stop = new CancellationTokenSource();
            m_Stop = stop;
            // Commands run on the thread that started the script (the UI thread in the program).
            SynchronizationContext caller = SynchronizationContext.Current;
            new Thread(() => Run(lines, caller, stop.Token)) { IsBackground = true, Name = "TestScripts" }.Start();
        }

        private void Run(string[] lines, SynchronizationContext caller, CancellationToken stop)
        {
            Stack<int> returns = new Stack<int>();
            Dictionary<int, int> loopsLeft = new Dictionary<int, int>();
            try
            {
                for (int i = 0; i < lines.Length && !stop.IsCancellationRequested; i++)
                {
                    string[] f = lines[i].Split(';');
                    if (f.Length < 2 || lines[i].TrimStart().StartsWith("//"))
                        continue;
                    switch (Verb(lines[i]))
                    {
                        case "WAIT":
                            stop.WaitHandle.WaitOne(TimeSpan.FromSeconds(double.Parse(f[2].Trim(), CultureInfo.InvariantCulture)));
                            break;
                        case "COMMAND":
                            string name = f[2].Trim(), command = f[3].Trim();
                            if (caller != null)
                                caller.Send(s => SendGenericCmd(name, command), null);
                            else
                                SendGenericCmd(name, command);
                            break;
                        case "SOUND":
                            Console.Beep(int.Parse(f[2].Trim()), int.Parse(f[3].Trim()));
                            break;
                        case "GOSUB":
                            returns.Push(i);
                            i = IndexOfLabel(lines, f[2].Trim());
                            break;
                        case "BEGINSUB":
                            // A subroutine runs only through GOSUB: the flow steps over its body.
                            while (i < lines.Length - 1 && Verb(lines[i]) != "ENDSUB") i++;
                            break;
                        case "ENDSUB":
                            if (returns.Count > 0) i = returns.Pop();
                            break;
                        case "GOTO":
                            // Jumps back to the label as many times as the count says, then goes on.
                            int left;
                            if (!loopsLeft.TryGetValue(i, out left)) left = int.Parse(f[3].Trim());
                            if (left > 0)
                            {
                                loopsLeft[i] = left - 1;
                                i = IndexOfLabel(lines, f[2].Trim()) - 1;
                            }
                            else
                            {
                                loopsLeft.Remove(i);
                            }
                            break;
                        default:
                            ServiceProvider.Logger.Log(EventLogEntryType.Warning, 0, "TestScripts: unknown line " + lines[i]);
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                ServiceProvider.Logger.Log(EventLogEntryType.Error, 0, "TestScripts: script stopped: " + e.Message);
            }
        }

        private static string Verb(string line)
        {
            string[] f = line.Split(';');
            return f.Length < 2 ? string.Empty : f[1].Trim().ToUpperInvariant();
        }

        private static int IndexOfLabel(string[] lines, string label)
        {
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].Split(';')[0].Trim() == label) return i;
            }
            throw new InvalidOperationException("label not found: " + label);
        }
    }
}
