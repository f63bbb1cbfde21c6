/*
 * Property-grid editor for a folder path. ResolveEditor binds the control's Value to the grid
 * item's Value, two-way unless the item is read-only, and attaches PathValidationRule. The browse
 * button writes the chosen folder into Value, and the binding carries it back to the item.
 */
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;
using Xceed.Wpf.Toolkit.PropertyGrid;
using DradeZa.Quantum.Translation;

namespace SyreDor.IOsParams
{
    /// <summary>
    /// Interaction logic for FolderNamePicker.xaml
    /// </summary>
    public partial class FolderNamePicker : UserControl, ITypeEditor
    {
 #region members
    public DradeZa.Wpf.Framework.BusinessObjects.DataWrapper<string> MyPath { get; set; }

    public FolderNamePicker()
    {
      InitializeComponent();
    }

    #endregion members

    #region properties

    /// <summary>
    /// Default null and two-way by default, so bindings to Value need no explicit Mode.
    /// </summary>
    public static readonly DependencyProperty ValueProperty =     DependencyProperty.Register("Value", typeof(string), typeof(FolderNamePicker),new FrameworkPropertyMetadata((string)null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    public string Value
    {
      get
      {
        return (string)GetValue(ValueProperty);
      }
      set
      {
        SetValue(ValueProperty, value);
      }
    }
    #endregion properties

    #region events

    /// <summary>
    /// The dialog opens at the current Value. Value is replaced whenever SelectedPath is non-empty,
    /// whatever ShowDialog returns.
    /// </summary>
    private void Button_Click(object sender, RoutedEventArgs e)
    {
      string path = Value;
      using (var ofd = new System.Windows.Forms.FolderBrowserDialog())
      {
        ofd.SelectedPath = path;
        ofd.ShowDialog();
        if (ofd.SelectedPath == "") return;
        Value = ofd.SelectedPath ;
      }
    }

    // ITypeEditor implementation
    public FrameworkElement ResolveEditor(PropertyItem propertyItem)
    {

      var binding = new Binding("Value");
      binding.Source = propertyItem;
      binding.Mode = propertyItem.IsReadOnly? BindingMode.OneWay : BindingMode.TwoWay;
      binding.ValidatesOnDataErrors = true;
      var message = TranslateProvider.GetTranslation("GenericDHFilesNotOKToolTip", "This folder does not exist!");

      binding.ValidationRules.Add(new PathValidationRule());
       
      BindingOperations.SetBinding(this, ValueProperty, binding);
      return this;
      }



    /// <summary>
    /// Accepts only a string that names a directory existing at validation time; null, non-strings
    /// and empty strings fail with no error content.
    /// </summary>
    public class PathValidationRule : ValidationRule
    {
      public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
      {
        if (!(value is string))
        { 
            return new ValidationResult(false, null);
        }
        else
        {
          if (Directory.Exists((value as string)))
            return new ValidationResult(true, null);
          else
            return new ValidationResult(false, null);
        }
      }
    }
 #endregion  events
   }
}
