/*
 * Describes one menu entry: a display name and description, an icon path, an optional submenu, an
 * optional Type with an optional argument array, and a back-entry flag. Constructors that take
 * label keys get the displayed text from TranslateProvider.GetTranslation, passing the given text
 * along with the key. The other constructors store the text unchanged and set both labels to "Not
 * Defined". The shorter constructors chain to these, passing null for the unused submenu or type
 * and false for BackItem. Property setters raise PropertyChanged so bound menu views refresh.
 */
using System;
using DradeZa.Quantum.Core;
using DradeZa.Quantum.Translation;


namespace DradeZa.Quantum.UILib.Class
{
  public class StMenuItem : Notifier
  {
    #region Constructors
    public StMenuItem( string menuItemTextLabel,
                       string menuItemText,
                       string menuDescrLabel,
                       string menuDescr,
                       string icnPath,
                       StMenu subMenu,
                       Type classType,
                       bool backItem)
    {
      // The translated value assigned two lines down replaces this one, so only the translation
      // result is kept.
      m_MenuItemName = menuItemText;
      m_MenuItemNameLabel = menuItemTextLabel;
      m_MenuItemName = TranslateProvider.GetTranslation(menuItemTextLabel, menuItemText);
      m_MenuDescription = menuDescr;
      m_MenuDescriptionLabel = menuDescrLabel;
      m_MenuDescription = TranslateProvider.GetTranslation(m_MenuDescriptionLabel, menuDescr);
      m_MenuClassType = classType;
      m_IconPath = icnPath;
      m_SubMenu = subMenu;
      BackItem = backItem;
      ClassArgs = null;
    }

    /// <summary>
    /// Same as the constructor above, but keeps classArgs for ClassArgs; a null array is stored as
    /// it is.
    /// </summary>
    public StMenuItem( string menuItemTextLabel,
                       string menuItemText,
                       string menuDescrLabel,
                       string menuDescr,
                       string icnPath,
                       StMenu subMenu,
                       Type classType,
                       object[] classArgs,
                       bool backItem)
    {
      m_MenuItemName = menuItemText;
      m_MenuItemNameLabel = menuItemTextLabel;
      m_MenuItemName = TranslateProvider.GetTranslation(menuItemTextLabel, menuItemText);
      m_MenuDescription = menuDescr;
      m_MenuDescriptionLabel = menuDescrLabel;
      m_MenuDescription = TranslateProvider.GetTranslation(m_MenuDescriptionLabel, menuDescr);
      m_MenuClassType = classType;
      m_IconPath = icnPath;
      m_SubMenu = subMenu;
      BackItem = backItem;
      ClassArgs = classArgs;
    }

    /// <summary>
    /// This is the untranslated form: the given strings are stored as passed, with no
    /// TranslateProvider lookup.
    /// </summary>
    public StMenuItem(string menuItemText,
                      string menuDescr,
                      string icnPath,
                      StMenu subMenu,
                      Type classType,
                      bool backItem)
    {
      m_MenuItemName = menuItemText;
      m_MenuItemNameLabel = "Not Defined";
      m_MenuDescription = menuDescr;
      m_MenuDescriptionLabel = "Not Defined";
      m_MenuClassType = classType;
      m_IconPath = icnPath;
      m_SubMenu = subMenu;
      BackItem = backItem;
      ClassArgs = null;
    }

    public StMenuItem( string menuItemText,
                       string menuDescr,
                       string icnPath,
                       StMenu subMenu,
                       Type classType,
                       object[] classArgs,
                       bool backItem)
    {
      m_MenuItemName = menuItemText;
      m_MenuItemNameLabel = "Not Defined";
      m_MenuDescription = menuDescr;
      m_MenuDescriptionLabel = "Not Defined";
      m_MenuClassType = classType;
      m_IconPath = icnPath;
      m_SubMenu = subMenu;
      BackItem = backItem;
      ClassArgs = classArgs;
    }

    /// <summary>
    /// Submenu entry: classType is null and BackItem is false.
    /// </summary>
    public StMenuItem(string menuItemText,
                      string menuDescr,
                      string icnPath,
                      StMenu subMenu) : this(menuItemText, menuDescr, icnPath, subMenu , null, false)
    {
    }

    /// <summary>
    /// Submenu entry whose backItem flag is chosen by the caller; classType is null.
    /// </summary>
    public StMenuItem(string menuItemText,
                      string menuDescr,
                      string icnPath,
                      StMenu subMenu,
                      bool backItem) : this(menuItemText, menuDescr, icnPath, subMenu, null, backItem)
    {
    }

    /// <summary>
    /// Type entry with no submenu, no arguments and BackItem false.
    /// </summary>
    public StMenuItem(string menuItemText,
                      string menuDescr,
                      string icnPath,
                      Type classType) : this(menuItemText, menuDescr, icnPath, null, classType, false)
    {
    }

    /// <summary>
    /// Type entry with constructor arguments; it chains to the classArgs overload with subMenu
    /// null.
    /// </summary>
    public StMenuItem( string menuItemText,
                       string menuDescr,
                       string icnPath,
                       Type classType,
                       object[] classArgs) : this(menuItemText, menuDescr, icnPath, null, classType, classArgs, false)
    {
    }
    #endregion

    #region Private member
    private string m_MenuItemName;
    private string m_MenuDescription;
    private string m_MenuItemNameLabel;
    private string m_MenuDescriptionLabel;
    private string m_IconPath;
    private Type m_MenuClassType;
    private StMenu m_SubMenu;
    #endregion

    #region Properties
    /// <summary>
    /// This is an auto-property, so unlike the other members it raises no PropertyChanged.
    /// </summary>
    public bool BackItem
    {
      get;
      set;
    }

    public string IconPath
    {
      get { return m_IconPath; }
      set { m_IconPath = value; OnPropertyChanged("IconPath"); }
    }

    public string MenuItemName
    {
      get { return m_MenuItemName; }
      set { m_MenuItemName = value; OnPropertyChanged("MenuItemName"); }
    }

    public string MenuItemNameLabel
    {
      get { return m_MenuItemNameLabel; }
      set { m_MenuItemNameLabel = value; OnPropertyChanged("MenuItemNameLabel"); }
    }

    public string MenuDescription
    {
      get { return m_MenuDescription; }
      set { m_MenuDescription = value; OnPropertyChanged("MenuDescription"); }
    }

    public string MenuDescriptionLabel
    {
      get { return m_MenuDescriptionLabel; }
      set { m_MenuDescriptionLabel = value; OnPropertyChanged("MenuDescriptionLabel"); }
    }

    public Type MenuClassType
    {
      get { return m_MenuClassType; }
      set { m_MenuClassType = value; OnPropertyChanged("MenuClassType"); }
    }

    /// <summary>
    /// Read-only, so the submenu is fixed at construction, though StMenu.Add can still append items
    /// to it.
    /// </summary>
    public StMenu SubMenu
    {
      get { return m_SubMenu; }
    }

    /// <summary>
    /// The setter is private, and the value is null for constructors without a classArgs parameter.
    /// </summary>
    public object[] ClassArgs
    {
      get;
      private set;
    }
    #endregion
  }
}
