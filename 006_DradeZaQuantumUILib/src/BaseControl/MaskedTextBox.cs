using System.Windows.Controls;
using System.Windows.Input;

namespace DradeZa.Quantum.UILib.BaseControl
{
    /// <summary>
    /// TextBox for times: typing is limited to the characters a time holds (digits, ':', '.' and
    /// the signs). The format itself is checked by the view through TextBoxExt.
    /// </summary>
    public class MaskedTextBox : TextBox
    {
        private const string AllowedChars = "0123456789:.+-";

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            foreach (char c in e.Text)
            {
                if (AllowedChars.IndexOf(c) < 0)
                {
                    e.Handled = true;
                    return;
                }
            }
            base.OnPreviewTextInput(e);
        }
    }
}
