/*
 * Tracks which keyboard shortcuts are currently allowed. KeyStructure turns a modifier and a key
 * into a string key. TimerKeyboardMgr keeps a dictionary from that string to an enabled flag:
 * AddKey registers keys as disabled, EnableKey and DisableKey flip registered ones, and IsKeyValid
 * answers the lookup.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace DradeZa.Quantum.UILib.Class
{
  public class KeyStructure
  {
    #region Constructor
    public KeyStructure(ModifierKeys modKey, Key keyCode)
    {
      HasBeenHandled = true;
      m_modKey = modKey;
      m_keyCode = keyCode;
    }
    public KeyStructure(Key keyCode)
    {
      HasBeenHandled = true;
      m_modKey = ModifierKeys.None;
      m_keyCode = keyCode;
    }
    #endregion
    #region Private member
    private ModifierKeys m_modKey;
    private Key m_keyCode;
    private bool m_hasBeenHandled;

    public bool HasBeenHandled
    {
      get { return m_hasBeenHandled; }
      set { m_hasBeenHandled = value; }
    }
    #endregion
    #region Properties
    public Key KeyCode
    {
      get { return m_keyCode; }
      set { m_keyCode = value; }
    }

    public ModifierKeys ModCode
    {
      get { return m_modKey; }
      set { m_modKey = value; }
    }

    /// <summary>
    /// Concatenates the enum names: Control with S gives "ControlS" and a plain F1 gives "NoneF1".
    /// Combined modifiers give a comma-separated name such as "Control, ShiftS".
    /// </summary>
    public string KeyRef
    {
      get { return m_modKey.ToString() + m_keyCode.ToString(); }
    }
    #endregion
  }

  public class TimerKeyboardMgr
  {
    #region Private member
    private Dictionary<string, bool> m_KeyDictionary = new Dictionary<string, bool>();
    #endregion

    #region Constructor
    public TimerKeyboardMgr()
    {
    }
    #endregion

    #region Behaviors
    /// <summary>
    /// A key already present keeps its current enabled state, and duplicates in the list are
    /// ignored.
    /// </summary>
    public void AddKey(List<KeyStructure> keyList)
    {
      foreach (KeyStructure key in keyList)
      { 
        string keyRef = key.KeyRef;
        if (m_KeyDictionary.ContainsKey(keyRef) == false)
        {
          m_KeyDictionary.Add(keyRef, false);
        }
      }
    }

    public void RemoveAllKeys()
    {
      m_KeyDictionary.Clear();
    }

    public void EnableKey(List<KeyStructure> keyList)
    {
      foreach (KeyStructure key in keyList)
      {
        this.EnableKey(key);
      }
    }

    public void EnableKey(KeyStructure keyToEnable)
    {
      string keyRef = keyToEnable.KeyRef;
      // Unregistered keys are ignored, so a key must go through AddKey before it can be enabled.
      if (m_KeyDictionary.ContainsKey(keyRef))
      {
        m_KeyDictionary.Remove(keyRef);
        m_KeyDictionary.Add(keyRef, true);
      }
    }

    public void DisableKey(List<KeyStructure> keyList)
    {
      foreach (KeyStructure key in keyList)
      {
        this.DisableKey(key);
      }
    }

    public void DisableKey(KeyStructure keyToDisable)
    {
      string keyRef = keyToDisable.KeyRef;
      if (m_KeyDictionary.ContainsKey(keyRef))
      {
        m_KeyDictionary.Remove(keyRef);
        m_KeyDictionary.Add(keyRef, false);
      }
    }

    /// <summary>
    /// TryGetValue leaves isHandled false for an unknown key, so unregistered keys report invalid
    /// just like disabled ones.
    /// </summary>
    public bool IsKeyValid(KeyStructure keyToCheck)
    {
      string keyRef = keyToCheck.KeyRef;
      bool isHandled;
      m_KeyDictionary.TryGetValue(keyRef, out isHandled);
      return isHandled;
    }
    #endregion
  }
}
