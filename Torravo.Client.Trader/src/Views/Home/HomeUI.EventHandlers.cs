 /*
  * Handles the trading window's user actions: closing a position, opening the alert, report, cash,
  * help and tool windows, switching colour schemes and tabs, and hooking the native window
  * procedure. The close handler reads the selected row from one of two grids, chosen by
  * _isHoldDetailMode, which tabMenu_SelectionChanged keeps in step with the active tab. It checks
  * quantity and prices against PriceList and PriceHelper, then sends a market or
  * stop-gain/stop-loss close through OrderBooks, optionally after a ConfirmOrder dialog. Alert
  * handlers keep AppConfig's saved PriceAlert and AccountAlert lists and AlertManage in step by
  * SeqId, then rebuild the alert grid. Most menu handlers pick their action from the string Tag of
  * the clicked MenuItem.
  */
 using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Torravo.Client.Trader.Util;
using System.IO;
using Torravo.Client.Common.Model;
using System.Windows.Threading;
using Torravo.Client.Trader.Views.User;
using System.Windows.Forms.DataVisualization.Charting;
using Torravo.Client.Common;
using System.Windows.Interop;
using Torravo.Client.Trader.Model;
using Torravo.Client.Common.Util;
using log4net;
using System.Diagnostics;

namespace Torravo.Client.Trader.Views.Home
{
    /// <summary>
    /// HomeUI.xaml 的交互逻辑
    /// </summary>
    public partial class HomeUI : Window
    {
        /// <summary>
        /// Set to true by c_SetOrder_Click once a close request has passed every input check; this
        /// file never sets it back to false, so it stays true across later clicks.
        /// </summary>
        private bool closeOrderHandled;

