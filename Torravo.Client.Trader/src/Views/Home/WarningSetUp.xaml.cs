/*
 * Lets the user create or edit one alert: a price alert on a symbol and buy/sell side, or account
 * alerts keyed by type. Both constructors fill the lists and set defaults. The editing constructor
 * then loads an AlertResultObjectVO into the controls and remembers its SeqId. On OK the controls
 * are checked and turned into AlertPriceConfigObject or AlertAccountConfigObject entries, and
 * duplicates are refused. The edited entry is replaced in the shared AppInfo config, the whole
 * list is handed to AlertManage, and the config is saved. The category selector switches between
 * the two panels, and the three account-type checkboxes exclude one another.
 */
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Documents;
using Torravo.Client.Trader.Util;
using Torravo.Client.Trader.Model;


namespace Torravo.Client.Trader.Views.Home
{
    /// <summary>
    /// WarningSetUp.xaml 的交互逻辑
    /// </summary>
    public partial class WarningSetUp : System.Windows.Window
    {
        /// <summary>
        /// The first entry drives the price-alert path and the second the account-alert path;
        /// SetPanelData, btnOk_Click and WarningCategories_SelectionChanged all compare against
        /// these exact strings.
        /// </summary>
        List<string> types = new List<string>() { "行情预警", "风险预警" };
        /// <summary>
        /// Offered repeat counts; InitPanel selects index 1, so a new alert defaults to "3".
        /// </summary>
        List<string> frequencyTimes = new List<string>() { "1","3"};
        List<string> frequencySeconds = new List<string>() { "10" };

        /// <summary>
        /// Stays 0 for a new alert and takes the edited alert's id in SetPanelData. btnOk_Click
        /// uses it to skip that alert in the duplicate checks and to find the entry to replace.
        /// </summary>
        int SeqId = 0;
        public WarningSetUp()
        {
            InitializeComponent();
            InitPanel();
        }

        /// <summary>
        /// InitPanel must run before SetPanelData so the lists are in place and the defaults exist;
        /// SetPanelData then overwrites only the fields the alert defines.
        /// </summary>
        public WarningSetUp(AlertResultObjectVO resultObejct)
        {
            InitializeComponent();
            InitPanel();
            SetPanelData(resultObejct);
        }

        private void InitPanel()
        {
            WarningCategories.ItemsSource = types;
            WarningCategories.SelectedIndex = 0;
           
           
            // The symbol list comes from the PriceList singleton when the window opens, so symbols
            // added later are not offered until the window is reopened.
            List<string> prods = PriceList.Instance().GetSymbolList();
            cb_ProductList.ItemsSource = prods;

            // cb_FrequencySecond offers the seconds between two alerts, and cb_FrequencyTimes how
            // many times an alert is raised.
            cb_FrequencySecond.ItemsSource = frequencySeconds;
            cb_FrequencyTimes.ItemsSource = frequencyTimes;


            cb_ProductList.SelectedIndex = 0;
            cb_FrequencySecond.SelectedIndex = 0;
            cb_FrequencyTimes.SelectedIndex = 1;
        }


