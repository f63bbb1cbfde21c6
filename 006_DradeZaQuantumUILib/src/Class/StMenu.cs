/*
 * Supports a WPF menu. ArmButtonColor registers an attached Brush property, transparent by
 * default, that is read and written through the GetBtnColor/SetBtnColor pair. StMenu holds an
 * observable list of StMenuItem entries, so bound item controls update whenever Add appends one.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using DradeZa.Quantum.Translation;

namespace DradeZa.Quantum.UILib.Class
{
  public  class ArmButtonColor
  {
    public static readonly DependencyProperty BtnColorProperty =
           DependencyProperty.RegisterAttached("BtnColor", typeof(System.Windows.Media.Brush), typeof(ArmButtonColor),
           new UIPropertyMetadata(System.Windows.Media.Brushes.Transparent));

    public static System.Windows.Media.Brush GetBtnColor(DependencyObject obj)
    {
      return (System.Windows.Media.Brush) obj.GetValue(BtnColorProperty);
    }

    public static void SetBtnColor(DependencyObject obj, System.Windows.Media.Brush value)
    {
      obj.SetValue(BtnColorProperty, value);
    }
  }

  public class StMenu
  {
    #region Constructor
    public StMenu()
    {
      MenuItemCollection = new ObservableCollection<StMenuItem>();
    }
    #endregion

    #region Properties
    public ObservableCollection<StMenuItem> MenuItemCollection
    {
      get;
      private set;
    }

    /// <summary>
    /// This is a plain index with no range check against MenuItemCollection and no change
    /// notification.
    /// </summary>
    public int SelectedItem
    {
      get;
      set;
    }
    #endregion

    #region Public methods
    public void Add(StMenuItem item)
    {
      MenuItemCollection.Add(item);
    }
    #endregion
  }
}
