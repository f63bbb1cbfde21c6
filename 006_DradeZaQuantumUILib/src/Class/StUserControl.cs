using System.Windows;
using System.Windows.Controls;
using DradeZa.Quantum.Core;
using DradeZa.Quantum.Translation;

namespace DradeZa.Quantum.UILib.Class
{
  public class StUserControl : UserControl
  {
    #region Public methods
    /// <summary>
    /// Provide local informations when user wants to leave the view.
    /// CAN BE overloaded
    /// </summary>
    /// <returns>Can leave the view ?</returns>
    public virtual bool CanLeaveView()
    {
      return true;
    }

    /// <summary>
    /// Do local actions before leaving the view.
    /// CAN BE overloaded
    /// </summary>
    public virtual void BeforeClose()
    {
    }
    #endregion
  }
}