        private void SetPanelData(AlertResultObjectVO alert)
        {
            SeqId = alert.SeqId;
            // EffectiveTime is read as "start-end". Splitting on '-' with empty entries removed
            // must give at least two parts for times[1].
            string[] times = alert.EffectiveTime.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
            // For example "09:00-17:00" splits into "09:00" and "17:00". These strings go straight
            // into the time pickers and are parsed back with Convert.ToDateTime on OK.
            tStartTime.Time= times[0];
            tEndTime.Time= times[1];

            // An AlertType matching neither category string leaves every control at the InitPanel
            // defaults apart from the times.
            if (alert.AlertType == "行情预警")
            {
                WarningCategories.Text = "行情预警";
                cb_ProductList.Text = alert.AlertObject;
                // Only 1 maps to buy and any other value to sell. On save btnOk_Click writes 2 for
                // sell and 1 otherwise, so loading then saving turns any non-1 value into 2.
                if (alert.BuySell == 1)
                {
                    rBuyPrice.IsChecked = true;
                }
                else
                {
                    rSellPrice.IsChecked = true;
                }
                // Condition1 and Condition2 are independent flags, so either bound, both, or
                // neither may be restored; an unset flag leaves its value box at its default.
                if (alert.Condition1 == 1)
                {
                    cbGreaterEqual.IsChecked = true;
                    GreaterValue.Number = alert.Value1.ToString();
                }
                if (alert.Condition2 == 1)
                {
                    cbLossEqual.IsChecked = true;
                    LossValue.Number = alert.Value2.ToString();
                }
            }
            else if (alert.AlertType == "风险预警")
            {
                WarningCategories.Text = "风险预警";

                // Condition picks the account type and matches the TypeNum values GetWarnings
                // writes: 1 for cb_Risk, 2 for cb_CurrentInterest, 3 for cb_Profit. Any other
                // value checks no type box.
                if (alert.Condition == 1)
                {
                    cb_Risk.IsChecked = true;
                    if (alert.Condition1 == 1)
                    {
                        cb_RiskBig.IsChecked = true;
                        _RiskBigValue.Number = alert.Value1.ToString();
                    }
                    if (alert.Condition2 == 1)
                    {
                        cb_RiskSmall.IsChecked = true;
                        // A lower bound (Condition2 == 1) is read from Value2. An upper bound is
                        // read from Value1.
                        _RiskSmallValue.Number = alert.Value2.ToString();
                    }

                }
                else if (alert.Condition == 2)
                {
                    cb_CurrentInterest.IsChecked = true;
                    if (alert.Condition1 == 1)
                    {
                        cb_CurrentInterestBig.IsChecked = true;
                        _CurrentInterestBigValue.Number = alert.Value1.ToString();
                    }
                    if (alert.Condition2 == 1)
                    {
                        cb_CurrentInterestSmall.IsChecked = true;
                        _CurrentInterestSmallValue.Number = alert.Value2.ToString();
                    }

                }
                else if (alert.Condition == 3)
                {
                    cb_Profit.IsChecked = true;
                    if (alert.Condition1 == 1)
                    {
                        cb_ProfitBig.IsChecked = true;
                        _ProfitBigValue.Number = alert.Value1.ToString();
                    }
                    if (alert.Condition2 == 1)
                    {
                        cb_ProfitSmall.IsChecked = true;
                        _ProfitSmallValue.Number = alert.Value2.ToString();
                    }
                }
            }


            // Frequency settings are restored only inside this branch; with an empty AlertWay the
            // InitPanel defaults ("10" seconds, "3" times) stay.
            if (!string.IsNullOrEmpty(alert.AlertWay))
            {
                // AlertWay holds "信息", "声音" or both joined by "、" (AlertResultObjectVO). With
                // two parts pop-up is checked and the second part decides sound. With one part,
                // "信息" selects pop-up and anything else selects sound.
                string[] ways = alert.AlertWay.Split(new char[] { '、' }, StringSplitOptions.RemoveEmptyEntries);
                if (ways.Length == 2)
                {
                    cb_IsPop.IsChecked = true;
                    if (ways[1] == "声音")
                    {
                        cb_IsSound.IsChecked = true;
                    }
                    else
                    {
                        cb_IsPop.IsChecked = true;
                    }
                }
                else
                {
                    if (ways[0] == "信息")
                    {
                        cb_IsPop.IsChecked = true;
                    }
                    else
                    { 
                        cb_IsSound.IsChecked = true;
                    }
                }
                cb_FrequencySecond.Text = alert.FrequencySecond.ToString();
                cb_FrequencyTimes.Text = alert.FrequencyTimes.ToString();
            }

            // The memo lives in a label's Content, and btnOk_Click reads it back with
            // Content.ToString().
            labMemo.Content = alert.Memo;
        }

        /// <summary>
        /// Lets the user move the window by pressing the left button on the border; DragMove is
        /// only called while that button is down.
        /// </summary>
        private void Border_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void CloseButton_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Every check returns before any stored list is touched, so a refused save leaves the
        /// window open and the config unchanged. Only a passing save updates AlertManage, saves
        /// AppConfig and closes.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (cb_IsPop.IsChecked == false && cb_IsSound.IsChecked == false)
            {
                MessageBox.Show("请选择触发方式！");
                return;
            }

