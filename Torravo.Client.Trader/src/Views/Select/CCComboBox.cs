using System.Windows.Controls;

namespace Torravo.Client.Trader.Views.Select
{
    /// <summary>
    /// A filter drop-down; SelValue is the chosen value as text, "" when nothing is chosen.
    /// </summary>
    public class CCComboBox : ComboBox
    {
        public string SelValue
        {
            get { return SelectedValue == null ? "" : SelectedValue.ToString(); }
        }
    }
}