        #region 事件处理函数
        //平仓
        private void c_SetOrder_Click(object sender, RoutedEventArgs e)
        {
            // Refusal needs both conditions: a user without trade rights may still close while the
            // HoldPosition list is non-empty, and a user with trade rights is never stopped here.
            if (!AppInfo.Instance().LoginResult.CanTrade && HoldPosition.Instance().GetList().Count == 0)
            {
                MessageBox.Show("您没有权限进行下单！", "平仓提示");
                return; 
            }

            // poductCode is the product currently chosen in the window; with none chosen there is
            // nothing to look up in PriceList, so the handler stops before reading any controls.
            if (string.IsNullOrEmpty(poductCode))
            {
                MessageBox.Show("请先选择需要平仓的产品！", "平仓提示");
                return;
            }

            // When _isHoldDetailMode is set, the row to close comes from dg_Holding; otherwise it comes
            // from dg_Position. The tab handler clears _isHoldDetailMode when the summary tab is chosen.
            if (_isHoldDetailMode)
            {
                // Only the grid that matches the current mode is checked, so a leftover selection
                // in the other grid does not count.
                if (dg_Holding.SelectedItem == null)
                {
                    MessageBox.Show("请先选择需要平仓的产品！", "平仓提示");
                    return;
                }
            }
            else
            {
                if (dg_Position.SelectedItem == null)
                {
                    MessageBox.Show("请先选择需要平仓的产品！", "平仓提示");
                    return;
                }
            }

            // These defaults are what the order calls receive when a branch does not overwrite
            // them, e.g. fDeltaPrice stays 0 when the range box is unchecked.
            bool bDeltaPrice = false;
            float fDeltaPrice = 0;
            int iCount = 0;
            float fPrice = 0;
            bool confirmOrder = false;

            //平仓方式
            string strCategory = pc_Categories.SelectedItem.ToString();
            string sBuyOrSell = string.Empty;
            // Casting IsChecked to bool throws if the radio button is in the indeterminate (null)
            // state.
            bool bBuy = (bool)pc_BuyRadionBtn.IsChecked;

            // Credentials, session key and counterparty are read once here and passed unchanged to
            // whichever OrderBooks call is made below.
            string userName = AppInfo.Instance().Login.Username;
            string password = AppInfo.Instance().Login.Password;
            string strSessionKey = AppInfo.Instance().LoginResult.SessionKey;
            string strCounterParty = AppInfo.Instance().CounterParty;

            // Logs the raw quantity text before it is validated, so rejected attempts also appear
            // in the log.
            logger.InfoFormat("Close: {0},{1},Buy:{2},Qty:{3}", strCategory, poductCode, bBuy, pc_Count.Number);

            SubPriceResultObject price = PriceList.Instance().GetPrice(poductCode);

            int curHoldQty = 0;
            string internalId;
            // The confirmation dialog shows NameCN when a price is known, otherwise the product
            // code itself.
            string symbolName = (price != null) ? price.NameCN : poductCode;

            SubPriceResultObject quote = PriceList.Instance().GetPrice(poductCode);

            // Without a quote there is no MaxQty to bound the close quantity, so the handler
            // returns silently with no message.
            if (quote == null)
            {
                return;
            }

            if (_isHoldDetailMode)
            {
                // A detail row supplies both its own quantity and its InternalId, so the order
                // targets that particular holding.
                HoldDetailGroupObjectVO holdDetailGroupVO = dg_Holding.SelectedItem as HoldDetailGroupObjectVO;

                if (holdDetailGroupVO == null)
                {
                    return;
                }
                curHoldQty = holdDetailGroupVO.HoldQty;
                internalId = holdDetailGroupVO.InternalId;
            }
            else
            {
                AccountPositionResultObjectVO position = dg_Position.SelectedItem as AccountPositionResultObjectVO;

                if (position == null)
                {
                    return;
                }
                curHoldQty = position.TotalHoldings;
                // Summary rows carry no internal id, so an empty string is passed to the order
                // calls and TotalHoldings bounds the quantity.
                internalId = string.Empty;
            }
         
            // Direction comes from the buy radio button: buying uses the quote's Buy price,
            // selling uses its Sell price; this price is both shown for confirmation and passed to
            // PlaceMarketOrder.
            EBuySell isBuyOrSell = EBuySell.Buy;
            sBuyOrSell = "买入";
            fPrice = price.Buy;
            if (!bBuy)
            {
                isBuyOrSell = EBuySell.Sell;
                sBuyOrSell = "卖出";
                fPrice = price.Sell;
            }

            if (String.IsNullOrEmpty(pc_Count.Number))
            {
                MessageBox.Show("您还未输入平仓数量！", "平仓提示");
                return;
            }
            // int.Parse throws a FormatException if the text is not a whole number; an empty field
            // has already been rejected above.
            iCount = int.Parse(pc_Count.Number);

            // The limit is the smaller of the held quantity and the quote's MaxQty, e.g. holding
            // 10 with MaxQty 5 gives 5, so entering 6 is refused while 5 passes.
            int iMaxQty = Math.Min(curHoldQty, quote.MaxQty);
            if (iCount > iMaxQty)
            {
                MessageBox.Show("平仓数超过最大范围！", "平仓提示");
                return;
            }
            // Zero or a negative count gets past the upper-bound check, so it is rejected
            // separately here.
            if (iCount <= 0)
            {
                MessageBox.Show("请输入正确的平仓数量！", "平仓提示");
                return;
            }

            bDeltaPrice = (bool)pc_CheckRange.IsChecked;
            //判断是否点差范围
            if (bDeltaPrice)
            {
                if (String.IsNullOrEmpty(pc_CheckRangeNum.Number))
                {
                    MessageBox.Show("您还未输入点差范围！", "平仓提示");
                    return;
                }
                // The range value is parsed only when the range box is checked; float.Parse throws
                // on text that is not a number.
                fDeltaPrice = float.Parse(pc_CheckRangeNum.Number);
            }

            //平仓时的确认
            confirmOrder = (bool)pc_Conifrm.IsChecked;

            // For the stop-gain/stop-loss category the quantity is checked by
            // PriceHelper.CheckCloseLimitQty before any price is validated, so a shortfall is
            // reported first.
            if (strCategory == "止盈/止损单")
            {
                //限价单时，先检查数量是不是可以满足
                if (!PriceHelper.CheckCloseLimitQty(poductCode, isBuyOrSell, iCount))
                {
                    MessageBox.Show("当前产品持仓数量不足，请检查是否存在该产品的委托交易！");
                    return;
                } 
            }

            // Market close: the same PlaceMarketOrder call is made with or without the
            // confirmation dialog; the dialog only decides whether it happens.
            if (strCategory == "市价单")
            {
                if (!bDeltaPrice)
                {
                    fDeltaPrice = 0;
                }

                #region 市价平仓
                if (confirmOrder)//菜单项勾选的话
                {
                    #region 手工下单
                    ConfirmOrder confirm = new ConfirmOrder();
                    confirm.Name = symbolName;
                    confirm.Count = iCount.ToString();
                    confirm.Price = fPrice.ToString();
                    confirm.BuyOrSell = "平仓" + sBuyOrSell;
                    bool? isOK = confirm.ShowDialog();
                    // ShowDialog returns true only when the dialog accepts; any other result skips
                    // the order and the log line, yet the handler still reaches its final
                    // assignment.
                    if ((bool)isOK)
                    {
                        OrderBooks.Instance().PlaceMarketOrder(userName, password, strSessionKey, strCounterParty, poductCode, fPrice, iCount, isBuyOrSell, EOpenClose.Close, internalId, fDeltaPrice);

                        logger.InfoFormat("Close PlaceMarketOrder：Symbol:{0}, Price:{1}, Count:{2}, BuyOrSell:{3}, DeltaPrice:{4}, InternalId:{5}.", poductCode, fPrice, iCount, isBuyOrSell, fDeltaPrice, internalId);
                    }
                    #endregion
                }
                else
                {
                    #region 机器下单
                    OrderBooks.Instance().PlaceMarketOrder(userName, password, strSessionKey, strCounterParty, poductCode, fPrice, iCount, isBuyOrSell, EOpenClose.Close, internalId, fDeltaPrice);

                    logger.InfoFormat("Close PlaceMarketOrder：Symbol:{0}, Price:{1}, Count:{2}, BuyOrSell:{3}, DeltaPrice:{4}, InternalId:{5}.", poductCode, fPrice, iCount, isBuyOrSell, fDeltaPrice, internalId);
                    #endregion
                }
                #endregion
            }
            else if (strCategory == "止盈/止损单")
            {
                #region  止盈/止损单
                // At least one of the two boxes must be checked; the price of an unchecked side
                // stays 0 and is passed to PlaceStopGainLossCloseOrder as 0.
                bool isStopGain = (bool)pc_stopGain.IsChecked;
                bool isStopLoss = (bool)pc_stopLoss.IsChecked; 
                if (!isStopGain && !isStopLoss)
                {
                    MessageBox.Show("请选择止盈或止损！");
                    return;
                }
                float stopGain = 0;
                float stopLoss = 0;
                float adjustPrice = 0;
                PriceHelper.PriceCondition condition = PriceHelper.PriceCondition.Up;
                if (isStopGain)
                {
                    // Unlike pc_Count, this control's Number is used directly as a float, so no
                    // parsing is done here.
                    stopGain = pc_stopGainPrice.Number;
                    if (stopGain <= 0)
                    {
                        MessageBox.Show("请检查您输入的止盈价！", "平仓提示");
                        return;
                    }

                    // CheckCloseStopGainPrice compares the entered price with the current Buy and
                    // Sell prices for this direction and reports through condition which side of
                    // the allowed range the price must lie on; adjustPrice is returned too but not
                    // used in this handler.
                    bool checkok = PriceHelper.CheckCloseStopGainPrice(poductCode, isBuyOrSell, stopGain, price.Buy, price.Sell, out condition, out adjustPrice);
                    if (!checkok)
                    {
                        string comparison = string.Empty;
                        // condition picks the wording of the message: Up asks for a price greater
                        // than or equal to the allowed range, any other value asks for less than
                        // or equal.
                        if (condition == PriceHelper.PriceCondition.Up)
                        {
                            comparison = "大于或等于";
                        }
                        else
                        {
                            comparison = "小于或等于";
                        }

                        MessageBox.Show("输入的止盈价格应" + comparison + "允许价格范围", "平仓提示");
                        return;
                    }
                }
                if (isStopLoss)
                {
                    stopLoss = pc_stopLossPrice.Number;
                    if (stopLoss <= 0)
                    {
                        MessageBox.Show("请检查您输入的止损价！", "平仓提示");
                        return;
                    }

                    // Same check as for stop-gain but through CheckCloseStopLossPrice; condition
                    // and adjustPrice are overwritten, so only the last check's result remains.
                    bool checkok = PriceHelper.CheckCloseStopLossPrice(poductCode, isBuyOrSell, stopLoss, price.Buy, price.Sell, out condition, out adjustPrice);
                    if (!checkok)
                    {
                        string comparison = string.Empty;
                        if (condition == PriceHelper.PriceCondition.Up)
                        {
                            comparison = "大于或等于";
                        }
                        else
                        {
                            comparison = "小于或等于";
                        }

                        MessageBox.Show("输入的止损价格应" + comparison + "允许价格范围", "平仓提示");
                        return;
                    }
                }

                if (confirmOrder)//菜单项勾选的话
                {
                    #region 手工下单
                    ConfirmOrder confirm = new ConfirmOrder();
                    confirm.Name = symbolName;
                    confirm.Count = iCount.ToString();
                    // The dialog shows the current market price fPrice, not the stop-gain or
                    // stop-loss price that is actually sent.
                    confirm.Price = fPrice.ToString();
                    confirm.BuyOrSell = "平仓" + sBuyOrSell;
                    bool? isOK = confirm.ShowDialog();
                    if ((bool)isOK)
                    {
                        OrderBooks.Instance().PlaceStopGainLossCloseOrder(userName, password, strSessionKey, strCounterParty, poductCode, iCount, stopGain, stopLoss, isBuyOrSell, internalId);

                        logger.InfoFormat("PlaceStopGainLossCloseOrder：Symbol:{0}, StopGainPrice:{1}, StopLossPrice:{2}, Count:{3}, BuyOrSell:{4}, InternalId:{5}.", poductCode, stopGain, stopLoss, iCount, isBuyOrSell, internalId);
                    }
                    #endregion
                }
                else
                {
                    #region 机器下单
                    OrderBooks.Instance().PlaceStopGainLossCloseOrder(userName, password, strSessionKey, strCounterParty, poductCode, iCount, stopGain, stopLoss, isBuyOrSell, internalId);

                    logger.InfoFormat("PlaceStopGainLossCloseOrder：Symbol:{0}, StopGainPrice:{1}, StopLossPrice:{2}, Count:{3}, BuyOrSell:{4}, InternalId:{5}.", poductCode, stopGain, stopLoss, iCount, isBuyOrSell, internalId);
                    #endregion
                }
                #endregion
            }

            // closeOrderHandled is set on every path that reaches here, including a cancelled
            // confirmation and a category that matches neither branch.
            closeOrderHandled = true;
        }