            if (WarningCategories.Text == "行情预警")
            {
                AlertPriceConfigObject priceConfig;

                if (cbGreaterEqual.IsChecked == false && cbLossEqual.IsChecked == false)
                {
                    MessageBox.Show("请选择触发条件！");
                    return;
                }

                priceConfig = new AlertPriceConfigObject();
                // The new id is one no alert uses, the one being edited included.
                priceConfig.SeqId = NextSeqId();//添加一个未使用的SeqID
                // A time-only string such as "09:00" parses to that time on the current date.
                priceConfig.StartTime = Convert.ToDateTime(tStartTime.Time);
                priceConfig.EndTime = Convert.ToDateTime(tEndTime.Time);
                priceConfig.Symbol = cb_ProductList.Text;
                // Sell maps to 2; any other state of the radio pair, including neither checked,
                // maps to 1.
                priceConfig.BuySell = (rSellPrice.IsChecked == true) ? 2 : 1;
                // Both values are read even when their condition box is unchecked; Condition1 and
                // Condition2 tell later readers whether each value applies.
                priceConfig.Value1 =Convert.ToInt64(GreaterValue.Number);
                priceConfig.Condition1 = (cbGreaterEqual.IsChecked == true) ? 1 : 0;
                priceConfig.Value2 = Convert.ToInt64(LossValue.Number);
                priceConfig.Condition2 = (cbLossEqual.IsChecked == true) ? 1 : 0;
                priceConfig.AlertPop = (cb_IsPop.IsChecked == true) ? 1 : 0;
                priceConfig.AlertSound = (cb_IsSound.IsChecked == true) ? 1 : 0;
                // The combo text is parsed as a whole number, so a value typed into an editable
                // combo must be numeric.
                priceConfig.FrequencySecond = Convert.ToInt32(cb_FrequencySecond.Text);
                priceConfig.FrequencyTimes = Convert.ToInt32(cb_FrequencyTimes.Text);
                priceConfig.Memo = labMemo.Content.ToString();

                // Only one price alert may exist per Symbol and BuySell pair; the alert being
                // edited is not counted. This check runs after the new id and fields are filled in,
                // but before Add.
                AlertPriceConfigObject existItem = AppInfo.Instance().AppConfig.PriceAlert.Find(item => item.Symbol == priceConfig.Symbol && item.BuySell == priceConfig.BuySell && item.SeqId != SeqId);
                if (existItem != null)
                {
                    MessageBox.Show("创建失败：已存在相同产品且相同买卖方向的产品预警，不能重复创建");
                    return;
                }
                // On edit, the old entry is dropped from both the alert manager and the config only
                // now that the new one has passed, so a refused save keeps it. For a new alert
                // SeqId is 0, Find returns null, and List.Remove(null) just returns false.
                AlertManage.Instance().RemovePriceConfig(SeqId);
                AlertPriceConfigObject removeObject= AppInfo.Instance().AppConfig.PriceAlert.Find(a=>a.SeqId==SeqId);
                AppInfo.Instance().AppConfig.PriceAlert.Remove(removeObject);
                AppInfo.Instance().AppConfig.PriceAlert.Add(priceConfig);

                // AlertManage receives the whole updated list, not just the new entry. The
                // RemovePriceConfig call above clears the edited id from the manager first.
                AlertManage.Instance().SetPriceConfig(AppInfo.Instance().AppConfig.PriceAlert);


            }
            else
            {
                List<AlertAccountConfigObject> accounts = new List<AlertAccountConfigObject>();
                AlertAccountConfigObject accountConfig = null;
                // One Warning per checked type box. Because cb_Risk_Checked keeps the boxes
                // mutually exclusive, this normally holds zero or one entry. With none, the loop
                // adds nothing, yet the edited alert below is still removed.
                List<Warning> warnings = GetWarnings();
                for (int i = 0; i < warnings.Count; i++)
                {
                    accountConfig = new AlertAccountConfigObject();
                    // The stored alerts do not change inside this loop, because entries are collected
                    // in accounts and only added after the loop, so the index keeps their ids apart.
                    accountConfig.SeqId = NextSeqId() + i;//添加一个未使用的SeqID
                    accountConfig.StartTime = Convert.ToDateTime(tStartTime.Time);
                    accountConfig.EndTime = Convert.ToDateTime(tEndTime.Time);
                    accountConfig.Type = warnings[i].TypeNum;
                    // GetWarnings supplies "0" for an unchecked bound, so this conversion gets a
                    // number even when that bound is off.
                    accountConfig.Value1 = Convert.ToInt64(warnings[i].MaxValue);
                    accountConfig.Condition1 = warnings[i].MaxCheck;
                    accountConfig.Value2 = Convert.ToInt64(warnings[i].MinValue);
                    accountConfig.Condition2 = warnings[i].MinCheck;
                    // Returning here leaves the stored lists as they were, since the entries built
                    // so far sit only in the local accounts list.
                    if (accountConfig.Condition1 == 0 && accountConfig.Condition2 == 0)
                    {
                        MessageBox.Show("请选择预警条件！");
                        return;
                    }
                    
                    accountConfig.AlertPop = (cb_IsPop.IsChecked == true) ? 1 : 0;
                    accountConfig.AlertSound = (cb_IsSound.IsChecked == true) ? 1 : 0;
                    accountConfig.FrequencySecond = Convert.ToInt32(cb_FrequencySecond.Text);
                    accountConfig.FrequencyTimes = Convert.ToInt32(cb_FrequencyTimes.Text);
                    accountConfig.Memo = labMemo.Content.ToString();

                    // Only one account alert may exist per Type; the alert being edited is not
                    // counted. The check compares against the stored config, not against other
                    // entries in accounts.
                    AlertAccountConfigObject existItem = AppInfo.Instance().AppConfig.AccountAlert.Find(item => item.Type == accountConfig.Type && item.SeqId != SeqId);
                    if (existItem != null)
                    {
                        MessageBox.Show("创建失败：已存在相同类型的风险预警，不能重复创建");
                        return;
                    }                  
                    accounts.Add(accountConfig);
                }
                // The edited alert is removed and the account alerts are added together, only once
                // every warning has passed validation.
                AlertManage.Instance().RemoveAccountConfig(SeqId);
                AlertAccountConfigObject removeObject = AppInfo.Instance().AppConfig.AccountAlert.Find(a => a.SeqId == SeqId);
                AppInfo.Instance().AppConfig.AccountAlert.Remove(removeObject);
                // AddRange appends every validated entry at once, after the old one is removed, so
                // the replacement keeps the same count plus any extra types.
                AppInfo.Instance().AppConfig.AccountAlert.AddRange(accounts);

                AlertManage.Instance().SetAccountConfig(AppInfo.Instance().AppConfig.AccountAlert);
            }
            // Saves whichever list the branch above changed; reached only when every check passed.
            AppInfo.Instance().AppConfig.Save();
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

       

