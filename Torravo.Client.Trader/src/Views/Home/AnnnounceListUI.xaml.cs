/*
 * Window that lists announcements filtered by publish-date and expiry-date ranges. The constructor
 * binds an ObservableCollection to the grid and registers a callback on ITSService; query results
 * then arrive one announcement at a time through that callback and valid ones are added on the UI
 * thread. On load both ranges default to one month back through today and a search runs at once.
 * Focusing a date box opens its calendar only when its filter is checked, and picking a date fills
 * the box and checks the range. Search clears the grid and sends the query, with unchecked filters
 * sent as empty strings.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Torravo.Client.Common.Service;
using Torravo.Client.Common.Model;
using Torravo.Client.Trader.Util;


namespace Torravo.Client.Trader.Views.Home
{
    /// <summary>
    /// AnnnounceListUI.xaml 的交互逻辑
    /// </summary>
    public partial class AnnnounceListUI : Window
    {
        /// <summary>
        /// Item source of the grid; emptied at each Search and filled by AnnouncementResult as
        /// results come in.
        /// </summary>
        private ObservableCollection<QueryAnnounceResultObject> gridList;

        public AnnnounceListUI()
        {
            gridList = new ObservableCollection<QueryAnnounceResultObject>();

            InitializeComponent();
            // Runs after InitializeComponent because it uses dgAnnouncement, which that call
            // creates.
            Init();
        }

        /// <summary>
        /// Example: loaded on 15 March, all four boxes get 15 February and 15 March in the current
        /// culture's short date form; AddMonths clamps the day, so 31 March gives the last day of
        /// February. Search here runs without Verify, using whatever checkbox states the window
        /// loads with.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            string startStr = "", endStr = "";
            DateTime date = DateTime.Now;

            date = date.AddMonths(-1);
            startStr = date.ToShortDateString();

            date = DateTime.Now;
            endStr = date.ToShortDateString();

            txtExpireDateStart.Text = startStr;
            txtExpireDateEnd.Text = endStr;

            txtPublishDateStart.Text = startStr;
            txtPublishDateEnd.Text = endStr;

            Search();
        }

        private void Init()
        {
            dgAnnouncement.ItemsSource = gridList;

            // Assignment rather than subscription, so this window replaces any handler set earlier
            // on the service and receives all later announcement results.
            ITSService.Instance().OnAnnouncementResult = delegate(QueryAnnounceResultObject oAnnouncement)
            {
                AnnouncementResult(oAnnouncement);
            };
        }

        //查询公告信息返回
        private void AnnouncementResult(QueryAnnounceResultObject oAnnouncement)
        {
            // Invoke runs the add synchronously on this window's dispatcher, since the grid-bound
            // collection must be changed on the UI thread; invalid results are dropped.
            Dispatcher.Invoke(new Action(delegate
            {
                if (oAnnouncement.Valid)
                {
                    gridList.Add(oAnnouncement);
                }
            }));
        }

        private void CloseButton_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Close();
        }


        /// <summary>
        /// 显示发布日期开始日历
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtPublishDateStart_GotFocus(object sender, RoutedEventArgs e)
        {
            // Does nothing when the publish-date filter is unchecked; otherwise shows only this
            // calendar and hides the other three, as each of the four focus handlers does for its
            // own calendar.
            bool isChecked = cbPublishDate.IsChecked.Value;
            if (!isChecked)
            {
                return;
            }

            calPublishStart.Visibility = Visibility.Visible;
            calPublishEnd.Visibility = Visibility.Collapsed;

            calExpireStart.Visibility = Visibility.Collapsed;
            calExpireEnd.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 显示发布日期结束日历
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtPublishDateEnd_GotFocus(object sender, RoutedEventArgs e)
        {
            bool isChecked = cbPublishDate.IsChecked.Value;
            if (!isChecked)
            {
                return;
            }

            calPublishStart.Visibility = Visibility.Collapsed;
            calPublishEnd.Visibility = Visibility.Visible;

            calExpireStart.Visibility = Visibility.Collapsed;
            calExpireEnd.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 显示失效日期开始日历
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtExpireDateStart_GotFocus(object sender, RoutedEventArgs e)
        {
            bool isChecked = cbExpireDate.IsChecked.Value;
            if (!isChecked)
            {
                return;
            }

            calPublishStart.Visibility = Visibility.Collapsed;
            calPublishEnd.Visibility = Visibility.Collapsed;

            calExpireStart.Visibility = Visibility.Visible;
            calExpireEnd.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 显示失效日期结束日历
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtExpireDateEnd_GotFocus(object sender, RoutedEventArgs e)
        {
            bool isChecked = cbExpireDate.IsChecked.Value;
            if (!isChecked)
            {
                return;
            }

            calPublishStart.Visibility = Visibility.Collapsed;
            calPublishEnd.Visibility = Visibility.Collapsed;

            calExpireStart.Visibility = Visibility.Collapsed;
            calExpireEnd.Visibility = Visibility.Visible;
        }
     

        /// <summary>
        /// 计算发布日期开始日历选择日期
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void calPublishStart_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            calPublishStart.Visibility = Visibility.Collapsed;
            // SelectedDate is null when the selection is cleared; the box then keeps its text but
            // the range is still checked.
            if (calPublishStart.SelectedDate != null)
            {
                txtPublishDateStart.Text = calPublishStart.SelectedDate.Value.ToShortDateString();
            }

            // The result is ignored here; the call only shows a message when the range is refused.
            Verify(txtPublishDateStart.Text, txtPublishDateEnd.Text);
        }

        /// <summary>
        /// 计算发布日期结束日历选择日期
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void calPublishEnd_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            calPublishEnd.Visibility = Visibility.Collapsed;
            if (calPublishEnd.SelectedDate != null)
            {
                txtPublishDateEnd.Text = calPublishEnd.SelectedDate.Value.ToShortDateString();
            }

            Verify(txtPublishDateStart.Text, txtPublishDateEnd.Text);
        }

        /// <summary>
        /// 计算失效日期开始日历选择日期
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void calExpireStart_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            calExpireStart.Visibility = Visibility.Collapsed;
            if (calExpireStart.SelectedDate != null)
            {
                txtExpireDateStart.Text = calExpireStart.SelectedDate.Value.ToShortDateString();
            }

            Verify(txtExpireDateStart.Text, txtExpireDateEnd.Text);
        }

        /// <summary>
        /// 计算失效日期结束日历选择日期
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void calExpireEnd_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            calExpireEnd.Visibility = Visibility.Collapsed;
            if (calExpireEnd.SelectedDate != null)
            {
                txtExpireDateEnd.Text = calExpireEnd.SelectedDate.Value.ToShortDateString();
            }
            Verify(txtExpireDateStart.Text, txtExpireDateEnd.Text);
        }

        /// <summary>
        /// 验证时间差是否大于1个月
        /// </summary>
        /// <param name="startStr"></param>
        /// <param name="endStr"></param>
        /// <returns></returns>
        private bool Verify(string startStr, string endStr)
        {
            // Empty input is refused without a message; btnSearch checks for empty boxes first and
            // shows its own.
            bool bothGiven = !string.IsNullOrEmpty(startStr) && !string.IsNullOrEmpty(endStr);
            if (!bothGiven)
            {
                return false;
            }

            // DateTime.TryParse reads the text under the current culture, which matches
            // ToShortDateString output. Text typed by hand that does not parse is refused with a
            // message.
            DateTime start, end;
            if (!DateTime.TryParse(startStr, out start) || !DateTime.TryParse(endStr, out end))
            {
                MessageBox.Show("日期格式不正确", "提示信息");
                return false;
            }
            bool startAfterEnd = start > end;
            if (startAfterEnd)
            {
                MessageBox.Show("开始日期不能大于结束日期", "提示信息");
                return false;
            }

            // Subtracting the two tick spans gives end minus start; ts.Days counts whole days
            // only.
            TimeSpan ts = new TimeSpan(end.Ticks);
            ts = ts.Subtract(new TimeSpan(start.Ticks));
            int dateDiff = ts.Days;

            // Dates from ToShortDateString parse to midnight, so 1 January to 1 February is 31
            // days and accepted, while 1 January to 2 February is 32 and refused.
            bool withinMonth = dateDiff <= 31;
            if (!withinMonth)
            {
                MessageBox.Show("查询间隔日期不能超过1个月", "提示信息");
                return false;
            }
            return true;
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Checks run in order and the first failure shows one message and stops: no filter
            // checked, missing dates, then each checked range through Verify.
            bool anyChecked = cbExpireDate.IsChecked.Value || cbPublishDate.IsChecked.Value;
            if (!anyChecked)
            {
                MessageBox.Show("请选择查询条件", "提示信息");
                return;
            }
            bool publishDatesMissing = cbPublishDate.IsChecked.Value && (string.IsNullOrEmpty(txtPublishDateStart.Text) || string.IsNullOrEmpty(txtPublishDateEnd.Text));
            if (publishDatesMissing)
            {
                MessageBox.Show("请选择发布日期的开始日期和结束日期", "提示信息");
                return;
            }
            bool expireDatesMissing = cbExpireDate.IsChecked.Value && (string.IsNullOrEmpty(txtExpireDateStart.Text) || string.IsNullOrEmpty(txtExpireDateEnd.Text));
            if (expireDatesMissing)
            {
                MessageBox.Show("请选择过期日期的开始日期和结束日期", "提示信息");
                return;
            }

            // Verify has already shown its own message, so the click just ends here.
            bool publishRangeRefused = cbPublishDate.IsChecked.Value && !Verify(txtPublishDateStart.Text, txtPublishDateEnd.Text);
            if (publishRangeRefused)
            {
                return;
            }
            bool expireRangeRefused = cbExpireDate.IsChecked.Value && !Verify(txtExpireDateStart.Text, txtExpireDateEnd.Text);
            if (expireRangeRefused)
            {
                return;
            }


            Search();
        }

        private void Search()
        {
            // Results arrive later through AnnouncementResult, so the grid is emptied before the
            // query is sent.
            gridList.Clear();
            string publishDateStart = "", publishDateEnd = "";
            string expireDateStart = "", expireDateEnd = "";

            if (cbPublishDate.IsChecked.Value)
            {
                publishDateStart = txtPublishDateStart.Text;
                publishDateEnd = txtPublishDateEnd.Text;
            }
            if (cbExpireDate.IsChecked.Value)
            {
                expireDateStart = txtExpireDateStart.Text;
                expireDateEnd = txtExpireDateEnd.Text;
            }
            // The counterparty comes from AppInfo; ranges of unchecked filters stay empty strings.
            ITSService.Instance().QueryAnnouncement(AppInfo.Instance().CounterParty, publishDateStart, publishDateEnd, expireDateStart, expireDateEnd);
        }
    }
}
