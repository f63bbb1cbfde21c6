/*
 * Exposes one shared RoutedUICommand through both the public field and the LeaveCmd property; the
 * static constructor creates it once with the text "Rec Start" and owner TimerCmd.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DradeZa.Quantum.UILib.Class
{
  public class TimerCmd
  {
    #region Private member
    public static System.Windows.Input.RoutedUICommand _LeaveCmd;
    #endregion
    #region Statics Constructors
    static TimerCmd()
    {
      _LeaveCmd = new System.Windows.Input.RoutedUICommand("Rec Start", "_LeaveCmd", typeof(TimerCmd));
    }
    #endregion

    #region Properties
    public static System.Windows.Input.RoutedUICommand LeaveCmd
    {
      get{return _LeaveCmd;}
    }
    #endregion
  }
}