        /// <summary>
        /// The ItemsSource holds plain strings, so SelectedValue is the string itself. An unmatched
        /// value falls to default and leaves the panels as they are.
        /// </summary>
        private void WarningCategories_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (WarningCategories.SelectedValue.ToString())
            {
                case "行情预警":
                    this.RiskWarningPanel.Visibility = System.Windows.Visibility.Collapsed;
                    this.WarningPanel.Visibility = System.Windows.Visibility.Visible;
                    break;
                case "风险预警":
                    this.WarningPanel.Visibility = System.Windows.Visibility.Collapsed;
                    this.RiskWarningPanel.Visibility = System.Windows.Visibility.Visible;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// One above the highest id over the price and account alerts.
        /// </summary>
        private static int NextSeqId()
        {
            // Both lists are read as AlertConfigObject so their ids share one sequence. Example:
            // price ids {1, 4} and account id {2} give 4 + 1 = 5. With both lists empty,
            // DefaultIfEmpty supplies 0 and the result is 1.
            return AppInfo.Instance().AppConfig.PriceAlert.Concat<AlertConfigObject>(AppInfo.Instance().AppConfig.AccountAlert).Select(a => a.SeqId).DefaultIfEmpty().Max() + 1;
        }

        /// <summary>
        /// Builds one Warning per checked type box, in the order Risk, CurrentInterest, Profit,
        /// with TypeNum 1, 2 and 3. An unchecked bound gets check 0 and value "0", while a checked
        /// bound takes the text from its number box.
        /// </summary>
        private List<Warning> GetWarnings()
        {
            List<Warning> result = new List<Warning>();

            Warning warning = null;
            if (this.cb_Risk.IsChecked == true)
            {
                warning = new Warning();
                warning.TypeNum = 1;
                warning.MaxCheck = (cb_RiskBig.IsChecked == true) ? 1 : 0;
                warning.MaxValue = (warning.MaxCheck == 1) ? this._RiskBigValue.Number : "0";
                warning.MinCheck = (cb_RiskSmall.IsChecked == true) ? 1 : 0;
                warning.MinValue = (warning.MinCheck == 1) ? this._RiskSmallValue.Number : "0";
                result.Add(warning);
            }

            if (this.cb_CurrentInterest.IsChecked == true)
            {
                warning = new Warning();
                warning.TypeNum = 2;
                warning.MaxCheck = (cb_CurrentInterestBig.IsChecked == true) ? 1 : 0;
                warning.MaxValue = (warning.MaxCheck == 1) ? this._CurrentInterestBigValue.Number : "0";
                warning.MinCheck = (cb_CurrentInterestSmall.IsChecked == true) ? 1 : 0;
                warning.MinValue = (warning.MinCheck == 1) ? this._CurrentInterestSmallValue.Number : "0";
                result.Add(warning);
            }

            if (this.cb_Profit.IsChecked == true)
            {
                warning = new Warning();
                warning.TypeNum = 3;
                warning.MaxCheck = (cb_ProfitBig.IsChecked == true) ? 1 : 0;
                warning.MaxValue = (warning.MaxCheck == 1) ? this._ProfitBigValue.Number : "0";
                warning.MinCheck = (cb_ProfitSmall.IsChecked == true) ? 1 : 0;
                warning.MinValue = (warning.MinCheck == 1) ? this._ProfitSmallValue.Number : "0";
                result.Add(warning);
            }
            return result;
        }



        /// <summary>
        /// Shared handler for the three type boxes; sender must be one of them. When it fires for a
        /// box that has just been checked, curCb.IsChecked is true, so every other box is set
        /// false. Unchecking raises Unchecked, not Checked, so this handler does not re-enter. The
        /// matching helper below then enables that type's bound boxes and clears the others.
        /// </summary>
        private void cb_Risk_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox[] allCbs = new CheckBox[] { cb_Risk, cb_CurrentInterest, cb_Profit };
            CheckBox curCb = (CheckBox)sender;
            foreach (CheckBox item in allCbs)
            {
                if (item != curCb)
                {
                    item.IsChecked = !curCb.IsChecked;
                }
            }


            if (cb_Risk.IsChecked == true)
            {
                this.RiskType();
            }
            if (cb_CurrentInterest.IsChecked == true)
            {
                this.CurrentInterestType();
            }
            if (cb_Profit.IsChecked == true)
            {
                this.ProfitType();
            }
        }

