/*
 * A numeric text box with increment and decrement labels. The text in txtValue is the only real
 * store: the Number getter parses it and the setter formats into it, so the private number field
 * is written but never read back. TextChanged strips a trailing character that is not a digit or a
 * point. The add and subtract handlers step by one unit of the last decimal place typed and write
 * the result back as text. DecimalNum matters only when it equals 2, which selects fixed
 * two-decimal formatting.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Torravo.Client.Trader.UserControls
{
    /// <summary>
    /// NumAdjust.xaml 的交互逻辑
    /// </summary>
    public partial class NumAdjust : UserControl
    {
        public NumAdjust()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 输入框中的文字
        /// </summary>
        public string Text
        {
            get { return txtValue.Text; }
        }

        #region 属性
        /// <summary>
        /// 数值大小
        /// </summary>
        private float number;
        public float Number
        {
            get
            {
                // Empty text reads as 0. Other unparsable text makes Convert.ToSingle throw a
                // FormatException, and parsing follows the current culture.
                return Convert.ToSingle(txtValue.Text == string.Empty ? "0" : txtValue.Text);
            }
            set
            {
                number = value;
                // Only the value 2 selects "0.00". Any other count uses the default ToString, so
                // 3.5f shows as "3.5" even when DecimalNum is 1.
                if (DecimalNum == 2)
                {
                    txtValue.Text = number.ToString("0.00");
                }
                else
                {
                    txtValue.Text = number.ToString();
                }
            }
        }

        /// <summary>
        /// 控件内数值所能包含的小数数量
        /// </summary>
        private int decimalNum = 0;
        public int DecimalNum
        {
            get
            {
                return decimalNum;
            }
            set
            {
                decimalNum = value;
            }
        }
        #endregion

        #region 事件
        /// <summary>
        /// 页面加载时处理如下逻辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Canvas_Loaded(object sender, RoutedEventArgs e)
        {
            if (DecimalNum == 2)
            {
                // Number parses the current text and then reformats it. For example, "1.5" with
                // DecimalNum 2 becomes "1.50".
                txtValue.Text = Number.ToString("0.00");
            }
            else
            {
                txtValue.Text = Number.ToString();
            }
        }

        /// <summary>
        /// 当输入框内值发生变化是处理如下逻辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Writing "0" raises TextChanged again. That second pass reaches the else branch,
            // where "0" passes the check.
            if (String.IsNullOrEmpty(txtValue.Text))
            {
                txtValue.Text = "0";
            }
            else
            {
                // Only the last character is checked, since typing usually appends; text with a
                // second decimal point, which Convert.ToSingle cannot parse, loses it the same way.
                int lastChar = txtValue.Text[txtValue.Text.Length - 1];

                //ascii码 数字为48-57 小数点为46，非数字字符 删除
                if (((lastChar >= 48 && lastChar <= 57) || (lastChar == 46)) && txtValue.Text.Split('.').Length <= 2)
                {
                    return;
                }

                // Removing the character raises TextChanged again, so the check repeats on the
                // shorter text until its last character is valid.
                txtValue.Text = txtValue.Text.Remove(txtValue.Text.Length - 1);
                // Setting Text moves the caret back to the start, so it is placed at the end here
                // so that typing can continue.
                txtValue.SelectionStart = txtValue.Text.Length;
            }
        }

        /// <summary>
        /// 增加按钮的鼠标按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblAdd_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The step size comes from the number of digits typed after the point. For "1.25" the
            // step is 0.01, giving 1.26. For "3" the step is 1, giving 4.
            string[] parts = txtValue.Text.Split('.');
            if (checkNum(2))
            {
                float value = Convert.ToSingle(txtValue.Text);
                if (parts.Length > 1)
                {
                    value = value + (float)(1 / (Math.Pow(10, parts[1].Length)));
                    // A fractional result is always written with two decimals, whatever DecimalNum
                    // is. For example, "1.5" plus 0.1 becomes "1.60".
                    txtValue.Text = value.ToString("0.00");
                }
                else
                {
                    value = value + 1;
                    txtValue.Text = value.ToString();
                }
            }
        }

        /// <summary>
        /// 减按钮的鼠标点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblSubtract_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            string[] parts = txtValue.Text.Split('.');
            // checkNum(1) refuses the step when the current value is zero or negative. The step
            // size is derived the same way as for adding.
            if (checkNum(1))
            {
                float value = Convert.ToSingle(txtValue.Text);
                if (parts.Length > 1)
                {
                    value = value - (float)(1 / (Math.Pow(10, parts[1].Length)));
                    txtValue.Text = value.ToString("0.00");
                }
                else
                {
                    value = value - 1;
                    txtValue.Text = value.ToString();
                }
            }
        }

        /// <summary>
        /// 检验输入值是否可被处理
        /// </summary>
        /// <param name="type">增或减按钮类型判别符</param>
        /// <returns>是否可被增减符号作用</returns>
        private bool checkNum(int type)
        {
            // Returns false for empty or unparsable text, so both buttons do nothing rather than
            // throw.
            if (String.IsNullOrEmpty(txtValue.Text.ToString()))
            {
                return false;
            }
            float value = 0;
            try
            {
                value = Convert.ToSingle(txtValue.Text);
            }
            catch
            {
                return false;
            }
            // Type 1 is passed only by the subtract handler. Any other type, such as the 2 passed
            // by the add handler, accepts every parseable value.
            if (value <= 0 && type == 1)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        #endregion
    }
}
