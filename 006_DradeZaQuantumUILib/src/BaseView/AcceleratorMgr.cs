/*
 * Loads keyboard shortcut definitions from semicolon-separated files and keeps the active ones in
 * a static table keyed by key combination. It then dispatches key presses to commands that it
 * finds by reflection on registered views. Setting Keyboards.CurrentKeyBoard reads one file into a
 * startup list. A view then calls AddMyAccellerators, which clears its old entries, records the
 * view as a client and copies its own accelerators into KeysFunctDict. Whenever that table gains
 * or loses a key, the whole key set is re-registered with StTimerShell.TimerKeyManager. Range "*"
 * accelerators fire from the shell's global key event, and range "A" accelerators fire through
 * LocalWindowChronoKeyDown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using DradeZa.Quantum.UILib;
using DradeZa.Quantum.UILib.Class;
using DradeZa.Wpf.Framework.Commanding;

namespace DradeZa.Quantum.UILib.BaseView
{
	/// <summary>
	/// Links an owner name to a view object and to the type whose properties SendGenericCmd looks
	/// up by name; the property is read from m_ownerObj, so for an instance property that object
	/// must be of m_ownerType.
	/// </summary>
	internal class KeyboardOneClient
	{
		public object m_ownerObj;
		public string m_ownerName;
		public Type m_ownerType;
	}

	public class Keyboards
	{
		private static string m_KeyBoardsPath;
		private static string m_CurrentKeyBoard;
		private static List<string> m_KeyBoardsList = new List<string>();
		/// <summary>
		/// Maps the translation key in column 6 of a keyboard file to the text in column 5; rebuilt
		/// as a new object on each file read.
		/// </summary>
		private static Dictionary<string, string> m_DorroTraDict = new Dictionary<string, string>();

		//  accelerators used at startup till user change it
		private static List<Accelerator> m_acceleratorList = new List<Accelerator>();

		//  accelerators currently used 
		private static Dictionary<string, List<Accelerator>> m_KeysFunctDict = new Dictionary<string, List<Accelerator>>();

		public Keyboards()
		{
		}

		public static string KeyBoardsPath
		{
			get
			{
				return m_KeyBoardsPath;
			}
			set
			{
				m_KeyBoardsPath = value;
			}
		}

		public static string CurrentKeyBoard
		{
			get
			{
				return m_CurrentKeyBoard;
			}
			set
			{
				// Setting the board always resets the folder to a Keyb subfolder of the current
				// directory, overriding any earlier KeyBoardsPath, then reloads the file at once.
				m_KeyBoardsPath = Directory.GetCurrentDirectory() + "\\Keyb";
				m_CurrentKeyBoard = value;
				ReadAcceleratorsFromFile();
			}
		}

		/// <summary>
		/// Keyed by KeyStructure.KeyRef; each list holds every accelerator on that combination, and
		/// only the first entry's KeyStruct is handed to the key manager.
		/// </summary>
		public static Dictionary<string, List<Accelerator>> KeysFunctDict
		{
			get
			{
				return m_KeysFunctDict;
			}
			set
			{
				m_KeysFunctDict = value;
			}
		}

		public static List<string> KeyBoardsList
		{
			get
			{
				return m_KeyBoardsList;
			}
			set
			{
				m_KeyBoardsList = value;
			}
		}

		/// <summary>
		/// Builds one display entry per Keyb.* file: the suffix after "Keyb." plus the first line
		/// with "//" turned into ": " and ";" dropped, so Keyb.FR starting with "//French;" gives
		/// "FR: French". A missing or unset folder leaves the list untouched; an error after Clear
		/// is logged and leaves it partly filled.
		/// </summary>
		public static void UpdateKeyboardsList()
		{
			try
			{
				if (!Directory.Exists(m_KeyBoardsPath))
				{
                    return;
                }
				
				string[] kbFileNameList = Directory.GetFiles(m_KeyBoardsPath, "Keyb.*");
				m_KeyBoardsList.Clear();

				string item;

				foreach (string kbFileName in kbFileNameList)
				{
					item = kbFileName.Substring(kbFileName.LastIndexOf("\\") + 1).Replace("Keyb.", "");
					StreamReader reader = new StreamReader(kbFileName);
					item += reader.ReadLine().Replace("//", ": ").Replace(";", "");
					reader.Close();
					m_KeyBoardsList.Add(item);
				}
			}
			catch (Exception ex)
			{
				Misc.LogException("Keyboards", System.Reflection.MethodBase.GetCurrentMethod().Name, 0, ex.Message, System.Diagnostics.EventLogEntryType.Error);
			}
		}

		/// <summary>
		/// Drops Owner's accelerators from every key list; with fRemoveAll false, entries whose
		/// ActionRange is "*" stay, so global shortcuts outlive the local ones. Keys left with an
		/// empty list leave the table, and only then is the key manager cleared and refilled.
		/// </summary>
		public static void RemoveMe(string Owner, bool fRemoveAll)
		{
			try 
            {   //  remove the entried in the keyb dictionnary
				List<string> keysToRemove = new List<string>();
				foreach (KeyValuePair<string, List<Accelerator>> kv in m_KeysFunctDict)
				{
					List<Accelerator> lstAcc = kv.Value;
					for (int i = 0; i < lstAcc.Count; i++)
					{
						Accelerator acc = lstAcc[i];
						if (acc.Owner == Owner)
						{
							if (fRemoveAll || acc.ActionRange != "*")
							{
								lstAcc.RemoveAt(i);
							}
						}
						if (lstAcc.Count == 0)
						{
							keysToRemove.Add(kv.Key);
						}
					}
				}

				foreach (string keyToRemove in keysToRemove)
				{
					m_KeysFunctDict.Remove(keyToRemove);
				}

				if (keysToRemove.Count == 0)
				{
					return;
				}

				//    refresh the key manager
				StTimerShell.TimerKeyManager.RemoveAllKeys();
				List<KeyStructure> newKeys = new List<KeyStructure>();
				foreach (KeyValuePair<string, List<Accelerator>> kv in m_KeysFunctDict)
				{
					if (kv.Value.Count > 0)
					{
						newKeys.Add(kv.Value[0].KeyStruct);
					}
				}
				StTimerShell.TimerKeyManager.AddKey(newKeys);
				StTimerShell.TimerKeyManager.EnableKey(newKeys);
			}
						catch (Exception ex)
			{
				Misc.LogException("Keyboards", System.Reflection.MethodBase.GetCurrentMethod().Name, 0, ex.Message, System.Diagnostics.EventLogEntryType.Error);
			}
		}

		/// <summary>
		/// Parses Keyb.&lt;CurrentKeyBoard&gt; into fresh m_acceleratorList and m_DorroTraDict
		/// without touching KeysFunctDict, so a view sees the new board only after GenerateKeyList
		/// runs for it. Columns are owner; range; function; key; modifiers; text; optional
		/// translation key, with double quotes stripped first.
		/// </summary>
		private static void ReadAcceleratorsFromFile()
		{
			try
			{
				ModifierKeysValueSerializer modKeySerializer = new ModifierKeysValueSerializer();
				KeyValueSerializer keySerializer = new KeyValueSerializer();
				StreamReader myStreamReader = new StreamReader(KeyBoardsPath + "\\Keyb." + CurrentKeyBoard);

				m_DorroTraDict = new Dictionary<string, string>();
				m_acceleratorList = new List<Accelerator>();

				string keys;
				string modCode;
				string accelText;
				int nLines = 0;

				while (!myStreamReader.EndOfStream)
				{
					try
					{
						string fileLine = myStreamReader.ReadLine();
						nLines++;

						// Lines starting with // or shorter than six characters are skipped as
						// comments or blanks.
						if (fileLine.StartsWith("//") || fileLine.Length < 6)
                        {
                            continue;
                        }

                        fileLine = fileLine.Replace("\"", "");

						string[] fileLineData = fileLine.Split(';');
						// Example: Main;A;Start;F5;NONE;Start race;TR_START stores TR_START ->
						// "Start race" here and an F5 accelerator with no modifiers below; a later
						// line with the same translation key overwrites the text.
						if (fileLineData.Length > 6)
						{
							String translationKey = fileLineData[6].Trim();
							if (translationKey != "" && translationKey != "NONE")
							{
								String translationValue = fileLineData[5].Trim();
								if (translationValue != "")
								{
									if (m_DorroTraDict.ContainsKey(translationKey))
									{
										m_DorroTraDict[translationKey] = translationValue;
									}
									else
									{
										m_DorroTraDict.Add(translationKey, translationValue);
									}
								}
							}
						}

						Accelerator currAccelerator = new Accelerator();

						currAccelerator.Owner = fileLineData[0].Trim();
						currAccelerator.ActionRange = fileLineData[1].Trim();
						currAccelerator.FunctionName = fileLineData[2].Trim();

						keys = fileLineData[3].Trim();
						modCode = fileLineData[4].Trim();
						currAccelerator.Text = fileLineData[5].Trim();

						ModifierKeys mdk;
						// NONE means no modifier; other values go through WPF's modifier text
						// converter, e.g. Ctrl+Shift.
						if (modCode != "NONE")
						{
							mdk = (ModifierKeys)modKeySerializer.ConvertFromString(modCode, null);
						}
						else
						{
							mdk = ModifierKeys.None;
						}

						Key lKey = (Key)keySerializer.ConvertFromString(keys, null);
						currAccelerator.KeyStruct = new KeyStructure(mdk, lKey);

						m_acceleratorList.Add(currAccelerator);
					}
					catch (Exception ex)
					{
						// A bad line is logged with its line count and skipped, so the rest of the
						// file still loads.
						Misc.LogException("Keyboards", System.Reflection.MethodBase.GetCurrentMethod().Name, nLines, ex.Message, System.Diagnostics.EventLogEntryType.Error);
					}
				}
			}
			catch (Exception ex)
			{
				Misc.LogException("Keyboards", System.Reflection.MethodBase.GetCurrentMethod().Name, 0, ex.Message, System.Diagnostics.EventLogEntryType.Error);
			}
		}

		/// <summary>
		/// Copies Owner's accelerators from the loaded board into KeysFunctDict, replacing an entry
		/// with the same owner and function on that key or appending otherwise. nRefresh counts
		/// only keys new to the table, since only then does the registered key set change.
		/// </summary>
		public static void GenerateKeyList(string Owner)
		{

			try
			{
				int nRefresh = 0;
				foreach (Accelerator acc in m_acceleratorList)
				{
					if (acc.Owner != Owner)
					{
                        continue;
                    }

					if (!m_KeysFunctDict.ContainsKey(acc.KeyStruct.KeyRef))
					{
						List<Accelerator> lstAcc = new List<Accelerator>();
						lstAcc.Add(acc);
						m_KeysFunctDict.Add(acc.KeyStruct.KeyRef, lstAcc);
						nRefresh++;
					}
					else
					{
						List<Accelerator> lstAcc = m_KeysFunctDict[acc.KeyStruct.KeyRef];
						bool found = false;
						for (int i = 0; i < lstAcc.Count; i++)
						{
							if (lstAcc[i].Owner == acc.Owner && lstAcc[i].FunctionName == acc.FunctionName)
							{
								lstAcc[i] = acc;
								found = true;
							}
						}
						if (!found)
						{
							lstAcc.Add(acc);
						}
					}
				}

				if (nRefresh == 0)
				{
					return;
				}

				//    refresh the key manager
				StTimerShell.TimerKeyManager.RemoveAllKeys();
				List<KeyStructure> newKeys = new List<KeyStructure>();
				foreach (KeyValuePair<string, List<Accelerator>> kv in m_KeysFunctDict)
				{
					if (kv.Value.Count > 0)
					{
						newKeys.Add(kv.Value[0].KeyStruct);
					}
				}
				StTimerShell.TimerKeyManager.AddKey(newKeys);
				StTimerShell.TimerKeyManager.EnableKey(newKeys);
			}
			catch (Exception ex)
			{
				Misc.LogException("Keyboards", System.Reflection.MethodBase.GetCurrentMethod().Name, 0, ex.Message, System.Diagnostics.EventLogEntryType.Error);
			}
		}

		/// <summary>
		/// Returns the live dictionary; the next file read swaps in a new object, so a held
		/// reference keeps the old translations.
		/// </summary>
		public static object GetDictionnaryForDorroTra()
		{
			return m_DorroTraDict;
		}
	}


	/// <summary>
	/// One line of a keyboard file; strings start empty and KeyStruct keeps its default until the
	/// reader assigns it.
	/// </summary>
	public class Accelerator
	{
		private string m_Text;
		private string m_FunctionName;
		private string m_Owner;
		private string m_ActionRange;
		private KeyStructure m_keyStruct;


		public Accelerator()
		{
			m_Text = "";
			m_FunctionName = "";
			m_Owner = "";
			m_ActionRange = "";
		}

		public string Text
		{
			get
			{
				return m_Text;
			}
			set
			{
				m_Text = value;
			}
		}

		public string Owner
		{
			get
			{
				return m_Owner;
			}
			set
			{
				m_Owner = value;
			}
		}

		/// <summary>
		/// This class dispatches only "*" (from the shell's global key event) and "A" (from a
		/// view's own key event); other values are stored but not dispatched here.
		/// </summary>
		public string ActionRange
		{
			get
			{
				return m_ActionRange;
			}
			set
			{
				m_ActionRange = value;
			}
		}

		public string FunctionName
		{
			get
			{
				return m_FunctionName;
			}
			set
			{
				m_FunctionName = value;
			}
		}

		public KeyStructure KeyStruct
		{
			get
			{
				return m_keyStruct;
			}
			set
			{
				m_keyStruct = value;
			}
		}
	}

	public class KeyboardAcceleratorManagerForOneView
	    //keyboardaccelleratormanager is used in all the different views which has accelerators.   Changed to a singleton to avoid register the external shortcut keys in each  subview.
	{
		/// <summary>
		/// At most one record per owner name, since AddMyAccellerators removes the previous one
		/// before adding.
		/// </summary>
		List<KeyboardOneClient> m_clientList = new List<KeyboardOneClient>();

		private static KeyboardAcceleratorManagerForOneView m_Instance;
		//constructor
		public KeyboardAcceleratorManagerForOneView()
		{
			// Each instance subscribes to the static shell event; Instance creates one shared
			// instance on first use.
			StTimerShell.OnChronoKeyDown += StTimerShell_OnChronoKeyDown;
		}

		public static KeyboardAcceleratorManagerForOneView Instance
		{
			get
			{
				if (m_Instance == null)
				{
					m_Instance = new KeyboardAcceleratorManagerForOneView();
				}
				return m_Instance;
			}
		}
		//  AddMyAccellerators  || RemoveMyAccellerators  apis are  called in each subview in constructor or when a new keyboard is loaded
		//  sender is a subview which should manage accelerators
		//  type is the commandManager class
		public void AddMyAccellerators(object sender, Type type)
		{
			try
			{
				Type lType = sender.GetType();
				AddMyAccellerators(lType.Name, sender, type);
			}
			catch (Exception ex)
			{
				Misc.LogException(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, 0, ex.Message, System.Diagnostics.EventLogEntryType.Error);
			}
		}

		/// <summary>
		/// Calling again for the same owner replaces its table entries and client record, then
		/// reloads its accelerators from the current board.
		/// </summary>
		public void AddMyAccellerators(string ownerName, object sender, Type type)
		{
			Keyboards.RemoveMe(ownerName, true);
			RemoveClient(ownerName);

			KeyboardOneClient client = new KeyboardOneClient();
			client.m_ownerName = ownerName;
			client.m_ownerObj = sender;
			client.m_ownerType = type;
			m_clientList.Add(client);

			Keyboards.GenerateKeyList(ownerName);
		}


		private void RemoveClient(string ownerName)
		{
			foreach (KeyboardOneClient client in m_clientList)
			{
				if (client.m_ownerName == ownerName)
				{
					m_clientList.Remove(client);
					break;
				}
			}
		}

		private void RemoveClient(object sender)
		{
			foreach (KeyboardOneClient client in m_clientList)
			{
				if (client.m_ownerObj == sender)
				{
					m_clientList.Remove(client);
					break;
				}
			}
		}

		/// <summary>
		/// Finds the owner name by object identity; an unregistered sender leaves ownerName empty,
		/// so only accelerators with an empty Owner are affected. With RemoveAll false the client
		/// stays registered and its "*" accelerators remain.
		/// </summary>
		public void RemoveMyAccellerators(object sender, bool RemoveAll = true)
		{
			String ownerName = "";
			foreach (KeyboardOneClient kv in m_clientList)
			{
				if (kv.m_ownerObj == sender)
				{
					ownerName = kv.m_ownerName;
					break;
				}
			}
			if (RemoveAll)
			{
				RemoveClient(ownerName);
			}

			Keyboards.RemoveMe(ownerName, RemoveAll);
		}


		public void RemoveMyAccellerators(string ownerName, object sender, bool RemoveAll = true)
		{
			if (RemoveAll)
			{
				RemoveClient(ownerName);
			}

			Keyboards.RemoveMe(ownerName, RemoveAll);
		}

		/// <summary>
		/// Fires range "A" accelerators whose owner equals both the sender's type name and a
		/// client's name, marking the event handled only when a command actually ran.
		/// </summary>
		public void LocalWindowChronoKeyDown(object Sender, KeyEventArgs e)
		{
			Key key = e.Key;
			// With Alt held WPF reports Key.System and puts the real key in SystemKey.
			if (key == Key.System)
				{
					key = e.SystemKey;
				}

			KeyStructure currentKeys = new KeyStructure(Keyboard.Modifiers, key);
			KeyStructure keysPressed = new KeyStructure(currentKeys.ModCode, currentKeys.KeyCode);

			List<Accelerator> fnList = new List<Accelerator>();
			Keyboards.KeysFunctDict.TryGetValue(keysPressed.KeyRef, out fnList);
			// No list for this combination: the entry is removed and the press ignored.
			if (fnList == null)
			{
				Keyboards.KeysFunctDict.Remove(keysPressed.KeyRef);
				return;
			}

			foreach (Accelerator acc in fnList)
			{
				foreach (KeyboardOneClient client in m_clientList)
				{
					if (acc.Owner != Sender.GetType().Name)
					{
                        continue;
                    }

					if (acc.Owner == client.m_ownerName && acc.ActionRange == "A")
					{
						if (SendGenericCmd(acc.FunctionName, client))
						{
							e.Handled = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs for each key the shell window accepts. HasBeenHandled is set for every matching "*"
		/// accelerator of a registered owner, whether or not its command ran, and Window_KeyDown
		/// reads it afterwards.
		/// </summary>
		void StTimerShell_OnChronoKeyDown(object Sender, KeyStructure keysPressed)
		{
			KeyStructure test = new KeyStructure(keysPressed.ModCode, keysPressed.KeyCode);

			List<Accelerator> fnKeyList = new List<Accelerator>();
			Keyboards.KeysFunctDict.TryGetValue(test.KeyRef, out fnKeyList);
			if (fnKeyList == null)
			{
				Keyboards.KeysFunctDict.Remove(test.KeyRef);
				return;
			}

			keysPressed.HasBeenHandled = false;

			foreach (Accelerator acc in fnKeyList)
			{
				foreach (KeyboardOneClient client in m_clientList)
				{
					if (acc.Owner == client.m_ownerName && acc.ActionRange == "*")
					{
						SendGenericCmd(acc.FunctionName, client);
						keysPressed.HasBeenHandled = true;
					}
				}
			}
		}

		/// <summary>
		/// A name with a colon is split there, so "Goto:3" reads property Goto and executes it with
		/// the string "3"; text after a second colon is dropped, and without one the parameter is
		/// null. True comes back only after Execute, and nErr tags the failing stage in the log.
		/// </summary>
		private bool SendGenericCmd(string commandName, KeyboardOneClient client)
		{
			int nErr = 0;
			try
			{
				object par = null;
				if (commandName.Contains(":"))
				{
					String[] cmdArray = commandName.Split(':');
					par = cmdArray[1];
					commandName = cmdArray[0];
				}

				nErr = 1;
				//The CommandManager we are using can have handle many commands internally with a dictionnary of commands. 
				//Here, we are using the reflexion to get the PropertyInfo (which is the Command in the CommandManager) corresponding to the 
				//commandName
				System.Reflection.PropertyInfo propInfo = client.m_ownerType.GetProperty(commandName);

				if (propInfo == null)
				{
					Misc.LogException("Keyboards", System.Reflection.MethodBase.GetCurrentMethod().Name, 0, string.Format("Keyboard ShortCut Command {0} not found for client {1}", commandName, client.m_ownerName), System.Diagnostics.EventLogEntryType.Error);
					return false;
				}

				nErr = 2;
				//We get the object, if found we invoke it.
				StCommand cmd = propInfo.GetValue(client.m_ownerObj, null) as StCommand;
				if (cmd == null)
				{
					Misc.LogException("Keyboards", System.Reflection.MethodBase.GetCurrentMethod().Name, 0, string.Format("Keyboard ShortCut Client {0} not found ", client.m_ownerName), System.Diagnostics.EventLogEntryType.Error);
					return false;
				}

				nErr = 3;
				cmd.Execute(par);

				return true;

			} //Try
			catch (Exception ex)
			{
				Misc.LogException(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, nErr, ex.Message, System.Diagnostics.EventLogEntryType.Error);
			}


			return false;
		}
	} //class KeyboardAcceleratorManagerForOneView
} //DradeZa.Quantum.UILib.BaseView