        /// <summary>
        /// 预警设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void c_MonitorSet_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog blocks until the setup window closes, so WarnDataBind runs after any
            // changes made there.
            WarningSetUp warningSetUp = new WarningSetUp();
            warningSetUp.ShowDialog();
            WarnDataBind();
        }

        /// <summary>
        /// 打开成交报表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void c_tradeRecord_Click(object sender, RoutedEventArgs e)
        {
            MenuItem t_Menu = e.Source as MenuItem;

            // The report opens with Show, not ShowDialog, so the main window stays usable and each
            // click opens another report window.
            ReportUI reportUI = new ReportUI();
            reportUI.Show();
        }

        /// <summary>
        /// 修改涨跌颜色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UpDown_Color_Click(object sender, RoutedEventArgs e)
        {
            MenuItem t_Menu = e.Source as MenuItem;

            // Only the three known tags reach SetColorScheme; a menu item with any other tag does
            // nothing.
            if (t_Menu.Tag.ToString() == "Black")
            {
                SetColorScheme("Black");
            }
            else if (t_Menu.Tag.ToString() == "Orange")
            {
                SetColorScheme("Orange");
            }
            else if (t_Menu.Tag.ToString() == "Yellow")
            {
                SetColorScheme("Yellow");
            }
        }

        /// <summary>
        /// 现金窗口的可见性
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cash_Viewer(object sender, RoutedEventArgs e)
        {
            // Only the first child of mCash is walked; every one of its items must be a MenuItem
            // with a non-null Tag or the cast or ToString throws.
            MenuItem m_Cash = (MenuItem)mCash.Items[0];
            for (int i = 0; i < m_Cash.Items.Count; i++)
            {
                MenuItem item = (MenuItem)m_Cash.Items[i];

                // A network whose Code starts with "Production" shows the three ABC items and
                // hides SimCash; any other network does the reverse. Items with other tags keep
                // their visibility.
                if (AppInfo.Instance().CurNetwork.Code.StartsWith("Production"))
                {
                    if (item.Tag.ToString() == "ABCCash")
                    {
                        item.Visibility = System.Windows.Visibility.Visible;
                    }
                    else if (item.Tag.ToString() == "ABCSign")
                    {
                        item.Visibility = System.Windows.Visibility.Visible;
                    }else if (item.Tag.ToString() == "ABCUnSign")
                    {
                        item.Visibility = System.Windows.Visibility.Visible;
                    }
                    else if (item.Tag.ToString() == "SimCash")
                    {
                        item.Visibility = System.Windows.Visibility.Collapsed;
                    }
                }
                else
                {
                    if (item.Tag.ToString() == "ABCCash")
                    {
                        item.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else if (item.Tag.ToString() == "ABCSign")
                    {
                        item.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else if (item.Tag.ToString() == "ABCUnSign")
                    {
                        item.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else if (item.Tag.ToString() == "SimCash")
                    {
                        item.Visibility = System.Windows.Visibility.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// 打开出入金
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cash_Click(object sender, RoutedEventArgs e)
        {
            MenuItem t_Menu = e.Source as MenuItem;

            // Each tag opens its own cash window with Show, so the main window stays active; an
            // unknown tag opens nothing.
            if (t_Menu.Tag.ToString() == "ABCCash")
            {
                Torravo.Client.Trader.Views.Cash.ABCCashUI cash = new Cash.ABCCashUI();
                cash.Show();
            }
            else if (t_Menu.Tag.ToString() == "ABCSign")
            {
                Torravo.Client.Trader.Views.Cash.ABCSignUI cash = new Cash.ABCSignUI();
                cash.Show();
            }
            else if (t_Menu.Tag.ToString() == "ABCUnSign")
            {
                Torravo.Client.Trader.Views.Cash.ABCUnsignUI cash = new Cash.ABCUnsignUI();
                cash.Show();
            }
            else if (t_Menu.Tag.ToString() == "SimCash")
            {
                Torravo.Client.Trader.Views.Cash.SimulationCashUI cash = new Cash.SimulationCashUI();
                cash.Show();
            }
        }


        #region 菜单项----帮助
        /// <summary>
        /// 打开用户手册----Pdf
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HelpCall_Click(object sender, RoutedEventArgs e)
        {
            MenuItem t_Menu = e.Source as MenuItem;

            //更新到最新版本
            if (t_Menu.Tag.ToString() == "Update")
            {
                // Invoke runs ShowVersionUpdate synchronously on this window's dispatcher before the
                // handler returns.
                Dispatcher.Invoke(new Action(ShowVersionUpdate));
            }
            //打开用户手册----pdf
            else if(t_Menu.Tag.ToString() == "UserManual")
            {
                // The manual is looked up next to the executable, in
                // AppDomain.CurrentDomain.BaseDirectory, which normally ends with a path separator
                // so plain concatenation works.
                String filePath = AppDomain.CurrentDomain.BaseDirectory + @"Manual.pdf";

                if (System.IO.File.Exists(filePath))
                {
                    try
                    {
                        // Process.Start with a file path opens it with the shell's associated
                        // program; if none is registered it throws, which the catch reports as a
                        // missing PDF viewer.
                        Process.Start(filePath);
                        // The window is minimized only after the viewer started successfully, so
                        // the manual is not hidden behind it.
                        WindowState = System.Windows.WindowState.Minimized;
                    }
                    catch (Exception ex)
                    {
                        logger.Error("打开用户手册： " + ex.Message);
                        MessageBox.Show("未安装pdf查看器，安装以后才能打开用户手册。", "提示");
                        return;
                    }
                }
                else
                {
                    MessageBox.Show("请检查用户手册是否存在！");
                }
            }
        }
        #endregion


        #region 菜单项----工具
        /// <summary>
        /// 公告提示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToolExplain_Click(object sender, RoutedEventArgs e)
        {
            MenuItem t_Menu = e.Source as MenuItem;

            if (t_Menu.Tag.ToString() == "Announcement")
            {
                AnnnounceListUI announceList = new AnnnounceListUI();
                announceList.Show();
            }
            //打开计算器
            else if (t_Menu.Tag.ToString() == "Calc")
            {
                // calc.exe is started by name, so it is resolved through the system search path.
                Process.Start("calc.exe");
            }
        }
        #endregion

        #region 菜单项----用户设置

        /// <summary>
        /// 退出：关闭主窗口，Window_Closed 断开服务并结束程序
        /// </summary>
        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 退出程序关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void User_Click(object sender, RoutedEventArgs e)
        {
            MenuItem t_Menu = e.Source as MenuItem;

            if (t_Menu.Tag.ToString() == "Exit")
            {
                // Exit is routed through Exit_Click so both the menu and any direct binding share
                // one close path.
                Exit_Click(sender, e);
            }
            //修改密码
            else if (t_Menu.Tag.ToString() == "ChgPassWord")
            {
                ChgPasswordUI chgPassWord = new ChgPasswordUI();
                // ShowDialog keeps the main window blocked until the password dialog is closed.
                chgPassWord.ShowDialog();
            }
        }
        #endregion

        #endregion

        #region  公用方法

        /// <summary>
        /// 修改界面涨跌的颜色方法区
        /// </summary>
        /// <param name="str"></param>
        internal static void SetColorScheme(string str)
        {
            //获取皮肤资源
            List<ResourceDictionary> lrdsOld = new List<ResourceDictionary>();
            // The merged dictionaries are copied first because removing and adding them while
            // enumerating the live collection would throw.
            foreach (ResourceDictionary rd in Application.Current.Resources.MergedDictionaries)
            {
                lrdsOld.Add(rd);
            }

            //2.查找要替换的资源
            List<ResourceDictionary> ListOld = lrdsOld.FindAll(delegate(ResourceDictionary r)
            {
                // Dictionaries without a Source are never touched. The sourced dictionary whose path
                // contains the scheme name is picked, so it ends up last and wins.
                return r.Source != null && r.Source.OriginalString.Contains(str);
            });

            if (ListOld == null || ListOld.Count <= 0)
            {
                return; //没找到，退出
            }

            //3.根据资源替换
            //3.2替换资源
            foreach (ResourceDictionary rd in ListOld)
            {
                // Removing and re-adding moves a dictionary to the end of MergedDictionaries; WPF
                // resolves duplicate keys from the last merged dictionary, so its brushes take
                // effect.
                Application.Current.Resources.MergedDictionaries.Remove(rd);
                Application.Current.Resources.MergedDictionaries.Add(rd);
            }

            // The scheme is saved only after a matching dictionary was found; an unmatched name
            // leaves the saved setting unchanged.
            AppInfo.Instance().AppConfig.ColorScheme = str;
            AppInfo.Instance().AppConfig.Save();
        }

        #endregion

        #region  删除，修改预警信息
        /// <summary>
        /// 删除预警信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteWarning_Click(object sender, RoutedEventArgs e)
        {
            if (dg_yjgl.SelectedIndex < 0)
            {
                MessageBox.Show("请选择你要删除的预警信息？");
            }
            else
            {
                // If the selected row is not an AlertResultObjectVO nothing is removed, but the
                // config is still saved and the grid rebound.
                AlertResultObjectVO resultObejct = dg_yjgl.SelectedItem as AlertResultObjectVO;
                if (resultObejct != null)
                {
                    // The alert type text chooses which saved list and which AlertManage method
                    // are used; both are keyed by SeqId.
                    if (resultObejct.AlertType == "行情预警")
                    {
                        // Only the first entry with this SeqId is removed from the saved list;
                        // AlertManage is told to drop it even if it was not found here.
                        int index = AppInfo.Instance().AppConfig.PriceAlert.FindIndex(p => { return p.SeqId == resultObejct.SeqId; });
                        if (index >= 0)
                        {
                            AppInfo.Instance().AppConfig.PriceAlert.RemoveAt(index);
                         }
                        
                        AlertManage.Instance().RemovePriceConfig(resultObejct.SeqId);

                    }
                    else if (resultObejct.AlertType == "风险预警")
                    {
                        int index = AppInfo.Instance().AppConfig.AccountAlert.FindIndex(p => { return p.SeqId == resultObejct.SeqId; });
                        if (index >= 0)
                        {
                            AppInfo.Instance().AppConfig.AccountAlert.RemoveAt(index);
                        }

                       AlertManage.Instance().RemoveAccountConfig(resultObejct.SeqId);
                    } 
                }
                // Saving after removal makes the deletion persist across restarts.
                AppInfo.Instance().AppConfig.Save();
            }

            WarnDataBind();
        }

        /// <summary>
        /// 修改预警信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChangeWarning_Click(object sender, RoutedEventArgs e)
        {
            AlertResultObjectVO resultObejct = null;
            if (dg_yjgl.SelectedIndex < 0)
            {
                MessageBox.Show("请选择你要修改的预警信息？");
            }
            else
            {
                // The selected row is handed to WarningSetUp for editing; if it is not an
                // AlertResultObjectVO, null is passed.
                resultObejct = dg_yjgl.SelectedItem as AlertResultObjectVO;
                WarningSetUp warningSetUp = new WarningSetUp(resultObejct);
                warningSetUp.ShowDialog();
            }

            // Rebinding runs on both paths, so the grid refreshes even when nothing was selected.
            WarnDataBind();

        }
        #endregion

        #region 行情预警

        /// <summary>
        /// 开启
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StartWarming_Click(object sender, RoutedEventArgs e)
        {
            List<AlertAccountConfigObject> lstAlertAccountConfig = AppInfo.Instance().AppConfig.AccountAlert;

            List<AlertPriceConfigObject> lstAlertPriceConfig = AppInfo.Instance().AppConfig.PriceAlert;

            // Both saved lists are handed to AlertManage before the rows are built, so the grid
            // reflects what is now being monitored.
            AlertManage.Instance().SetAccountConfig(lstAlertAccountConfig);

            AlertManage.Instance().SetPriceConfig(lstAlertPriceConfig);

            AlertResultObjectVO resultObject = new AlertResultObjectVO();

            List<AlertResultObjectVO> lstAlertResult = resultObject.DataProcess();

            for (int i = 0; i < lstAlertResult.Count; i++)
            {
                // Every row is marked as running regardless of its previous status.
                lstAlertResult[i].Status = "运行中";
            }

            // Invoke runs the assignment on the grid's dispatcher, the UI thread that owns
            // dg_yjgl.
            dg_yjgl.Dispatcher.Invoke(new Action(() =>
            {
               dg_yjgl.ItemsSource = lstAlertResult;
            }));
        }
        /// <summary>
        /// 停止警告
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StopWarming_Click(object sender, RoutedEventArgs e)
        {
            List<AlertAccountConfigObject> lstAlertAccountConfig = AppInfo.Instance().AppConfig.AccountAlert;

            List<AlertPriceConfigObject> lstAlertPriceConfig = AppInfo.Instance().AppConfig.PriceAlert;
            // The rows are built first: building them hands the saved config to AlertManage again.
            AlertResultObjectVO resultObject = new AlertResultObjectVO();

            List<AlertResultObjectVO> lstAlertResult = resultObject.DataProcess();
            // Every saved account and price alert is removed from AlertManage by SeqId; the saved
            // config itself is left unchanged, so a later start restores them.
            for (int i = 0; i < lstAlertAccountConfig.Count; i++)
            {
                AlertManage.Instance().RemoveAccountConfig(lstAlertAccountConfig[i].SeqId);
            }

            for (int i = 0; i < lstAlertPriceConfig.Count; i++)
            {
                AlertManage.Instance().RemovePriceConfig(lstAlertPriceConfig[i].SeqId);
            }

            for (int i = 0; i < lstAlertResult.Count; i++)
            {
                // Every row is marked as stopped, matching the removals just made.
                lstAlertResult[i].Status = "已停止";
            }

            dg_yjgl.Dispatcher.Invoke(new Action(() =>
            {
                dg_yjgl.ItemsSource = lstAlertResult;
            }));
        }
        /// <summary>
        /// 选项卡改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tabMenu_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the newly selected item is inspected; a selection change with nothing added is
            // ignored.
            if (e.AddedItems.Count > 0)
            {
                // SelectionChanged also bubbles up from inner selectors such as the grids, whose
                // added items are not TabItems, so those events end here.
                TabItem newTC = e.AddedItems[0] as TabItem;  //新加入的选项卡
                if (newTC == null)
                {
                    return;
                }

                // The summary tab clears _isHoldDetailMode and drops the detail selection, so a close
                // starts from the summary grid with nothing chosen.
                if (newTC.Header.ToString() == "持仓汇总")
                {
                    _isHoldDetailMode = false;
                    dg_Holding.SelectedIndex = -1;

                }
                else if (newTC.Header.ToString() == "持仓明细")
                {
                    // The detail tab clears the summary selection and sets _isHoldDetailMode, so a
                    // close starts from the detail grid.
                    _isHoldDetailMode = true;
                    dg_Position.SelectedIndex = -1;
                }
                else if (newTC.Header.ToString() == "委托交易" || newTC.Header.ToString() == "成交明细" || newTC.Header.ToString() == "出入金监控")//用ListView列表显示数据的选项卡
                {
                    // The three list-view tabs share EntrustRefreshBind; selecting the alert tab
                    // does nothing.
                    EntrustRefreshBind();
                }
                else if (newTC.Header.ToString() == "行情预警")//用ListView列表显示数据的选项卡
                {

                }
            }
        }
        #endregion

        #region 窗口消息
        private void handlerLoaded(object sender, EventArgs e)
        {
            // The native handle exists only once the window has been shown, so this must run in a
            // loaded handler; FromHwnd returns null when no HwndSource owns the handle.
            HwndSource source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            if (source == null)
            {
                throw new Exception("Cannot get HwndSource instance.");
            }

            // After this, every native message for the window passes through WndProc before WPF
            // processes it.
            source.AddHook(new HwndSourceHook(WndProc));
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                // WM_GETMINMAXINFO is the only message handled; WmGetMinMaxInfo fills the size
                // limits through lParam, and handled = true stops WPF applying its own values.
                case System.Win32.NativeMethods.WM_GETMINMAXINFO:
                    WmGetMinMaxInfo(hwnd, lParam);
                    handled = true;
                    break;
            }

            // Zero is the expected result for WM_GETMINMAXINFO; for any other message handled
            // stays false, so WPF ignores this value and processes the message itself.
            return (IntPtr)0;
        }

        #endregion
    }
}