        /// <summary>
        /// Enables only the risk bounds. It unchecks and disables the other two types' bounds so no
        /// stale tick is left on a hidden type. CurrentInterestType and ProfitType follow the same
        /// pattern for their own type.
        /// </summary>
        private void RiskType()
        {
            cb_RiskBig.IsEnabled = true;
            cb_RiskSmall.IsEnabled = true;


            cb_CurrentInterestBig.IsEnabled = false;
            cb_CurrentInterestBig.IsChecked = false;
            cb_CurrentInterestSmall.IsEnabled = false;
            cb_CurrentInterestSmall.IsChecked = false;

            cb_ProfitBig.IsEnabled = false;
            cb_ProfitBig.IsChecked = false;
            cb_ProfitSmall.IsEnabled = false;
            cb_ProfitSmall.IsChecked = false;
        }

        private void CurrentInterestType()
        {
            cb_CurrentInterestBig.IsEnabled = true;
            cb_CurrentInterestSmall.IsEnabled = true;


            cb_RiskBig.IsEnabled = false;
            cb_RiskBig.IsChecked = false;
            cb_RiskSmall.IsEnabled = false;
            cb_RiskSmall.IsChecked = false;

            cb_ProfitBig.IsEnabled = false;
            cb_ProfitBig.IsChecked = false;
            cb_ProfitSmall.IsEnabled = false;
            cb_ProfitSmall.IsChecked = false;

        }



        private void ProfitType()
        {
            cb_RiskBig.IsEnabled = false;
            cb_RiskBig.IsChecked = false;
            cb_RiskSmall.IsEnabled = false;
            cb_RiskSmall.IsChecked = false;


            cb_CurrentInterestBig.IsEnabled = false;
            cb_CurrentInterestBig.IsChecked = false;
            cb_CurrentInterestSmall.IsEnabled = false;
            cb_CurrentInterestSmall.IsChecked = false;

            cb_ProfitBig.IsEnabled = true;
            cb_ProfitSmall.IsEnabled = true;
        }




    }
}
