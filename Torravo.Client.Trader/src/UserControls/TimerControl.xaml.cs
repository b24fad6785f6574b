/*
 * A WPF hour/minute/second picker that keeps its value as an "HH:MM:SS" string in Time. On load,
 * Time is split on colons and each part is zero-padded into its own text box. Each edit is
 * filtered by dropping the last character while the text is not an integer or is outside its
 * field's range, and accepted text is joined back into Time. The last focused box sets
 * currentField, which picks the field the add and reduce buttons step with wrap-around. A box that
 * loses focus gets a mouse-down handler that only focuses it; focusing removes that handler again.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Torravo.Client.Trader.UserControls
{
    /// <summary>
    ///  时间选择控件
    /// </summary>
    public partial class TimerControl : UserControl
    {
        /// <summary>
        ///  小时
        /// </summary>
        const string HOURS = "Hours";
        /// <summary>
        ///  分钟
        /// </summary>
        const string MINUTES = "Minutes";
        /// <summary>
        ///  秒
        /// </summary>
        const string SECONDS = "Seconds";
        /// <summary>
        ///  加按钮-Add
        /// </summary>
        const string ADD = "btnAdd";
        /// <summary>
        ///  减按钮-Reduction
        /// </summary>
        const string REDUCTION = "btnReduction";
        /// <summary>
        ///  当前输入控件（1:小时 2:分钟 3:秒）
        /// </summary>        
        int currentField = 1;

        /// <summary>
        ///  当前时间（小时:分钟:秒）
        /// </summary>
        public string Time { get; set; }

        /// <summary>
        ///  构造函数
        /// </summary>
        public TimerControl()
        {
            InitializeComponent();
        }

        #region 用户事件

        /// <summary>
        ///  载入-事件
        /// </summary>
        /// <param name="sender">控件</param>
        /// <param name="e">事件种类</param>
        void usc_Loaded(object sender, RoutedEventArgs e)
        {
            // Split runs outside the try, so only parse and index errors reach the message box.
            // RemoveEmptyEntries drops empty parts: "9:5:7" fills "09", "05", "07", but "12::30"
            // yields two parts and time[2] throws.
            string[] time = Time.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                txtHour.Text = FillZero(Convert.ToInt32(time[0]));
                txtMinutes.Text = FillZero(Convert.ToInt32(time[1]));
                txtSeconds.Text = FillZero(Convert.ToInt32(time[2]));
            }
            catch
            {
                // Boxes filled before the failing part keep their new text; e.g. "10:xx:00" sets
                // the hours box to "10" and then shows this message.
                MessageBox.Show("请输入正确的时间格式（如：23:59:59）");
            }
        }

        /// <summary>
        ///  文本框获得焦点-全选文本并设置当前焦点控件
        /// </summary>
        /// <param name="sender">控件</param>
        /// <param name="e">事件种类</param>
        void txt_GotFocus(object sender, RoutedEventArgs e)
        {
            if (sender != null)
            {
                TextBox txtBox = sender as TextBox;
                // The text is selected on focus so typing replaces the whole field.
                txtBox.SelectAll();

                // 取消事件
                txtBox.PreviewMouseDown -= new MouseButtonEventHandler(txt_PreviewMouseDown);

                #region 设置当前输入控件

                // currentField decides which field the +/- buttons step, so it follows the last focused
                // box, not the box under the mouse.
                if (txtBox.Tag.ToString() == HOURS)
                {
                    currentField = 1;
                }
                else if (txtBox.Tag.ToString() == MINUTES)
                {
                    currentField = 2;
                }
                else if (txtBox.Tag.ToString() == SECONDS)
                {
                    currentField = 3;
                }

                #endregion
            }
        }

        /// <summary>
        ///  文本框失去焦点-添加事件（预览鼠标按键）
        /// </summary>
        /// <param name="sender">控件</param>
        /// <param name="e">事件种类</param>
        void txt_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txtBox = sender as TextBox;
            if (txtBox != null)
            {
                // While the box is unfocused, its first mouse press is caught here, so that click
                // does not move the caret and clear the selection made in txt_GotFocus.
                txtBox.PreviewMouseDown += new MouseButtonEventHandler(txt_PreviewMouseDown);
            }
        }

        /// <summary>
        ///  预览鼠标按键事件
        /// </summary>
        /// <param name="sender">控件</param>
        /// <param name="e">事件种类</param>
        void txt_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBox txtBox = sender as TextBox;
            if (txtBox != null)
            {
                // Focus raises GotFocus, which selects all and unhooks this handler; marking the
                // event handled keeps the click from placing the caret.
                txtBox.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        ///  文本更改事件
        /// </summary>
        /// <param name="sender">控件></param>
        /// <param name="e">事件种类</param>
        void txt_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox txt = sender as TextBox;
            if (txt != null)
            {
                // Only boxes tagged Hours, Minutes or Seconds are validated.
                if (txt.Tag == null)
                {
                    // 没有Tag属性不进行操作
                    return;
                }

                // 文本不为数字则删除最后输入的字符
                if (!CheckNumber(txt))
                {
                    return;
                }

                #region  当前输入(小时/分钟/秒)进行相应的验证

                if (txt.Tag.ToString() == HOURS)
                {
                    // Range checks run only after the digit check, so Convert.ToInt32 in
                    // CheckRange only sees numeric text.
                    if (!CheckRange(txt, 0, 23))
                    {
                        return;
                    }
                }
                else if (txt.Tag.ToString() == MINUTES)
                {
                    // Minutes and seconds share the 0–59 range.
                    if (!CheckRange(txt, 0, 59))
                    {
                        return;
                    }
                }
                else if (txt.Tag.ToString() == SECONDS)
                {
                    if (!CheckRange(txt, 0, 59))
                    {
                        return;
                    }
                }

                #endregion
            }
        }

        /// <summary>
        ///  文本更改 - 文本不为数字则删除最后输入的字符
        /// </summary>
        /// <param name="txt">文本对象</param>
        bool CheckNumber(TextBox txt)
        {
            // Empty text passes without calling FillTime(), so clearing a box leaves Time at its
            // previous value.
            if (!string.IsNullOrEmpty(txt.Text))
            {
                try
                {
                    // Text that overflows Int32, such as eleven nines, fails here too and is
                    // trimmed like a letter.
                    Convert.ToInt32(txt.Text);

                    // Time is written before the range check, so text such as "25" in the hours
                    // box reaches Time before CheckRange trims the box.
                    FillTime();

                    return true;
                }
                catch (Exception)
                {
                    // The final character is removed, not the one at the caret, and the caret
                    // moves to the end; e.g. "1a" becomes "1".
                    txt.Text = txt.Text.Remove(txt.Text.Length - 1);
                    txt.SelectionStart = txt.Text.Length;

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        ///  文本更改 - 验证输入的数值是否在规定范围内
        /// </summary>
        /// <param name="txt">文本对象</param>
        bool CheckRange(TextBox txt, int start, int end)
        {
            if (!string.IsNullOrEmpty(txt.Text))
            {
                // The text already passed CheckNumber, so this conversion sees digits only.
                int num = Convert.ToInt32(txt.Text);
                if (num >= start && num <= end)
                {
                    FillTime();

                    return true;
                }
                else
                {
                    // Out-of-range text is cut by one character; e.g. hours "24" becomes "2", and
                    // minutes "60" becomes "6".
                    txt.Text = txt.Text.Remove(txt.Text.Length - 1);
                    txt.SelectionStart = txt.Text.Length;

                    return false;
                }
            }

            return true;
        }

        #endregion

        #region 页面按钮事件

        /// <summary>
        ///  增加按钮事件
        /// </summary>
        /// <param name="sender">控件</param>
        /// <param name="e">事件种类</param>
        void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // currentField starts at 1, so before any field is focused the buttons step the hour.
            switch (currentField)
            {
                case 1:
                    // The bounds passed here match the ranges used in txt_TextChanged, so a
                    // stepped value always passes the same check.
                    FillTime(txtHour, ADD, 0, 23);
                    break;
                case 2:
                    FillTime(txtMinutes, ADD, 0, 59);
                    break;
                case 3:
                    FillTime(txtSeconds, ADD, 0, 59);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        ///  减少按钮事件
        /// </summary>
        /// <param name="sender">控件</param>
        /// <param name="e">事件种类</param>
        void btnReduction_Click(object sender, RoutedEventArgs e)
        {
            // Mirrors btnAdd_Click with the same field numbers and bounds, stepping downward.
            switch (currentField)
            {
                case 1:
                    FillTime(txtHour, REDUCTION, 0, 23);
                    break;
                case 2:
                    FillTime(txtMinutes, REDUCTION, 0, 59);
                    break;
                case 3:
                    FillTime(txtSeconds, REDUCTION, 0, 59);
                    break;
                default:
                    break;
            }
        }

        #endregion
        
        #region 通用方法

        /// <summary>
        ///  加减数值（超出规定范围则循环）
        /// </summary>
        /// <param name="txt">文本框对象</param>
        /// <param name="button">加减区分标志位</param>
        /// <param name="start">最小值</param>
        /// <param name="end">最大值</param>
        void FillTime(TextBox txt, string button, int start, int end)
        {
            // 当前数量 (an emptied field counts as 0)
            int num;
            // Text that does not parse also leaves num at 0.
            int.TryParse(txt.Text, out num);

            string result = string.Empty;

            // 加减数量则自动加减
            if (button == ADD)
            {
                // Stepping up wraps: hours 23 becomes 0, and any value above end also goes to
                // start.
                if (num >= end)
                {
                    num = start;
                }
                else
                {
                    num++;
                }
            }
            else
            {
                // Stepping down wraps: 0 becomes end, e.g. minutes 00 becomes 59.
                if (num <= start)
                {
                    num = end;
                }
                else
                {
                    num--;
                }
            }

            // Same two-digit padding as FillZero; e.g. 5 becomes "05".
            if (num < 10)
            {
                result = "0" + num;
            }
            else
            {
                result = num.ToString();
            }

            // The text is set before FillTime() inside the same delegate, so Time is rebuilt from
            // the new value.
            txt.Dispatcher.Invoke(new Action(() =>
            {
                txt.Text = result;

                FillTime();
            }));
        }

        /// <summary>
        ///  补零效果（数字小于2位则前面补0）
        /// </summary>
        /// <param name="num">数值</param>
        /// <returns>补零后的文本</returns>
        string FillZero(int num)
        {
            string result = string.Empty;

            // Pads single digits only; 7 gives "07" and 15 gives "15".
            if (num < 10)
            {
                result = "0" + num;
            }
            else
            {
                result = num.ToString();
            }

            return result;
        }

        /// <summary>
        ///  填入时间
        /// </summary>
        void FillTime()
        {
            // The box texts are joined as typed, not re-padded; e.g. boxes "7", "5" and "30" give
            // "7:5:30", and an empty box leaves an empty part.
            Time = txtHour.Text + ":" + txtMinutes.Text + ":" + txtSeconds.Text;
        }

        #endregion
    }
}
