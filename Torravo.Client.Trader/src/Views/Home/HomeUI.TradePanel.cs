/*
 * Shows server-pushed account, position, holding, order and quote data on the trading panel, and
 * turns the panel's buttons into order, cancel, catch-up and alert commands. Pushed data arrives
 * off the UI thread and is marshalled through the window's Dispatcher before it touches any grid
 * or label. Order handlers validate input, build orders through GetPlaceOrder, GetClosePlaceOrder
 * and NewPlaceOrder, and send them to HomeCommand on short-lived named threads; replies come back
 * as popups through PlaceOrderDisplay, OrderCatchUpQueryDisplay and TipMessage. Shared state
 * includes the TradeStatus gate, which suppresses order replies and quote refreshes outside
 * trading, the product selected in jc_Products, and the entrust-history filter built from status
 * combos, date pickers and saved filter templates. Several handlers detach a SelectionChanged
 * handler while changing a grid or combo in code and reattach it afterwards, so those changes do
 * not re-enter the user handlers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using Torravo.Client.Trader.Model;
using Torravo.Client.Trader.Util;
using System.Reflection;
using System.Windows.Interop;
using System.Threading;
using Torravo.Client.Trader.Views.Select;
using Torravo.Client.Trader.Commands;
using System.IO;
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Util;
using Common.Enums;
using System.Windows.Ink;
using System.Windows.Media.Effects;
using Torravo.Client.Trader.Event;
using System.Windows.Forms.DataVisualization.Charting;
using System.Windows.Forms.Integration;
using System.Drawing;
using System.Windows.Shell;
using System.Timers;
using System.Windows.Controls.Primitives;
using DataGrid = System.Windows.Controls.DataGrid;
using DataGridAlterUC = Torravo.Client.Trader.Commands.DataGridAlter;
using ContextMenu = System.Windows.Controls.ContextMenu;
using OfficeOpenXml;
using DialogResult = System.Windows.Forms.DialogResult;
using MenuItem = System.Windows.Controls.MenuItem;
using MethodInvoker = System.Windows.Forms.MethodInvoker;
using System.Net.Mail;

namespace Torravo.Client.Trader.Views.Home
{
    using Common = Torravo.Client.Trader.Util.Common;

    /// <summary>
    /// HomeUI.xaml 的交互逻辑
    /// </summary>
    public partial class HomeUI : Window
    {
        /// <summary>
        /// Fills configList from the saved config and marks the current server, then updates the
        /// server label through BindConfigList, all inside Dispatcher.Invoke so the label is
        /// written on the UI thread. Exactly one ServerList entry must carry the CurServer code:
        /// Single throws when none or several match, and BindConfigList relies on that one checked
        /// entry.
        /// </summary>
        private void InitAllConfigListUI()
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, (MethodInvoker)delegate()
            {
                // Clearing first keeps repeated calls from stacking duplicate server entries in
                // configList.
                configList.Clear();
                AppConfigObject config = SerializationManager.LoadConfig();
                configList.AddRange(config.ServerList);
                var item = configList.Single(o => o.Code == config.CurServer);
                item.IsCheck = true;
                this.BindConfigList();
            });
        }

        /// <summary>
        /// 客户资料
        /// </summary>
        /// <param name="oAccountBasicResult"></param>
        private void UpdateUIByAccountBasic(AccountBasicResultObject oAccountBasicResult)
        {
            // A null result is ignored and the name shown before stays on screen.
            if (oAccountBasicResult != null)
                Dispatcher.Invoke(DispatcherPriority.Normal, (MethodInvoker)delegate()
                {
                    // 所有初始化交易界面上的数据
                    lab_CName.Content = oAccountBasicResult.AccountName;

                });
        }
        /// <summary>
        /// 资金信息
        /// </summary>
        /// <param name="oAccountCaptialResult"></param>
        private void UpdateUIByAccountCaptial(AccountCaptialResultObject oAccountCaptialResult)
        {
            // A null result is skipped, leaving the last figures in place. TradeLimit is also
            // stored in the field of the same name, not only shown in its label.
            if (oAccountCaptialResult != null)
                Dispatcher.Invoke(DispatcherPriority.Normal, (MethodInvoker)delegate()
                {
                    // 所有初始化交易界面上的数据
                    this.TradeLimit = oAccountCaptialResult.TradeLimit;
                    lab_BTL.Content = Common.FormatToData(oAccountCaptialResult.BODTradeLimit);
                    lab_TL.Content = Common.FormatToData(oAccountCaptialResult.TradeLimit);
                    lab_TPL.Content = Common.FormatToData(oAccountCaptialResult.TotalPL);
                    lab_URPL.Content = Common.FormatToData(oAccountCaptialResult.UnRealPL);
                    // Realised profit is derived as total minus unrealised; for example TotalPL
                    // 500 and UnRealPL 200 show 300.
                    lab_TPL_RPL.Content = Common.FormatToData(oAccountCaptialResult.TotalPL - oAccountCaptialResult.UnRealPL);
                    lab_NE.Content = Common.FormatToData(oAccountCaptialResult.NetEquity);
                    lab_MM.Content = Common.FormatToData(oAccountCaptialResult.MntMargin);
                    lab_FM.Content = Common.FormatToData(oAccountCaptialResult.FrozenMargin);
                    // Net funding is deposits minus withdrawals; for example 10000 deposited and
                    // 2500 withdrawn shows 7500.
                    lab_TD_TW.Content = Common.FormatToData(oAccountCaptialResult.TotalDeposit - oAccountCaptialResult.TotalWithdraw);
                    lab_Charge.Content = Common.FormatToData(oAccountCaptialResult.Charges);
                    // When maintenance margin plus frozen margin is zero, "NA" is shown in place
                    // of the risk ratio.
                    if (oAccountCaptialResult.MntMargin + oAccountCaptialResult.FrozenMargin == 0)
                    {
                        lab_RR.Content = "NA";
                    }
                    else
                    {
                        // RiskRatio is held as a fraction and scaled to a percentage before
                        // formatting; 0.256 becomes 25.6 and then gets a trailing "%".
                        lab_RR.Content = Common.FormatToData(oAccountCaptialResult.RiskRatio * 100) + "%";
                    }
                });
        }

        /// <summary>
        /// 账户持仓
        /// </summary>
        /// <param name="lstResult"></param>
        private void UpdateUIByAccountPosition(List<AccountPositionResultObjectVO> lstResult)
        {
            // Index lookups go against this snapshot, taken before any update, while writes go to
            // the live list, so a known account keeps the slot it had when the batch began.
            var oldResult = new List<AccountPositionResultObjectVO>(lstAccountPositionResultObjectVO);
            if (lstResult != null)
                foreach (AccountPositionResultObjectVO Item in lstResult)
                {
                    // Each position is marshalled separately with the synchronous
                    // Dispatcher.Invoke, so the calling thread waits until that row is written
                    // before moving to the next one.
                    Dispatcher.Invoke(DispatcherPriority.Normal, (MethodInvoker)delegate()
                    {
                        var index = oldResult.FindIndex(obj => obj.AccountId == Item.AccountId);
                        // An index found in the snapshot is used only if it still falls inside the
                        // live list; otherwise the position is appended. An empty live list always
                        // appends.
                        if (index >= 0 && lstAccountPositionResultObjectVO.Count > 0 && index < lstAccountPositionResultObjectVO.Count)
                        {
                            // The selection handler is detached while the row is replaced, so
                            // swapping the item does not run dgPosition_SelectionChanged, and it
                            // is reattached right after.
                            this.dg_Position.SelectionChanged -= dgPosition_SelectionChanged;
                            lstAccountPositionResultObjectVO[index] = Item;
                            this.dg_Position.SelectionChanged += dgPosition_SelectionChanged;
                        }
                        else
                        {
                            this.dg_Position.SelectionChanged -= dgPosition_SelectionChanged;
                            lstAccountPositionResultObjectVO.Add(Item);
                            this.dg_Position.SelectionChanged += dgPosition_SelectionChanged;
                        }
                    });
                }
        }

        /// <summary>
        /// 持仓明细
        /// </summary>
        /// <param name="Item"></param>
        private void UpdateUIByHoldDetailGroup(HoldDetailGroupObjectVO Item)
        {
            // Upserts one holding row, drops a fully closed row, and in hold-detail mode
            // re-selects the holding chosen for closing, all in one synchronous pass on the UI
            // thread.
            Dispatcher.Invoke(DispatcherPriority.Normal, (MethodInvoker)delegate()
            {
                // FindIndex needs a List, so the collection is copied with ToList and the index
                // found is used against the collection itself. A new ClinchDeal is appended; an
                // existing one is replaced in place.
                int pos = lstHoldDetailGroupObjectVO.ToList().FindIndex(obj => obj.ClinchDeal == Item.ClinchDeal);
                if (pos < 0)
                {
                    lstHoldDetailGroupObjectVO.Add(Item);
                }
                else
                {
                    lstHoldDetailGroupObjectVO[pos] = Item;
                }
                // At most one row is removed per call: the first one whose HoldQty is zero or
                // below.
                var deletePos = lstHoldDetailGroupObjectVO.ToList().FindIndex(obj => isFullyClosed(obj) == true);
                if (deletePos >= 0)
                {
                    lstHoldDetailGroupObjectVO.RemoveAt(deletePos);
                }
                // The rows are rebuilt on every price tick; the holding chosen for a close stays
                // selected, without resetting the close panel.
                if (_isHoldDetailMode && Item.InternalId == _chosenHolding)
                {
                    // Matching is by InternalId, the same value GetClosePlaceOrder sends as
                    // CloseTradeId for the selected row.
                    dg_Holding.SelectionChanged -= dgHolding_SelectionChanged;
                    dg_Holding.SelectedItem = Item;
                    dg_Holding.SelectionChanged += dgHolding_SelectionChanged;
                }
            });
        }

        /// <summary>
        /// 交割明细
        /// </summary>
        /// <param name="Item"></param>
        private void UpdateUIByCashHoldDetailGroup(HoldDetailGroupObjectVO Item)
        {
            // Same upsert by ClinchDeal and single fully-closed removal as
            // UpdateUIByHoldDetailGroup, into the same lstHoldDetailGroupObjectVO collection, but
            // with no re-selection of a chosen holding.
            Dispatcher.Invoke(DispatcherPriority.Normal, (MethodInvoker)delegate()
            {
                int pos = lstHoldDetailGroupObjectVO.ToList().FindIndex(obj => obj.ClinchDeal == Item.ClinchDeal);
                if (pos < 0)
                {
                    lstHoldDetailGroupObjectVO.Add(Item);
                }
                else
                {
                    lstHoldDetailGroupObjectVO[pos] = Item;
                }
                var deletePos = lstHoldDetailGroupObjectVO.ToList().FindIndex(obj => isFullyClosed(obj) == true);
                if (deletePos >= 0)
                {
                    lstHoldDetailGroupObjectVO.RemoveAt(deletePos);
                }
            });
        }

        /// <summary>
        /// 账户委托单
        /// </summary>
        /// <param name="lstResult"></param>
        private void UpdateUIByEntrustTrading(List<OrderBooksResultObjectVO> lstResult)
        {
            // A null or empty list is ignored, so the grid keeps its last rows instead of going
            // blank.
            if (lstResult != null && lstResult.Count > 0)
                Dispatcher.Invoke(DispatcherPriority.Normal, (MethodInvoker)delegate()
                {
                    // Clearing ItemsSource first makes the grid rebind even when lstResult is the
                    // same list instance as before.
                    dg_EntrustTrading.ItemsSource = null;
                    dg_EntrustTrading.ItemsSource = lstResult;
                });

        }
        /// <summary>
        /// 成交明细
        /// </summary>
        /// <param name="lstResult"></param>
        private void UpdateUIByClinchDeal(List<OrderBooksResultObjectVO> lstResult)
        {
            if (lstResult != null)
                Dispatcher.Invoke(DispatcherPriority.Normal, (MethodInvoker)delegate()
                {
                    // Rows are shown in ascending ClinchTime order; OrderBy builds a new list, so
                    // the caller's list keeps its own order.
                    dg_ClinchDetail.ItemsSource = lstResult.OrderBy(item => item.ClinchTime).ToList();
                    dg_ClinchDetail.Items.Refresh();

                });
        }
        /// <summary>
        /// 交割明细
        /// </summary>
        /// <param name="lstResult"></param>
        private void UpdateUIByCashDetail(List<OrderBooksResultObjectVO> lstResult)
        {
            if (lstResult != null)
                Dispatcher.Invoke(DispatcherPriority.Normal, (MethodInvoker)delegate()
                {
                    // The list is bound as given, unsorted; Items.Refresh redraws the rows when
                    // the same instance comes back with changed contents.
                    dg_CashDetail.ItemsSource = lstResult;
                    dg_CashDetail.Items.Refresh();

                });
        }
        #region 委托交易

        /// <summary>
        /// 下单结果返回
        /// </summary>
        /// <param name="response"></param>
        private delegate void PlaceOrderSuccDele(object response);

        /// <summary>
        /// Acts only while TradeStatus is Trade; replies arriving outside trading are dropped with
        /// no message. Off the UI thread the method re-queues itself with BeginInvoke, so the
        /// caller does not wait, and the queued second pass does the display work.
        /// </summary>
        private void PlaceOrderDisplay(object response)
        {
            if (this.TradeStatus == TradeStatus.Trade)
            {
                if (!this.Dispatcher.CheckAccess())
                {
                    PlaceOrderSuccDele del = new PlaceOrderSuccDele(PlaceOrderDisplay);
                    this.Dispatcher.BeginInvoke(del, new object[] { response });
                }
                else
                {
                    try
                    {
                        // A response that is not a PlaceOrderObjectResult makes this cast throw,
                        // which lands in the catch and shows the generic order error.
                        PlaceOrderObjectResult result = (PlaceOrderObjectResult)response;
                        // Success and PlacePending both count as accepted and differ only in
                        // message text; any other result shows the enum name, a colon and the
                        // server's ErrMessage.
                        if (result.Result == global::Common.Enums.ResultType.Success || result.Result == global::Common.Enums.ResultType.PlacePending)
                        {
                            PopupUIHelper.Instance().AddMessage(result.Result == global::Common.Enums.ResultType.Success ? Str.PlaceOrderObjectResult_Success : Str.PlaceOrderObjectResult_PlacePending);

                        }
                        else
                        {
                            PopupUIHelper.Instance().AddMessage(result.Result + ":" + result.ErrMessage);
                        }
                    }
                    catch (Exception ex)
                    {
                        PopupUIHelper.Instance().AddMessage(Str.ErrorPlaceOrderObject);
                        logger.Error("响应下单命令,回应下单信息", ex);
                    }
                }
            }

        }
        #endregion

        #region 追单
        /// <summary>
        /// 追单查询结果
        /// </summary>
        /// <param name="result"></param>
        private delegate void OrderCatchUpQuerySuccDele(object result);
        /// <summary>
        /// 追单查询结果
        /// </summary>
        /// <param name="result"></param>
        private void OrderCatchUpQueryDisplay(object result)
        {
            // A non-null result is handed to PlaceOrderDisplay on the UI thread, so it gets the
            // same accepted or error messages as a normal order; a null result shows the catch-up
            // error.
            try
            {
                if (result != null)
                {
                    // The delegate type differs from PlaceOrderSuccDele, but both take one object,
                    // so it can wrap PlaceOrderDisplay.
                    OrderCatchUpQuerySuccDele del = new OrderCatchUpQuerySuccDele(PlaceOrderDisplay);
                    this.Dispatcher.BeginInvoke(del, new object[] { result });
                }
                else
                {
                    PopupUIHelper.Instance().AddMessage(Str.CandidateTraceErr);
                }

            }
            catch (Exception ex)
            {
                PopupUIHelper.Instance().AddMessage(Str.CandidateTraceErr);
                logger.Error("追单查询结果", ex);
            }
        }
        #endregion

        #region 预警

        /// <summary>
        /// 预警列表
        /// </summary>
        /// <param name="lstModel"></param>
        private void UpdateUIByAlert(List<AlertResultObjectVO> lstModel)
        {
            // ItemsSource is cleared first so the grid rebinds even for the same list; a null list
            // leaves the grid empty.
            Dispatcher.Invoke(DispatcherPriority.Normal, (MethodInvoker)delegate()
                {
                    dg_yjgl.ItemsSource = null;
                    dg_yjgl.ItemsSource = lstModel;
                });
        }

        #region 新增编辑删除预警

        /// <summary>
        /// 添加预警种类命令结果回应
        /// </summary>
        /// <param name="msg">预警命令结果信息</param>
        private void AlertSaveOrUpdateDeleteResult(string msg)
        {
            // Shows the save, update or delete message and then reloads the alert grid through
            // WarnDataBind. On the UI thread the pair runs through Dispatcher.Invoke; from another
            // thread the same two steps are passed to W32Handle.Invoke with this window.
            if (this.Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, (MethodInvoker)delegate()
                {
                    PopupUIHelper.Instance().AddMessage(msg);

                    WarnDataBind();
                });
            }
            else
            {
                MethodInvoker CrossControl = delegate()
    {
        PopupUIHelper.Instance().AddMessage(msg);

        WarnDataBind();
    };
                W32Handle.Invoke(this, CrossControl);

            }
        }

        #endregion
        #endregion

        private void dgad_Change_of_money_flow_ClinchDetail_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The sender is the grid being loaded. ClinchColumns holds one comma-separated
                // flag per column, in column order, and "1" means visible.
                DataGrid dgInit = (DataGrid)sender;
                DataGridAlterUC dataGridAlter = new DataGridAlterUC();
                AppConfigObject app = SerializationManager.LoadConfig();
                var strlst = app.ClinchColumns;
                var strArr = strlst.Split(',');
                // Column visibility is applied only when ColumnGeneratingDataGrid returns true.
                if (dataGridAlter.ColumnGeneratingDataGrid(dgInit))
                {
                    DataGridColumn[] arr = dgInit.Columns.ToArray();
                    for(int i = 0; i< arr.Length;i++)
                    {
                        // For example ClinchColumns "1,0,1" shows columns 0 and 2 and hides column
                        // 1; Hidden keeps the column's layout space. With fewer flags than columns
                        // the index runs past the array, the exception is logged below, and the
                        // later columns keep their visibility.
                        arr[i].Visibility = strArr[i] == "1" ? Visibility.Visible : Visibility.Hidden;
                    }
                }
            }
            catch(Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// 缓存交易设置
        /// </summary>
        public void SavePlaceOrderSet()
        {
            // Persists the panel's choices as text flags: "1" checked and "0" unchecked for open,
            // close and forced close, and RePingType "0" when rb_order is checked, otherwise "1".
            // OnPlaceOrderSucceeded calls this after a successful shortcut order.
            PlaceOrderSet place = new PlaceOrderSet();
            if (dc_OpenPosition.IsChecked.Value)
                place.KaiCang = "1";
            else
                place.KaiCang = "0";
            if (dc_ClosePosition.IsChecked.Value)
                place.PingCang = "1";
            else
                place.PingCang = "0";
            if (dc_qiangping.IsChecked.Value)
                place.QiangPing = "1";
            else
                place.QiangPing = "0";
            if (rb_order.IsChecked.Value)
                place.RePingType = "0";
            else
                place.RePingType = "1";
            // The repeat count is stored as typed, with no validation.
            place.OrderCount = dc_ReBuyCount.Text;
            SerializationManager.SavePlaceOrderSet(place);
        }
        private void UpdateUIByProductList(List<SubPriceResultObject> lstPriceSub)
        {
            // Only the first price in the list is used; a null or empty list, or a panel status
            // other than Trade, leaves the labels unchanged.
            Dispatcher.Invoke(DispatcherPriority.Normal, (MethodInvoker)delegate()
            {
                SubPriceResultObject price = lstPriceSub == null ? null : lstPriceSub.FirstOrDefault();
                if (this.TradeStatus == TradeStatus.Trade && price != null)
                {
                    #region 取买1卖1价

                    // Checked buy shows the Buy price and unchecked shows the Sell price; both
                    // market price labels always get the same value and colour.
                    bool buyorsell = this.jc_BuyRadionBtn.IsChecked.Value;
                    if (buyorsell)
                    {
                        this.jc_MarketPrice1.Content = price.Buy;
                        // 买1卖1价变色显示
                        SetCurrentTradPriceColor(price.BuyColor, jc_MarketPrice1);
                        this.jc_MarketPrice2.Content = price.Buy;
                        SetCurrentTradPriceColor(price.BuyColor, jc_MarketPrice2);
                    }
                    else
                    {
                        this.jc_MarketPrice1.Content = price.Sell;
                        SetCurrentTradPriceColor(price.SellColor, jc_MarketPrice1);// 买1卖1价变色显示
                        this.jc_MarketPrice2.Content = price.Sell;
                            SetCurrentTradPriceColor(price.SellColor, jc_MarketPrice2);
                    }
                    #endregion
                    StopGainMarketPriceP(buyorsell);//限价止损止盈反向买卖判断是否显示

                    StopGainTracePrice(buyorsell);//追价反向买卖判断是否显示

                }
            });

        }

        /// <summary>
        /// Opens a modal window for one instrument with a WinForms chart driven by a one-second
        /// WinForms timer. Each series holds a single point, replaced on each tick with the latest
        /// prices from PriceList. The chart's Tag is the run flag: a tick draws only when it is
        /// DialogResult.Yes, and it is set to Yes before ShowDialog so the first tick can draw.
        /// </summary>
        private void BingChatWindow(SubPriceResultObject subPriceResultObject)
        {

            Window chartWindow = new Window()
            {
                Name = "chartWindow",
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Width = 600,
                Height = 600
            };
            #region  构造图
            // 1.Draw charting
            System.Windows.Forms.Timer m_Timer = new System.Windows.Forms.Timer();
            // Interval is in milliseconds, so the chart refreshes about once a second while the
            // window is open.
            m_Timer.Interval = 1000;
            m_Timer.Enabled = true;

            WindowsFormsHost host = new WindowsFormsHost();
            System.Windows.Forms.DataVisualization.Charting.Chart chart1 = new System.Windows.Forms.DataVisualization.Charting.Chart();
            chart1.Dock = System.Windows.Forms.DockStyle.Fill;
            // Reading Handle creates the control handle now; each tick compares against this value
            // and stops the timer once the chart reports a different handle.
            IntPtr loadedHandle = chart1.Handle;//记录加载时的句柄值

            ChartArea chartArea1 = new ChartArea();
            chartArea1.Name = "ChartArea1";
            chartArea1.AxisY.MajorGrid.LineColor = System.Drawing.Color.White;
            chartArea1.AxisX.MajorGrid.LineColor = System.Drawing.Color.White;
            chartArea1.AxisY.Title = "(分时曲线)";
            chartArea1.AxisX.Title = "(五档买卖盘)";
            // X axis tick marks are placed every two units.
            chartArea1.AxisX.MajorTickMark.Interval = 2;
            chart1.ChartAreas.Add(chartArea1);
            // Series 0 is the last price, 1 to 5 buy one to five, 6 to 10 sell one to five.
            for (int i = 0; i <= 10; i++)
            {
                chart1.Series.Add("Series" + i).ChartArea = chartArea1.Name;
            }
            chart1.Titles.Clear();
            chart1.Titles.Add(subPriceResultObject.CommodityName);
            chart1.Titles[0].ForeColor = System.Drawing.Color.DimGray;
            chart1.Titles[0].Font = new System.Drawing.Font("微软雅黑", 9F);
            chart1.BackColor = System.Drawing.Color.White;

            // 3.装载w主窗口以加载窗体
            host.Child = chart1;
            chartWindow.Content = host;
            // Closing the window stops the timer and clears the points of series 1 and 3 only.
            chartWindow.Closed += delegate(object sender, EventArgs e)
            {
                m_Timer.Enabled = false;
                chart1.Series[1].Points.Clear();
                chart1.Series[3].Points.Clear();
            };

            m_Timer.Tick += delegate(object sender, EventArgs e)
            {
                if (loadedHandle == chart1.Handle)
                {
                    // Tag is read as a nullable DialogResult; null or any value but Yes skips this
                    // tick.
                    var runFlag = chart1.Tag as DialogResult?;
                    if (runFlag != null && (DialogResult)runFlag == System.Windows.Forms.DialogResult.Yes)
                    {
                        var price = PriceList.Instance().GetPrice(subPriceResultObject.StockSymbol);
                        // An empty buy-one series means nothing has been drawn yet, so one point
                        // per series is added straight from the current prices.
                        if (chart1.Series[1].Points.Count == 0)
                        {
                            chart1.Tag = null;
                            chart1.Series[0].Points.Add(price.Price);
                            chart1.Series[1].Points.Add(Convert.ToDouble(price.BuyOne));
                            chart1.Series[2].Points.Add(Convert.ToDouble(price.BuyTwo));
                            chart1.Series[3].Points.Add(Convert.ToDouble(price.BuyThree));
                            chart1.Series[4].Points.Add(Convert.ToDouble(price.BuyFour));
                            chart1.Series[5].Points.Add(Convert.ToDouble(price.BuyFive));
                            chart1.Series[6].Points.Add(Convert.ToDouble(price.SellOne));
                            chart1.Series[7].Points.Add(Convert.ToDouble(price.SellTwo));
                            chart1.Series[8].Points.Add(Convert.ToDouble(price.SellThree));
                            chart1.Series[9].Points.Add(Convert.ToDouble(price.SellFour));
                            chart1.Series[10].Points.Add(Convert.ToDouble(price.SellFive));
                        }
                        else
                        {
                            // On later ticks a zero value falls back to the point already shown
                            // for the last price (also when the quote is not trading), buy one,
                            // sell one and sell two; every other level plots 0. For example BuyOne
                            // 0 with a shown 12.5 keeps 12.5, while BuyTwo 0 plots 0.
                            double dprice = (price.TradeStatus == TradeStatus.Trade && price.Price != 0) ? price.Price : chart1.Series[0].Points[0].YValues[0];
                            double dbuyone = price.BuyOne != 0 ? Convert.ToDouble(price.BuyOne) : chart1.Series[1].Points[0].YValues[0];
                            double dbuytwo = price.BuyTwo != 0 ? Convert.ToDouble(price.BuyTwo) : 0;
                            double dbuythree = price.BuyThree != 0 ? Convert.ToDouble(price.BuyThree) : 0;
                            double dbuyfour = price.BuyFour != 0 ? Convert.ToDouble(price.BuyFour) : 0;
                            double dbuyfive = price.BuyFive != 0 ? Convert.ToDouble(price.BuyFive) : 0;
                            double dsellone = price.SellOne != 0 ? Convert.ToDouble(price.SellOne) : chart1.Series[6].Points[0].YValues[0];
                            int idSellTwoCount = chart1.Series[7].Points.Count;
                            double dselltwo = price.SellTwo != 0 ? Convert.ToDouble(price.SellTwo) : idSellTwoCount == 0 ? 0 : chart1.Series[7].Points[idSellTwoCount - 1].YValues[0];
                            double dsellthree = price.SellThree != 0 ? Convert.ToDouble(price.SellThree) : 0;
                            double dsellfour = price.SellFour != 0 ? Convert.ToDouble(price.SellFour) : 0;
                            double dsellfive = price.SellFive != 0 ? Convert.ToDouble(price.SellFive) : 0;

                            // The fallbacks above are read before this step because removing the
                            // only point of each series leaves nothing to fall back on;
                            // remove-then-add keeps exactly one point per series.
                            chart1.Series[0].Points.RemoveAt(0);
                            chart1.Series[1].Points.RemoveAt(0);
                            chart1.Series[2].Points.RemoveAt(0);
                            chart1.Series[3].Points.RemoveAt(0);
                            chart1.Series[4].Points.RemoveAt(0);
                            chart1.Series[5].Points.RemoveAt(0);
                            chart1.Series[6].Points.RemoveAt(0);
                            chart1.Series[7].Points.RemoveAt(0);
                            chart1.Series[8].Points.RemoveAt(0);
                            chart1.Series[9].Points.RemoveAt(0);
                            chart1.Series[10].Points.RemoveAt(0);

                            chart1.Series[0].Points.Add(dprice);
                            chart1.Series[1].Points.Add(dbuyone);
                            chart1.Series[2].Points.Add(dbuytwo);
                            chart1.Series[3].Points.Add(dbuythree);
                            chart1.Series[4].Points.Add(dbuyfour);
                            chart1.Series[5].Points.Add(dbuyfive);
                            chart1.Series[6].Points.Add(dsellone);
                            chart1.Series[7].Points.Add(dselltwo);
                            chart1.Series[8].Points.Add(dsellthree);
                            chart1.Series[9].Points.Add(dsellfour);
                            chart1.Series[10].Points.Add(dsellfive);
                        }
                        // Restores the run flag after the first fill cleared it, so later ticks
                        // keep drawing.
                        chart1.Tag = System.Windows.Forms.DialogResult.Yes;
                    }
                }
                else
                {
                    // With a changed handle the timer is disabled and its local reference dropped,
                    // so no further ticks draw.
                    m_Timer.Enabled = false;
                    m_Timer = null;
                }

            };
            #endregion
            chart1.Tag = System.Windows.Forms.DialogResult.Yes;
            // ShowDialog blocks this method until the chart window closes.
            chartWindow.ShowDialog();

        }

        /// <summary>
        /// Switches the curve to his.StockSymbol on the UI thread; Invoke makes the caller wait
        /// until ChartData has finished.
        /// </summary>
        private void UpdateUIByHis(TradeUIHis his)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, (MethodInvoker)delegate()
            {
                ChartData(his);
            });
        }

        private void UpdateUIByResumeTrade()
        {
        }


        /// <summary>
        /// Shows the text as a popup, or the out-of-trading-time text when message is null; a
        /// non-string message makes the cast throw. On the UI thread the popup is queued with
        /// BeginInvoke and the method returns at once; from another thread Invoke makes the caller
        /// wait until the popup is added.
        /// </summary>
        public void TipMessage(object message)
        {
            if (message != null)
            {
                #region MyRegion

                string TipDetailInfo = (string)message;
                if (this.Dispatcher.CheckAccess())
                {
                    this.Dispatcher.BeginInvoke(new MethodInvoker(delegate()
                    {
                        PopupUIHelper.Instance().AddMessage(TipDetailInfo);
                    }));
                }
                else
                {
                    this.Dispatcher.Invoke(new MethodInvoker(delegate()
                    {
                        PopupUIHelper.Instance().AddMessage(TipDetailInfo);
                    }));
                }

                #endregion
            }
            else
            {
                if (this.Dispatcher.CheckAccess())
                {
                    this.Dispatcher.BeginInvoke(new MethodInvoker(delegate()
                    {
                        PopupUIHelper.Instance().AddMessage(Str.OutOfTradingTime);
                    }));
                }
                else
                {
                    this.Dispatcher.Invoke(new MethodInvoker(delegate()
                    {
                        PopupUIHelper.Instance().AddMessage(Str.OutOfTradingTime);
                    }));
                }
            }

        }

        /// <summary>
        /// Refreshes the order panel from one pushed quote, but only for quotes whose own
        /// TradeStatus is Trade. Market price labels follow the buy or sell choice; the limit, stop
        /// and trace inputs are reset only when a quotation row is selected and the pushed symbol
        /// matches the product in jc_Products. Any exception is logged and the panel keeps its
        /// earlier values.
        /// </summary>
        private void UpdataLocalPrice(SubPriceResultObject oPrice)
        {
            if (CheckPriceAccess(oPrice))
            {
                try
                {
                    #region 取买1卖1价

                    bool buyorsell = this.jc_BuyRadionBtn.IsChecked.Value;
                    if (buyorsell)
                    {
                        this.jc_MarketPrice1.Content = oPrice.Buy;
                        // 买1卖1价变色显示
                        SetCurrentTradPriceColor(oPrice.BuyColor, jc_MarketPrice1);
                        this.jc_MarketPrice2.Content = oPrice.Buy;
                        SetCurrentTradPriceColor(oPrice.BuyColor, jc_MarketPrice2);
                    }
                    else
                    {
                        this.jc_MarketPrice1.Content = oPrice.Sell;
                        SetCurrentTradPriceColor(oPrice.SellColor, jc_MarketPrice1);// 买1卖1价变色显示
                        this.jc_MarketPrice2.Content = oPrice.Sell;
                        SetCurrentTradPriceColor(oPrice.SellColor, jc_MarketPrice2);
                    }

                    #endregion

                    StopGainMarketPriceP(buyorsell);//限价止损止盈反向买卖判断是否显示

                    StopGainTracePrice(buyorsell);//追价反向买卖判断是否显示

                    //修改查询条件
                    SubPriceResultObjectVO selection = QuotationList.SelectedItem as SubPriceResultObjectVO;
                    if (selection != null)
                    {


                        var curSubPriceResult = oPrice;
                        if (_product != null && _product.StockSymbol == curSubPriceResult.StockSymbol)
                        {
                            #region 限价止损止盈追价点位变动
                            // Buy prices carry "+" and sell prices "-"; stop-gain and stop-loss
                            // switch to "-" when their inverse boxes are checked; the trace prefix
                            // is "+" only when the trace direction value is "1".
                            string pricePrefix = (bool)jc_BuyRadionBtn.IsChecked ? "+" : "-";//单价前置符号
                            string stopGainPrefix = dc_InverseProfitStop.IsChecked.Value ? "-" : "+";//止盈前置符号
                            string stopLossPrefix = dc_InverseStopLoss.IsChecked.Value ? "-" : "+";//止损前置符号
                            string tracePricePrefix = "1".Equals(pc_traceDirection.SelectedValue) ? "+" : "-";//追价方向前置符号

                            // The default limit price sits one minimum move below the buy price;
                            // for example Buy 100.5 with MinMovePrice 0.5 gives 100.
                            float restrictPrice = Convert.ToSingle(Common.DropFloatNoise(curSubPriceResult.Buy - _product.MinMovePrice));//限价当前价格
                            float stopGainPrice = Convert.ToSingle(Common.DropFloatNoise(curSubPriceResult.Sell));//止盈当前价格
                            float stopLossPrice = Convert.ToSingle(Common.DropFloatNoise(curSubPriceResult.Buy));//止损当前价格
                            // The trace price follows the buy price when direction is "1" and the
                            // sell price otherwise, rounded to the product's DecimalNum; for
                            // example 3.14159 with DecimalNum 2 gives 3.14.
                            float upDownPrice = Convert.ToSingle("1".Equals(pc_traceDirection.SelectedValue) ? Math.Round(curSubPriceResult.Buy, curSubPriceResult.DecimalNum) : Math.Round(curSubPriceResult.Sell, curSubPriceResult.DecimalNum));
                            float displayPrice = Convert.ToSingle(buyorsell ? curSubPriceResult.Buy : curSubPriceResult.Sell);//根据方向动态变化五档价格
                            Dispatcher.Invoke(DispatcherPriority.Normal, (MethodInvoker)delegate()
                            {
                                // Each label joins its prefix with the price, so a sell with a
                                // limit price of 100 reads "-100".
                                jc_tradePrice.Content = pricePrefix + restrictPrice;//当前价格更改
                                pc_openLimitPrice.DecimalNum = oPrice.DecimalNum;
                                pc_openLimitPrice.Number = restrictPrice;
                                pc_dyOpenPrice.Content = pricePrefix + restrictPrice;
                                pc_openStopGainPrice.DecimalNum = oPrice.DecimalNum;
                                pc_openStopGainPrice.Number = stopGainPrice;
                                pc_dyOpenStopGainPrice.Content = stopGainPrefix + stopGainPrice;
                                pc_openStopLossPrice.DecimalNum = oPrice.DecimalNum;
                                pc_openStopLossPrice.Number = stopLossPrice;
                                pc_dyOpenStopLossPrice.Content = stopLossPrefix + stopLossPrice;
                                jc_tracePrice.DecimalNum = oPrice.DecimalNum;
                                jc_tracePrice.Number = upDownPrice;
                                jc_dyTracePrice.Content = tracePricePrefix + upDownPrice;
                                // These overwrite the market price labels set earlier with the raw
                                // Buy or Sell value for the same direction.
                                jc_MarketPrice1.Content = displayPrice;
                                jc_MarketPrice2.Content = displayPrice;
                            });
                            #endregion
                        }

                    }
                }
                catch (Exception ex)
                {
                    logger.Error("行情推送更新交易面板", ex);
                }
            }
        }

        #region 行情接口



        /// <summary>
        /// 处理行情推送
        /// </summary>
        /// <param name="oPrice"></param>
        private void UpdateUIByPrice(SubPriceResultObject oPrice)
        {
            // Quotes are ignored unless the panel's TradeStatus is Trade. Accepted quotes are
            // queued at SystemIdle priority, so they are applied only after the dispatcher's other
            // pending work, and the pushing thread does not wait.
            if (this.TradeStatus == TradeStatus.Trade)
                Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, (MethodInvoker)delegate()
                {
                    UpdataLocalPrice(oPrice);
                });
        }

        /// <summary>
        /// Reloads the panel for the selected quotation row: high and low labels, the curve, and
        /// the product combo. Nothing happens outside trading or when no row is selected.
        /// </summary>
        private void UpdateStockSelctionChanged(SubPriceResultObject oPrice)
        {
            #region MyRegion
            if (this.TradeStatus == TradeStatus.Trade)
            {
                SubPriceResultObjectVO selection = this.QuotationList.SelectedItem as SubPriceResultObjectVO;
                #region 防止双击行情列表删除这条行情,点击加载交易面板时报错
                if (selection == null)
                {

                    return;
                }
                #endregion
                Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, (MethodInvoker)delegate()
                {
                    // The price is looked up again by symbol when the queued work runs; a missing
                    // price leaves the high and low labels as they were.
                    SubPriceResultObject oPrices = Torravo.Client.Common.Util.PriceList.Instance().GetPrice(selection.StockSymbol);
                    if (oPrices != null)
                    {
                        this.tickHigh.Content = Common.FormatToPrice(oPrices.High, oPrices.DecimalNum);
                        this.tickLow.Content = Common.FormatToPrice(oPrices.Low, oPrices.DecimalNum);
                    }
                    RefreshSearchObject();
                    // The combo's handler is detached while SelectedValue is set and then called
                    // once directly with null arguments, so within this method the product change
                    // is handled exactly once, whether or not the selection actually changed.
                    this.jc_Products.SelectionChanged -= jc_Products_SelectionChanged;
                    this.jc_Products.SelectedValue = selection.StockSymbol;
                    this.jc_Products.SelectionChanged += jc_Products_SelectionChanged;
                    //选择品种修改buttom
                    jc_Products_SelectionChanged(null, null);
                });

            }
            #endregion
        }


        /// <summary>
        /// 处理预警推送
        /// </summary>
        /// <param name="alertModel"></param>

        private void AlertSucNotice(AlertResultObjectVO alertModel)
        {
            // The grid is rebuilt from AlertList's current values, not from alertModel; alertModel
            // supplies only the popup text of time, symbol and message, each in square brackets.
            this.dg_yjgl.ItemsSource = null;
            this.lstAlert = Torravo.Client.Common.Util.AlertList.Instance().GetValues().ToList();
            this.dg_yjgl.ItemsSource = lstAlert;
            PopupUIHelper.Instance().AddMessage(Str.AlertContent + "[" + alertModel.AlertTime + "]" + "[" + alertModel.StockSymbol + "]" + "[" + alertModel.AlertMsg + "]");
        }
        #endregion

        #region 点击事件
        private void JC_Remind_Click(object sender, RoutedEventArgs e)
        {
            LorvanorException.ShowMessageBox(Str.Remind, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        #region 交易面板

        /// <summary>
        /// 交易快照
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void JC_Button_Shot_Click(object sender, RoutedEventArgs e)
        {
            if (!SerializationManager.TradeOpen)
            {

            }
            else
            {
                // Typed product text wins; empty text falls back to the combo's selected value,
                // and to an empty string when nothing is selected.
                string StockSymbol = jc_Products.Text == "" ? (jc_Products.SelectedValue == null ? "" : jc_Products.SelectedValue.ToString()) : jc_Products.Text;
                // The shortcut order uses text codes: "1" buy and "2" sell, "1" open and "2"
                // close. An empty repeat count becomes "1" and an empty lot count becomes "0",
                // which the check below rejects.
                string BuyOrSell = jc_BuyRadionBtn.IsChecked == true ? "1" : "2";
                string OpenOrClose = jc_OpenShotBtn.IsChecked == true ? "1" : "2";
                string ReCount = jc_numReBuy.Text == "" ? "1" : jc_numReBuy.Text;
                string sHandNumber = jc_numAdjust.Text == "" ? "0" : jc_numAdjust.Text;
                // Zero or negative lot sizes, and text that is no whole number such as "1.5", are
                // rejected before any thread is started.
                int nHandNumber;
                // Substring(0) is the whole text, so only a text of exactly "." is trimmed,
                // leaving an empty string that fails to parse; "3" passes as 3.
                if (sHandNumber == "" || !int.TryParse(sHandNumber.Substring(0).Equals(".") ? sHandNumber.TrimStart('.') : sHandNumber, out nHandNumber) || nHandNumber <= 0)//判断手数为空的情况
                {
                    PopupUIHelper.Instance().AddMessage(Str.JC_HandNumberIsInvalid);
                    return;
                }
                UInt32 handNumber = (UInt32)nHandNumber;
                // The trace direction sent is the opposite of the one selected: selected "1" sends
                // "2", and anything else sends "1".
                string traceDirection = "1".Equals(pc_traceDirection.SelectedValue) ? "2" : "1";//追价方向显示，如果买入2：卖出；如果卖出1：买入；
                if (StockSymbol.Equals(""))
                {
                    PopupUIHelper.Instance().AddMessage(Str.JC_InstrumentCodeIsInvalid);
                    return;
                }

                // The command runs on a new named thread instead of the UI thread. Settings are
                // saved only when the returned text equals Str.PlaceOrderSucc, any non-null result
                // is shown as a popup, and a null result shows nothing.
                Thread thread = new Thread(new ThreadStart(() =>
                {
                    string result = HomeCommand.Instance().PlaceShortcutOrder(StockSymbol, BuyOrSell, OpenOrClose, handNumber, ReCount, traceDirection);
                    if (result != null)
                    {
                        if (result == Str.PlaceOrderSucc)
                        {
                            OnPlaceOrderSucceeded();
                        }
                        PopupUIHelper.Instance().AddMessage(result);
                    }

                }));
                thread.Name = "StartPlaceOrder";
                thread.Start();

            }

        }
        /// <summary>
        /// 交易面板禁用操作
        /// </summary>
        /// <param name="isOpen"></param>
        public void Disabled(bool isOpen)
        {
            // Enables or disables the stop-loss, stop-profit, closing, re-pick-up and dynamic stop
            // controls together; true enables all seven.
            jc_StopLossRadionBtn.IsEnabled = isOpen;
            jc_StopLossText.IsEnabled = isOpen;
            jc_StopProfitableRadionBtn.IsEnabled = isOpen;
            jc_StopProfitableText.IsEnabled = isOpen;
            jc_ClosingPosition.IsEnabled = isOpen;
            jc_rb_RePickUp.IsEnabled = isOpen;
            jc_DynamicStop.IsEnabled = isOpen;

        }

        /// <summary>
        /// 下单事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void JC_BtnPlaceOrder_Click(object sender, RoutedEventArgs e)
        {

            // The order goes ahead when either SerializationManager.TradeOpen is set or the panel
            // status is Trade; only when both are off does the click do nothing.
            if (!SerializationManager.TradeOpen && _tradeStatus != TradeStatus.Trade)
            {

            }
            else
            {
                // Both checks read jc_Products.SelectedItem, so the click stops here only when
                // nothing is selected in the combo.
                if (this.jc_Products.SelectedItem == null && _product == null)
                {
                    PopupUIHelper.Instance().AddMessage(Str.ProductIsNullTips);
                    return;
                }
                PlaceOrder placeOrder = null;
                // The open radio selects an opening order built from the open area; otherwise a
                // closing order is built from the close area. A null order means validation has
                // already shown its message.
                if (jc_OpenRadionBtn.IsChecked == true)
                {
                    placeOrder = GetPlaceOrder();//获取下单命令
                }
                else
                {
                    placeOrder = GetClosePlaceOrder();//获取平仓命令
                }
                if (placeOrder == null) return;
                // The order is sent on a new named thread; this handler neither waits for nor
                // shows the result.
                Thread thread = new Thread(new ThreadStart(() =>
                {
                    HomeCommand.Instance().PlaceOrder(placeOrder);

                }));
                thread.Name = "StartPlaceOrder";
                thread.Start();
            }
        }
        #endregion
        #region 预警管理

        /// <summary>
        /// 添加预警
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void JC_btn_Add_Click(object sender, RoutedEventArgs e)
        {
            // Adding is blocked only for a null or empty alert type; the field starts non-empty.
            if (_alertTypeCode == null || _alertTypeCode == "")
            {
                PopupUIHelper.Instance().AddMessage(Str.AlertTypeIsNull);
            }
            else
            {
                c_MonitorSet_Click(sender, e);
            }
        }

        /// <summary>
        /// 编辑预警
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void JC_btn_Edit_Click(object sender, RoutedEventArgs e)
        {
            // Both checks cast the selected row to AlertResultObjectVO, and the status is compared
            // as text against "2" and "3".
            if (dg_yjgl.SelectedItem == null || ((AlertResultObjectVO)dg_yjgl.SelectedItem).AlertId == null)
            {
                PopupUIHelper.Instance().AddMessage(Str.AlertIdIsNull);
            }
            else if ((((AlertResultObjectVO)dg_yjgl.SelectedItem).Status == "2" || ((AlertResultObjectVO)dg_yjgl.SelectedItem).Status == "3"))//已触发预警不允许编辑
            {
                PopupUIHelper.Instance().AddMessage(Str.AlertIsNoEdit);
            }
            else
            {
                ChangeWarning_Click(sender, e);
            }
        }

        /// <summary>
        /// 删除预警
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void JC_btn_Delete_Click(object sender, RoutedEventArgs e)
        {
            // Deleting uses the same checks as editing, with a different refusal message for
            // status "2" or "3".
            if (dg_yjgl.SelectedItem == null || ((AlertResultObjectVO)dg_yjgl.SelectedItem).AlertId == null)
            {
                PopupUIHelper.Instance().AddMessage(Str.AlertIdIsNull);
            }
            else if ((((AlertResultObjectVO)dg_yjgl.SelectedItem).Status == "2" || ((AlertResultObjectVO)dg_yjgl.SelectedItem).Status == "3"))//已触发预警不允许编辑
            {
                PopupUIHelper.Instance().AddMessage(Str.AlertIsEditErr);
            }
            else
            {
                DeleteWarning_Click(sender, e);
            }

        }

        #endregion

        #region 委托交易
        /// <summary>
        /// 点击查看委托买卖明细
        /// </summary>
        /// <param name="lsorder"></param>
        public void RegOrderCancel(List<OrderBooksResultObjectVO> lsorder)
        {

            // Builds one confirmation text that lists each order's session, quote time, symbol,
            // direction, quantity and price.
            string sMsg = ""; int i = 0;
            foreach (OrderBooksResultObjectVO order in lsorder)
            {
                sMsg += "\r\n" + Str.SessionId + order.SessionId + ", " + Str.LimitQuoteTime + order.LimitQuoteTime + ", ";
                sMsg += Str.StockSymbol + order.StockSymbol + ", " + Str.Direction + order.Direction + ", ";
                sMsg += Str.Quantity + order.Quantity + ", " + Str.Price + order.Price;
                // The separator goes between orders only, so three orders get two separator lines.
                if (i < lsorder.Count - 1)
                    sMsg += "\r\n" + orderSeparator;
                i++;
            }

            // Cancellation starts on a new named thread only after the user presses OK; Cancel
            // sends nothing.
            if (MessageBoxResult.OK == LorvanorException.ShowMessageBox(Str.Remind, MessageBoxButton.OKCancel, MessageBoxImage.Information, Str.OrderCancelConfirm + sMsg))
            {
                Thread thread = new Thread(new ThreadStart(() =>
                {
                    HomeCommand.Instance().RegOrderCancel(lsorder);
                }));
                thread.Name = "StartOrderCancel";
                thread.Start();
            }
        }
        /// <summary>
        /// 根据条件筛选，显示委托历史订单
        /// </summary>
        public void SearchFilterDoubleCondition()
        {
            try
            {
                // Joins the selected value of each CCComboBox in the panel with commas; children
                // of any other type are skipped.
                string orderStatuscombox = "";

                foreach (var cnbx in cclbtnEntrust.Children)
                {
                    CCComboBox ccbx = cnbx as CCComboBox;
                    if (ccbx != null)
                    {
                        orderStatuscombox = orderStatuscombox + ccbx.SelValue + ",";
                    }
                    else
                    {
                        continue;
                    }
                }
                orderStatuscombox = orderStatuscombox.TrimEnd(',');
                // After the trailing comma is trimmed, an empty middle value leaves ",,", which
                // turns the status filter off. For example values "1", "" and "3" give "1,,3" and
                // no status filtering, while "1" and "3" give "1,3".
                orderStatuscombox = orderStatuscombox.Contains(",,") ? "" : orderStatuscombox;
                var statusMatches = EntrustTradingHistory.Where((c) =>
                {
                    // An order passes when the joined text is empty or the template's status text
                    // is an empty string; otherwise its MessageKind must appear as a substring of
                    // the joined text.
                    if (string.IsNullOrEmpty(orderStatuscombox))
                        return true;
                    else if ("" != orderStatusFilterText)
                    {
                        return orderStatuscombox.Contains(c.MessageKind);
                    }
                    else
                    {
                        return true;
                    }
                }).ToList();

                var dateMatches = statusMatches.Where((c) =>
                {
                    // Date filtering applies once at least one picker has a date; an unset picker
                    // reads through StartDate or EndDate as CurrentDate.
                    if (start_date.SelectedDate == null && end_date.SelectedDate == null)
                        return true;
                    else
                    {
                        // The end date is extended by one day so orders on the chosen end day are
                        // included. For example, an end date of the 10th keeps QuoteTime values up
                        // to midnight starting the 11th. A date not set reads as CurrentDate.
                        return (DateTime.Compare(this.StartDate, Convert.ToDateTime(c.QuoteTime)) <= 0 && DateTime.Compare(Convert.ToDateTime(c.QuoteTime), this.EndDate.AddDays(1)) <= 0);
                    }
                }).ToList();

                this.dg_EntrustTrading.ItemsSource = dateMatches;
                dg_EntrustTrading.Items.Refresh();

            }
            catch
            {
                // Any exception leaves the grid showing its previous rows.
                ;
            }
        }
        /// <summary>
        /// 根据委托的订单状态进行筛选
        /// </summary>
        public void SearchFilterOrderStatus()
        {
        }
        /// <summary>
        /// 根据委托的日期进行筛选
        /// </summary>
        public void SearchFilterDateTime()
        {
            try
            {
                // Same date window as SearchFilterDoubleCondition, applied to the whole history
                // without the status filter.
                var dateMatches = EntrustTradingHistory.Where((c) =>
                {
                    if (start_date.SelectedDate == null && end_date.SelectedDate == null)
                        return true;
                    else
                    {
                        return (DateTime.Compare(this.StartDate, Convert.ToDateTime(c.QuoteTime)) <= 0 && DateTime.Compare(Convert.ToDateTime(c.QuoteTime), this.EndDate.AddDays(1)) <= 0);
                    }
                }).ToList();
                dg_EntrustTrading.ItemsSource = dateMatches;
                dg_EntrustTrading.Items.Refresh();

            }
            catch
            {
                ;
            }
        }
        #endregion



        #region 追单

        /// <summary>
        /// 追单查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void JC_BtnOrderCatchUp_Click(object sender, RoutedEventArgs e)
        {
            // Starts a catch-up query with a null argument on a new named thread; the click
            // handler returns at once.
            Thread thread = new Thread(new ThreadStart(() =>
            {
                HomeCommand.Instance().OrderCatchUpQuery(null);

            }));
            thread.Name = "StartOrderCatchUp";
            thread.Start();
        }
        #endregion

        private void DG_EntrustTrading_ContextMenuOpening(object sender, System.Windows.Controls.ContextMenuEventArgs e)
        {
            // The menu is built only when the "wtzd_order" entry in the app config's ContextMenu
            // list is visible; Single needs exactly one entry with that name and throws otherwise.
            // Each opening replaces the old menu with a fresh one holding a single catch-up item.
            var wtZdByOrder = SerializationManager.LoadAppConfig().ContextMenu.Single(item => item.Name == "wtzd_order");
            if (wtZdByOrder.Visible)
            {
                try
                {
                    this.dg_EntrustTrading.SelectionChanged -= dg_EntrustTrading_SelectionChanged;
                    dg_EntrustTrading.ContextMenu = new ContextMenu();
                    var catchUpItem = new MenuItem() { Header = Str.ReCall };
                    this.dg_EntrustTrading.ContextMenu.Items.Add(catchUpItem);
                    catchUpItem.Click += CatchUpMenuItem_Click;
                    this.dg_EntrustTrading.SelectionChanged += dg_EntrustTrading_SelectionChanged;
                }
                catch (Exception ep)
                {
                    // The catch path also reattaches the selection handler, then shows the error
                    // text with the exception details.
                    this.dg_EntrustTrading.SelectionChanged += dg_EntrustTrading_SelectionChanged;
                    PopupUIHelper.Instance().AddMessage(Str.CandidateByErr + ep.ToString());
                }
            }
        }

        /// <summary>
        /// 点击查看委托买卖明细
        /// </summary>
        /// <param name="lstOrd"></param>
        public void RegOrderCatchUp(List<OrderBooksResultObjectVO> lstOrd)
        {
            // A null list shows the ChoiceMaxNumber message; an empty list asks for at least one
            // order.
            if (lstOrd == null)
            {
                PopupUIHelper.Instance().AddMessage(Str.ChoiceMaxNumber);
                return;
            }

            if (lstOrd.Count() == 0)
            {
                PopupUIHelper.Instance().AddMessage("请至少选择一笔委托单");
                return;
            }

            foreach (var ord in lstOrd)
            {
                // EntrustTradingHistory builds a new list on each read, and each Single call
                // re-runs the Where; exactly one history entry must share the OrderId, or Single
                // throws.
                var items = EntrustTradingHistory.Where(item => ord.OrderId == item.OrderId);
                if (items.Count() != 0)
                {
                    // Fields from the history entry are written onto the selected order objects
                    // before the catch-up order is built from them; orders with no history match
                    // are passed on as selected.
                    ord.Status = items.Single().Status;
                    ord.ValidTime = items.Single().ValidTime;
                    ord.InstCode = items.Single().InstCode;
                    ord.AuditorCode = items.Single().AuditorCode;
                    ord.CommodityCode = items.Single().CommodityCode;
                    ord.CommodityName = items.Single().CommodityName;
                    ord.RiskOp = items.Single().RiskOp;
                    ord.ForzenMargin = items.Single().ForzenMargin;
                    ord.StopSurplus = items.Single().StopSurplus;
                    ord.StopLoss = items.Single().StopLoss;
                    ord.IsAppend = items.Single().IsAppend;
                    ord.GlobalId = items.Single().GlobalId;
                    ord.OriginalGlobalId = items.Single().OriginalGlobalId;
                    ord.IsSuccessTrace = items.Single().IsSuccessTrace;
                    ord.Remark = items.Single().Remark;
                }
            }
            Thread thread = new Thread(new ThreadStart(() =>
            {
                // Building and sending run off the UI thread; a null catch-up order reports the
                // error through LorvanorException.Assert and sends nothing, otherwise the reply
                // goes through OrderCatchUpQueryDisplay.
                var catchUpOrder = TradeInfoBuildAdjunct.Instance().InitOrderCatchUp(lstOrd);
                // 处理追单没有返回的情况
                if (catchUpOrder == null)
                {
                    LorvanorException.Assert(Str.CandidateTraceErr);
                    return;
                }
                var sResult = HomeCommand.Instance().PlaceOrderForCUR(catchUpOrder);
                OrderCatchUpQueryDisplay(sResult);
            }));
            thread.Name = "StartOrderCatchUp";
            thread.Start();
        }
        #region 现货买卖
        /// <summary>
        /// 交易提醒
        /// </summary>
        /// <param name="stockSymbol">fl_ContentStockName.Content.ToString().Substring(5)</param>
        public void ShowRemind(string stockSymbol)
        {
            // The symbol text is the confirmation body; only OK starts BeforeInitSpotTraderDialog
            // on a new named thread.
            if (MessageBoxResult.OK == LorvanorException.ShowMessageBox(Str.Remind, MessageBoxButton.OKCancel, MessageBoxImage.Information, stockSymbol))
            {
                Thread thread = new Thread(new ThreadStart(() =>
                {
                    HomeCommand.Instance().BeforeInitSpotTraderDialog();
                }));
                thread.Name = "InitSpotTraderDialog";
                thread.Start();
            }

        }
        #endregion
        #endregion
        #region 委托交易之中持仓界面筛选
        private void start_date_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // A date change reruns the combined status and date filter.
            SearchFilterDoubleCondition();
        }

        private void end_date_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            SearchFilterDoubleCondition();
        }

        private void entrust_status_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The status value is stored in the current filter template before filtering, so a
            // template saved later keeps this status.
            EntrustFilterName.CheckBoxItem = entrust_status.SelValue;
            SearchFilterDoubleCondition();
        }
        /// <summary>
        /// 日期筛选 begin
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void start_date_DisplayDateChanged(object sender, CalendarDateChangedEventArgs e)
        {
            try
            {
                // When an end date is set and the start display date is later, the user is warned
                // and the start picker is clamped to the end date.
                if (end_date != null && end_date.SelectedDate != null && DateTime.Compare((DateTime)end_date.SelectedDate, (DateTime)start_date.DisplayDate) < 0)
                {
                    MessageBox.Show(Str.StartDateWrongWords);
                    start_date.DisplayDateEnd = (DateTime)end_date.SelectedDate;
                    start_date.SelectedDate = end_date.SelectedDate;
                }
                // CurrentDate is shared with the end picker handler and is the fallback for an
                // unset picker in StartDate and EndDate; exceptions from these casts are ignored.
                CurrentDate = (DateTime)start_date.DisplayDate;
                this.StartDate = CurrentDate;
            }
            catch
            {
            }
        }

        /// <summary>
        /// 日期筛选 日历
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void end_date_DisplayDateChanged(object sender, CalendarDateChangedEventArgs e)
        {
            try
            {
                // Mirror of the start check: an end display date before the selected start date is
                // warned about and the end picker is clamped to the start date.
                if (start_date != null && start_date.SelectedDate != null && DateTime.Compare((DateTime)end_date.DisplayDate, (DateTime)start_date.SelectedDate) < 0)
                {
                    MessageBox.Show(Str.EndDateWrongWords);
                    end_date.DisplayDateStart = (DateTime)start_date.SelectedDate;
                    end_date.SelectedDate = start_date.SelectedDate;
                }
                CurrentDate = (DateTime)end_date.DisplayDate;
                this.EndDate = CurrentDate;
            }
            catch
            {
            }
        }

        /// <summary>
        /// 筛选头
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void JC_FilterTemplete_Click(object sender, RoutedEventArgs e)
        {

            // PlacementTarget doubles as an open marker: a second click closes the menu, otherwise
            // the templates are reloaded from storage and the menu opens under the button.
            // filterTempleteMenu_Closed clears the marker so the next click opens it again.
            if (this.filterTempleteMenu.PlacementTarget != null)
            {
                this.filterTempleteMenu.PlacementTarget = null;
                this.filterTempleteMenu.IsOpen = false;
                return;
            }
            this.filterTempleteItems.Clear();
            var list = SerializationManager.LoadFilterTemplete();
            foreach (var item in list)
            {
                filterTempleteItems.Add(item);
            }
            this.filterTempleteMenu.PlacementTarget = this.JC_FilterTemplete;
            this.filterTempleteMenu.IsOpen = true;
        }

        private void filterTempleteMenu_Closed(object sender, RoutedEventArgs e)
        {
            this.filterTempleteMenu.PlacementTarget = null;
        }
        #region 委托交易界面
        private void SaveTradeConfigFilterClick(object sender, RoutedEventArgs e)
        {

            // The clicked button's DataContext is the template row; it gets the current status and
            // both picker dates and is saved, and the menu list is then reloaded from storage so
            // it shows the stored values.
            var btn = sender as Button;
            var model = btn.DataContext as FilterTempleteObject;
            if (model != null)
            {
                model.CheckBoxItem = EntrustFilterName.CheckBoxItem;
            }
            model.EndEntrustStart_Date = end_date.SelectedDate;

            model.StartTime = start_date.SelectedDate;
            model.EndTime = end_date.SelectedDate;

            SerializationManager.SetFilterTemplete(model);
            var list = SerializationManager.LoadFilterTemplete();
            this.filterTempleteItems.Clear();
            foreach (var item in list)
            {
                this.filterTempleteItems.Add(item);
            }
        }

        /// <summary>
        /// 清空选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClearSelectionFilterClick(object sender, RoutedEventArgs e)
        {
            // Resets the date filter to the seven days ending now, for example the 3rd to the 10th
            // when run on the 10th. The previous CurrentDate goes into EndEntrustStart_Date before
            // CurrentDate moves to now.
            this.EndEntrustStart_Date = CurrentDate;
            CurrentDate = DateTime.Now;

            StartDate = DateTime.Now.AddDays(-7);
            EndDate = DateTime.Now;
        }
        #endregion
       
        #region 交易筛选模板菜单
        private void filterTempleteMenu_UsedItem(object sender, TradeConfigMenuItemArgs args)
        {
            // The chosen template becomes the current filter object itself rather than a copy, so
            // later status changes in entrust_status_SelectionChanged write into it.
            this.wtZdModel = args.Model;
            this.EntrustFilterName = wtZdModel;
            // Applying a template restores its saved status and date range.
            entrust_status.SelectedValue = wtZdModel.CheckBoxItem;
            start_date.SelectedDate = wtZdModel.StartTime;
            end_date.SelectedDate = wtZdModel.EndTime;
        }

        private void filterTempleteMenu_RemoveItem(object sender, TradeConfigMenuItemArgs args)
        {
            // Removes the template by name from storage and by reference from the menu, then
            // raises QueryFilterTempleteEvent with a null sender.
            var model = args.Model as FilterTempleteObject;
            if (model != null)
            {
                SerializationManager.RemoveFilterTemplete(model.Name);
                this.filterTempleteItems.Remove(model);
                SharedData.Instance().QueryFilterTempleteEvent(null, args);
            }
        }
        #endregion

        #endregion

        #region 交易面板状态

        /// <summary>
        /// 服务站列表
        /// </summary>
        private List<NetworkConfig> configList = new List<NetworkConfig>();

        /// <summary>
        /// 可用额度
        /// </summary>
        private float TradeLimit;

        /// <summary>
        /// 交易状态，由交易服务器的汇总信息设置
        /// </summary>
        private TradeStatus _tradeStatus;
        /// <summary>
        /// Plain wrapper over _tradeStatus; PlaceOrderDisplay, UpdateUIByProductList,
        /// UpdateUIByPrice and UpdateStockSelctionChanged all read it as their gate.
        /// </summary>
        private TradeStatus TradeStatus
        {
            get { return _tradeStatus; }
            set { _tradeStatus = value; }
        }

        /// <summary>
        /// 建仓区选中的产品
        /// </summary>
        private ProductObjectVO _product
        {
            // Read live from the combo on each use; null when nothing is selected or the item is
            // not a ProductObjectVO.
            get { return jc_Products.SelectedItem as ProductObjectVO; }
        }

        /// <summary>
        /// 预警列表
        /// </summary>
        private List<AlertResultObjectVO> lstAlert;

        /// <summary>
        /// 新增预警的种类
        /// </summary>
        private string _alertTypeCode = "行情预警";

        /// <summary>
        /// 撤单确认中委托单之间的分隔线
        /// </summary>
        private string orderSeparator = "--------------------------------";

        /// <summary>
        /// 全部委托单
        /// </summary>
        private List<OrderBooksResultObjectVO> EntrustTradingHistory
        {
            // Each read fetches all order books and runs DataProcess again, so every caller gets a
            // new list and repeated reads repeat the full rebuild.
            get { return new OrderBooksResultObjectVO().DataProcess(OrderBooks.Instance().GetList(OrderBooks.SearchType.All)); }
        }

        /// <summary>
        /// 当前筛选模板；模板的状态项为空时不按状态筛选
        /// </summary>
        private FilterTempleteObject EntrustFilterName = new FilterTempleteObject();
        /// <summary>
        /// Last template chosen from the menu; after filterTempleteMenu_UsedItem it is the same
        /// object as EntrustFilterName.
        /// </summary>
        private FilterTempleteObject wtZdModel;
        private string orderStatusFilterText
        {
            get { return EntrustFilterName.CheckBoxItem; }
        }

        /// <summary>
        /// Fallback date for an unset picker; it starts at construction time and is moved by the
        /// date handlers and ClearSelectionFilterClick.
        /// </summary>
        private DateTime CurrentDate = DateTime.Now;
        private DateTime? EndEntrustStart_Date;
        private DateTime StartDate
        {
            // Setting StartDate or EndDate writes the picker's SelectedDate, so reading it back
            // gives the same date; with no picker date the getter returns CurrentDate.
            get { return start_date.SelectedDate ?? CurrentDate; }
            set { start_date.SelectedDate = value; }
        }
        private DateTime EndDate
        {
            get { return end_date.SelectedDate ?? CurrentDate; }
            set { end_date.SelectedDate = value; }
        }

        /// <summary>
        /// 筛选模板菜单的模板
        /// </summary>
        private ObservableCollection<FilterTempleteObject> filterTempleteItems
        {
            get
            {
                // The menu's collection is created on first use and reused afterwards, so Clear
                // and Add change exactly what the menu shows.
                if (filterTempleteMenu.ItemsSource == null)
                {
                    filterTempleteMenu.ItemsSource = new ObservableCollection<FilterTempleteObject>();
                }
                return (ObservableCollection<FilterTempleteObject>)filterTempleteMenu.ItemsSource;
            }
        }

        /// <summary>
        /// 委托追单：追选中的委托单
        /// </summary>
        private void CatchUpMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Only selected rows of type OrderBooksResultObjectVO are passed on; an empty
            // selection reaches RegOrderCatchUp's "at least one" message.
            RegOrderCatchUp(dg_EntrustTrading.SelectedItems.OfType<OrderBooksResultObjectVO>().ToList());
        }

        /// <summary>
        /// 追单菜单只在选中委托单时可用
        /// </summary>
        private void dg_EntrustTrading_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            foreach (MenuItem item in dg_EntrustTrading.ContextMenu.Items.OfType<MenuItem>())
            {
                // Each menu item is enabled exactly when at least one row is selected.
                item.IsEnabled = dg_EntrustTrading.SelectedItems.Count > 0;
            }
        }

        /// <summary>
        /// 服务站显示为选中的那一个
        /// </summary>
        private void BindConfigList()
        {
            // Exactly one server entry must be checked; Single throws when none or several are.
            labServices.Content = "服务站：" + configList.Single(o => o.IsCheck).DisplayName;
        }

        /// <summary>
        /// 交易中的行情才刷新下单区
        /// </summary>
        private bool CheckPriceAccess(SubPriceResultObject oPrice)
        {
            // A null quote counts as not trading.
            return oPrice != null && oPrice.TradeStatus == TradeStatus.Trade;
        }

        /// <summary>
        /// 曲线换成该产品
        /// </summary>
        private void ChartData(TradeUIHis his)
        {
            // baseProduct is set before ClearCurve and Params_Init run.
            baseProduct = his.StockSymbol;
            ClearCurve();
            Params_Init();
        }

        /// <summary>
        /// 曲线换成选中行情的产品
        /// </summary>
        private void RefreshSearchObject()
        {
            // Nothing changes when no quotation row is selected.
            SubPriceResultObjectVO selection = QuotationList.SelectedItem as SubPriceResultObjectVO;
            if (selection != null)
            {
                ChartData(new TradeUIHis { StockSymbol = selection.StockSymbol });
            }
        }

        /// <summary>
        /// 下单成功后缓存交易设置
        /// </summary>
        private void OnPlaceOrderSucceeded()
        {
            // Invoke makes the background order thread wait while SavePlaceOrderSet reads the
            // panel controls on the UI thread that owns them.
            Dispatcher.Invoke((Action)SavePlaceOrderSet);
        }

        private bool isFullyClosed(HoldDetailGroupObjectVO detail)
        {
            // HoldQty of 0 and of -1 both count as fully closed.
            return detail.HoldQty <= 0;
        }

        /// <summary>
        /// 建仓命令：建仓区的产品、类型（市价单、限价单、破位单）、方向和数量；输入有误时提示并返回 null
        /// </summary>
        private PlaceOrder GetPlaceOrder()
        {
            // Starts as a market order at the current price, and the category text then changes
            // it: "限价单" takes the limit, stop-gain and stop-loss inputs, "破位单" takes the trace
            // price, and any other category leaves the market order as built.
            PlaceOrder order = NewPlaceOrder(code, jc_BuyRadionBtn.IsChecked == true, EOpenClose.Open, jc_Count.Number);
            if (order == null)
            {
                return null;
            }
            switch (jc_Categories.SelectedItem as string)
            {
                case "限价单":
                    order.DealType = EDealType.LimitOrder;
                    order.Price = pc_openLimitPrice.Number;
                    order.StopGainPrice = pc_openStopGainPrice.Number;
                    order.StopLossPrice = pc_openStopLossPrice.Number;
                    break;
                case "破位单":
                    order.DealType = EDealType.TraceOrder;
                    order.Price = jc_tracePrice.Number;
                    break;
            }
            return order;
        }

        /// <summary>
        /// 平仓命令：平仓区的产品、类型（市价单、止盈/止损单）、方向和数量，持仓明细中选中的持仓
        /// </summary>
        private PlaceOrder GetClosePlaceOrder()
        {
            PlaceOrder order = NewPlaceOrder(poductCode, pc_BuyRadionBtn.IsChecked == true, EOpenClose.Close, pc_Count.Number);
            if (order == null)
            {
                return null;
            }
            HoldDetailGroupObjectVO detail = dg_Holding.SelectedItem as HoldDetailGroupObjectVO;
            // A close targets one holding only in hold-detail mode with a row selected; otherwise
            // CloseTradeId is empty.
            order.CloseTradeId = _isHoldDetailMode && detail != null ? detail.InternalId : string.Empty;
            // A maximum price deviation is sent only when its box is checked and its text is
            // non-empty.
            if (pc_CheckRange.IsChecked == true && !string.IsNullOrEmpty(pc_CheckRangeNum.Number))
            {
                order.MaxDeltaPrice = float.Parse(pc_CheckRangeNum.Number);
            }
            // For stop orders each unchecked side is sent as 0.
            if (pc_Categories.SelectedItem as string == "止盈/止损单")
            {
                order.DealType = EDealType.StopGainLossOrder;
                order.StopGainPrice = pc_stopGain.IsChecked == true ? pc_stopGainPrice.Number : 0;
                order.StopLossPrice = pc_stopLoss.IsChecked == true ? pc_stopLossPrice.Number : 0;
            }
            return order;
        }

        /// <summary>
        /// 市价单，价格为当前行情（买入取买价，卖出取卖价）
        /// </summary>
        private PlaceOrder NewPlaceOrder(string symbol, bool buy, EOpenClose openClose, string count)
        {
            // An empty symbol, or one with no price in PriceList, shows the invalid-instrument
            // message and returns null.
            SubPriceResultObject price = string.IsNullOrEmpty(symbol) ? null : PriceList.Instance().GetPrice(symbol);
            int qty;
            if (price == null)
            {
                PopupUIHelper.Instance().AddMessage(Str.JC_InstrumentCodeIsInvalid);
                return null;
            }
            // The quantity must parse as a positive int; "0", "-1" and "2.5" are rejected.
            if (!int.TryParse(count, out qty) || qty <= 0)
            {
                PopupUIHelper.Instance().AddMessage(Str.JC_HandNumberIsInvalid);
                return null;
            }
            // A true buy flag maps to EBuySell.Buy and false maps to Sell.
            return PlaceOrder.AtMarket(price, buy ? EBuySell.Buy : EBuySell.Sell, openClose, qty);
        }

        #endregion
    }
}
