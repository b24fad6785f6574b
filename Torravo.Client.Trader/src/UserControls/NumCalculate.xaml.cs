/*
 * Integer up-down box: txtValue holds the value, Number reads and writes that text, the add and
 * subtract buttons step it by one, and text edits are trimmed until they parse as an integer. The
 * public IsEnabled field gates both buttons and is copied onto the text box on click or focus.
 * MaxNumber caps the add button only when positive.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Torravo.Client.Trader.UserControls
{
    public partial class NumCalculate : UserControl
    {
        /// <summary>
        /// This field hides the inherited IsEnabled property, so code that sets IsEnabled through a
        /// UserControl or UIElement reference does not change it.
        /// </summary>
        public bool IsEnabled = true;

        public NumCalculate()
        {
            InitializeComponent();
        }

        /// <summary>
        /// No separate storage: Number is the box text itself, so the extra assignments after each
        /// step write the same text again.
        /// </summary>
        public string Number
        {
            get
            {
                return this.txtValue.Text;
            }
            set
            {
                this.txtValue.Text = value;
            }
        }

        public int MaxNumber
        {
            get;
            set;
        }

        #region Events

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(Number))
            {
                this.txtValue.Text = Number.ToString();
            }
            // -1, no upper limit, only where the host has set no limit before load.
            if (MaxNumber == 0)
            {
                MaxNumber = -1;
            }
        }

        private void btnCut_Click(object sender, RoutedEventArgs e)
        {
            if (IsEnabled == false)
            {
                return;
            }

            // Type 1 rejects values at or below 0, so subtracting stops at 0: from 1 it goes to 0,
            // from 0 nothing happens.
            if (VerifyNumber(1))
            {
                int num = Convert.ToInt32(this.txtValue.Text);
                num--;
                this.txtValue.Text = num.ToString();
                Number = num.ToString();
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (IsEnabled == false)
            {
                return;
            }

            // Example with MaxNumber 5 and value 5: num becomes 6, exceeds 5, and the box keeps 5.
            if (VerifyNumber(2))
            {
                int num = Convert.ToInt32(this.txtValue.Text);
                num++;
                // MaxNumber of zero or below means no upper limit; Grid_Loaded sets it to -1
                // unless a limit was set before load.
                if(MaxNumber > 0 && num > MaxNumber)
                {
                    return;
                }
                this.txtValue.Text = num.ToString();
                Number = num.ToString();
            }
        }

        /// <summary>
        /// False for empty or non-integer text, including values outside the int range; type 1 also
        /// rejects zero and below, while any other type accepts every integer.
        /// </summary>
        private bool VerifyNumber(int type)
        {
            if (!string.IsNullOrEmpty(this.txtValue.Text.ToString()))
            {
                int num = 0;
                try
                {
                    num = Convert.ToInt32(this.txtValue.Text);
                }
                catch
                {
                    return false;
                }

                if (num <= 0 && type == 1)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
            
        }

        private void txtValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(this.txtValue.Text))
            {
                try
                {
                    Convert.ToInt32(this.txtValue.Text);
                    Number = this.txtValue.Text;
                }
                catch (Exception)
                {
                    // Setting Text raises this handler again, so trimming repeats one character at
                    // a time until the text parses or becomes empty, e.g. "12a" becomes "12".
                    this.txtValue.Text = this.txtValue.Text.Remove(this.txtValue.Text.Length - 1);
                    Number = this.txtValue.Text;
                    //将光标定位到文本框最右侧
                    this.txtValue.SelectionStart = this.txtValue.Text.Length;
                }
            }
            else
            {
                // Empty text turns into "0", so the box never stays empty.
                this.txtValue.Text = "0";
            }
        }

        #endregion

        private void MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            this.txtValue.IsEnabled = IsEnabled;
        }

        private void GotFocus_1(object sender, RoutedEventArgs e)
        {
            this.txtValue.IsEnabled = IsEnabled;
        }
    }
}
