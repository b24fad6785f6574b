/*
 * Drives a WPF report window that queries up to five account reports for a date range, shows each
 * in its own grid with a total row, and exports the loaded rows to one xlsx sheet through EPPlus.
 * btnSearch_Click counts the checked reports, shows a progress window and starts one background
 * thread per report. Each thread clears its grid, calls ReportService, turns the results into
 * display rows sorted newest first, appends a 合计 row and binds the list on the UI thread. Every
 * thread calls closeThread once its query returns or fails, and the last one to finish closes the
 * progress window and enables the search button again. The five list fields are the state that
 * search, checkbox toggling, ReSet and export share: btnSave_Click exports the lists that are
 * non-null and non-empty through getListNamesAndData and saveExcel, and saveExcel advances the cnt
 * row counter as it writes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Service;
using Torravo.Client.Trader.Model;
using Torravo.Client.Trader.Util;
using log4net;
using Microsoft.Win32;
using OfficeOpenXml;
using System.IO;
using System.Drawing;
namespace Torravo.Client.Trader.Views.Home {
    using Common = Torravo.Client.Trader.Util.Common;

    /// <summary>
    /// ReportUI.xaml 的交互逻辑
    /// </summary>
    public partial class ReportUI : Window {
        /// <summary>
        /// One logger for the class, named after the declaring type found by reflection. Each query
        /// thread writes its failure to it.
        /// </summary>
        private static ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Each of these five lists holds the display rows of one report, total row included, from
        /// that report's last successful query, and the export reads them. A null list is skipped
        /// by the export. A list is set to null when a query for it starts, when its checkbox is
        /// cleared and by ReSet, and it stays null after a failed or empty query.
        /// </summary>
        private List<ReportBalanceVO> balanceLists = null;
        private List<ReportCashFlowVO> cashFlowLists = null;
        private List<ReportOpenPositionVO> openPositionLists = null;
        private List<ReportClosePositionVO> closePositionLists = null;
        private List<ReportLimitOrderVO> limitOrderLists = null;

        /// <summary>
        /// The sheet row saveExcel writes next. It starts at 4, so the first section title lands
        /// below the two header rows and one blank row. saveExcel only ever increases it, so
        /// btnSave_Click sets it back to 4 before each export.
        /// </summary>
        private int cnt = 4;
        /// <summary>
        /// This is how many query threads the current search starts, counted before any of them
        /// runs. closeThread compares it with resetCounter to decide when to close the progress
        /// window.
        /// </summary>
        private int startedThreads = 0;
        /// <summary>
        /// Keeps checkTime from validating until ReSet has run once and filled both date boxes.
        /// ReSet clears it as its last step.
        /// </summary>
        private bool isFirst = true;
        /// <summary>
        /// The progress window of the latest search. closeThread closes it when the last query
        /// thread finishes, and closing the report window closes it too. Each search makes a new
        /// one.
        /// </summary>
        private ProgressBarUI proUI = null;
        /// <summary>
        /// This counts the query threads of the current search that have reached their finally
        /// block. btnSearch_Click sets it back to zero. See closeThread.
        /// </summary>
        private int resetCounter = 0;

        /// <summary>
        /// These five texts have two jobs. cb_Checked and cb_Unchecked compare them with the
        /// checkbox Content to pick a panel, and getListNamesAndData uses them as section titles in
        /// the exported sheet. Changing one means the matching checkbox content must change with
        /// it.
        /// </summary>
        private string balanceName = "资金状况";
        private string cashFlowName = "资金流水";
        private string holdOrderName = "持仓单";
        private string closeOrderName = "平仓单";
        private string limitOrderName = "交易单";

        /// <summary>
        /// Column headers for each exported section. Each array is paired by position with the
        /// string array that getListNamesAndData builds for a row, so count and order must match.
        /// This one has 11 entries for the 11 balance values.
        /// </summary>
        private string[] balanceNames = new[] { "序号", "结算日期", "期初权益", "入金", "出金",
                                          "平仓盈亏", "持仓盈亏", "手续费", "延期费",
                                          "期末权益",  "占用保证金" };
        private string[] cashFlowNames = new[] { "序号", "结算日期", "类型", "起始资金", "变动资金", "变后资金", "变动日期" };
        /// <summary>
        /// 14 headers. The column under 日期 is filled from the row's Date, which the hold-order
        /// thread sets from TradeDate and not from CreateDate.
        /// </summary>
        private string[] holdOrderNames = new[] { "序号", "日期", "委托单号", "商品", "商品名称", "买/卖",
                        "数量", "建仓价", "持仓价", "结算价", "持仓盈亏", "延期费", "保证金比例", "占用保证金" };
        /// <summary>
        /// 15 headers, matching the 15 values of each closed-position row. The last column is the
        /// open date, taken from OpenTime.
        /// </summary>
        private string[] closeOrderNames = new[] { "序号", "平仓日期", "平仓单号", "商品", "商品名称", "平仓数量",
                                         "平仓买卖", "平仓价", "平仓盈亏", "手续费", "建仓单号", "建仓买卖", "建仓价",
                                         "持仓价", "建仓日期" };
        /// <summary>
        /// 15 headers, in the same order as the values getListNamesAndData writes for a limit-order
        /// row.
        /// </summary>
        private string[] limitOrderNames = new[] { "序号", "委托单号", "商品", "商品名称", "建仓/平仓", "单类型",
                                         "买/卖", "数量", "委托价", "止损价", "止盈价", "下单时间", "平仓日期", "状态", "成交价" };

        /// <summary>
        /// Connects the shared ReportService to the report URL of the current network when the
        /// window is created. Every query thread later calls ReportService.Instance() and relies on
        /// this connection.
        /// </summary>
        public ReportUI() {
            InitializeComponent();
            ReportService.Instance().Connect(AppInfo.Instance().CurNetwork.ReportURL);
        }

        /// <summary>
        /// Closes the report window and also the progress window if a search has shown one. Query
        /// threads that are still running are background threads, so they do not keep the process
        /// alive.
        /// </summary>
        private void CloseButton_MouseLeftButtonDown(object sender , MouseButtonEventArgs e) {
            this.Close();
            if (proUI != null) proUI.Close();
        }

        /// <summary>
        /// Moves the window with the mouse. DragMove needs the left button to be down, so it is
        /// called only while the button is pressed.
        /// </summary>
        private void LogView_MouseDown(object sender , MouseButtonEventArgs e) {
            if (e.LeftButton == MouseButtonState.Pressed) {
                this.DragMove();
            }
        }

        /// <summary>
        /// On first load, fills the default dates and checks all five reports through the same
        /// ReSet that the reset button uses.
        /// </summary>
        private void Window_Loaded(object sender , RoutedEventArgs e) {
            ReSet();
        }

        /// <summary>
        /// Starts one query per checked report. No thread waits for another, so the grids fill in
        /// whatever order the server answers. The account comes from the login, and the dates are
        /// the raw text of the two date boxes.
        /// </summary>
        private void btnSearch_Click(object sender , RoutedEventArgs e) {
            // The threads are counted before any starts, so closeThread never compares against a
            // count that is still rising. With no report checked no thread would close the
            // progress window, so none is shown.
            startedThreads = 0;
            resetCounter = 0;
            foreach (CheckBox cb in new[] { cbBalance , cbCashFlow , cbHoldOrder , cbCloseOrder , cbLimitOrder }) {
                // IsChecked is a nullable bool, so only true counts. An indeterminate box starts
                // no thread.
                if (cb.IsChecked == true) startedThreads++;
            }
            if (startedThreads == 0) return;
            // A new progress window is made for each search and kept in proUI so that closeThread
            // can close it.
            proUI = new ProgressBarUI();
            proUI.Show();

            //交易账户
            string tradeAccount = AppInfo.Instance().Login.Username;
            //开始日期
            string startDate = StartTime.Text;
            //结束日期
            string endDate = EndTime.Text;
            // Blocks a second search while this one runs. A second click would reset resetCounter
            // and startedThreads under threads that are still counting.
            btnSearch.IsEnabled = false;

            // One query object goes to every thread through Thread.Start, and the threads only
            // read it.
            ReportQuery query = new ReportQuery();
            query.TradeAccount = tradeAccount;
            query.StartDate = startDate;
            query.EndDate = endDate;

            // Each checked report runs on its own background thread, so the five queries run at
            // the same time.
            if (cbBalance.IsChecked == true) {
                //资金状况
                Thread backgroundThread = new Thread(delegate(object state) {
                    // The earlier rows are dropped, the grid is made visible and the failure label
                    // hidden before the query, so nothing from an earlier search is left behind.
                    Dispatcher.Invoke(new Action(delegate() {
                        balanceLists = null;
                        gridBalance.ItemsSource = null;
                        gridBalance.Visibility = System.Windows.Visibility.Visible;
                        labGridBalance.Visibility = System.Windows.Visibility.Hidden;
                    }), new object[] { });

                    // The query arrives as the thread's start parameter and is cast back here.
                    ReportQuery param = (ReportQuery)state;
                    // Running totals as raw doubles: PL, FloatPL, Commission plus ExchangeFee, and
                    // Interest. Summing before formatting keeps rounding out of the total row.
                    double[] sums = new double[4];
                    BalanceListReportObject balanceReports = null;
                    try {
                        // The service call blocks this worker thread, not the UI thread, so the
                        // window stays responsive while it waits.
                        balanceReports = ReportService.Instance().GetBalanceList(param.TradeAccount, param.StartDate, param.EndDate);
                    }
                    catch (Exception ex) {
                        // A failure is logged, the grid is hidden and its failure label shown.
                        // balanceReports stays null, so the thread returns below without building
                        // rows.
                        log.Error("SearchBalance: " + ex);
                        this.Dispatcher.Invoke(new Action(delegate() {
                            gridBalance.Visibility = System.Windows.Visibility.Hidden;
                            labGridBalance.Visibility = System.Windows.Visibility.Visible;
                        }), new object[] { });
                    }
                    finally {
                        // closeThread runs whether the call succeeded or threw, and before the
                        // rows are built. The progress count therefore tracks finished queries,
                        // not filled grids.
                        closeThread();
                    }

                    // On failure or an empty result the method returns before it assigns
                    // balanceLists or ItemsSource, so the grid stays empty and nothing is exported.
                    if (balanceReports == null || balanceReports.ClientBalance.Count == 0) return;
                    // Seq numbers the rows from 1 in display order.
                    int i = 1;
                    balanceLists = new List<ReportBalanceVO>();
                    // Newest settlement date first, so Seq 1 is the latest day.
                    foreach (BalanceReportObject report in balanceReports.ClientBalance.OrderByDescending(a => a.Date)) {
                        ReportBalanceVO balanceVO = new ReportBalanceVO();
                        balanceVO.Seq = i++;
                        balanceVO.Date = report.Date.ToShortDateString();
                        balanceVO.LastBalance = Common.FormatToData(report.LastBalance);
                        balanceVO.Deposit = Common.FormatToData(report.Deposit, 0);
                        balanceVO.Withdraw = Common.FormatToData(report.Withdraw, 0);
                        balanceVO.PL = Common.FormatToData(report.PL);
                        balanceVO.FloatPL = Common.FormatToData(report.FloatPL);
                        // ChargeSum keeps the commission alone, ExchangeFee is kept apart, and
                        // Charge gets their sum. Only Charge is exported and totaled. For example,
                        // a commission of 3.2 and an exchange fee of 0.8 give a Charge of 4 and
                        // add 4 to sums[2].
                        balanceVO.ChargeSum = Common.FormatToData(report.Commission);
                        balanceVO.ExchangeFee = Common.FormatToData(report.ExchangeFee);
                        balanceVO.Charge = Common.FormatToData(report.Commission + report.ExchangeFee);
                        balanceVO.Interest = Common.FormatToData(report.Interest);
                        balanceVO.CurrentBalance = Common.FormatToData(report.CurrentBalance);
                        balanceVO.MarginUsed = Common.FormatToData(report.MarginUsed);
                        balanceLists.Add(balanceVO);
                        // The sums use the unformatted report values, not the strings just built.
                        sums[0] += report.PL;
                        sums[1] += report.FloatPL;
                        sums[2] += report.Commission + report.ExchangeFee;
                        sums[3] += report.Interest;
                    }
                    //合计行
                    ReportBalanceVO totalVO = new ReportBalanceVO();
                    // In the total row, Seq holds the 合计 label instead of a number, and only PL,
                    // FloatPL, Charge and Interest carry sums. The balance, deposit, withdraw and
                    // margin columns are blank, and Date is null, which the export writes as an
                    // empty cell.
                    totalVO.Seq = "合计";
                    totalVO.Date = null;
                    totalVO.LastBalance = string.Empty;
                    totalVO.Deposit = string.Empty;
                    totalVO.Withdraw = string.Empty;
                    totalVO.PL = Common.FormatToData(sums[0]);
                    totalVO.FloatPL = Common.FormatToData(sums[1]);
                    totalVO.Charge = Common.FormatToData(sums[2]);
                    totalVO.ExchangeFee = string.Empty;
                    totalVO.Interest = Common.FormatToData(sums[3]);
                    totalVO.CurrentBalance = string.Empty;
                    totalVO.MarginUsed = string.Empty;
                    balanceLists.Add(totalVO);
                    // ItemsSource is set on the UI thread because WPF controls belong to the
                    // dispatcher thread. Dispatcher.Invoke blocks this worker until the binding is
                    // done.
                    Dispatcher.Invoke(new Action(delegate() {
                        gridBalance.ItemsSource = balanceLists;
                    }), new object[] { });
                });
                // SetApartmentState only takes effect before Start, so it comes first.
                backgroundThread.SetApartmentState(ApartmentState.STA);
                // A background thread does not keep the process running after the windows close.
                backgroundThread.IsBackground = true;
                // Start hands the shared query to the delegate as its state object.
                backgroundThread.Start(query);
            }

            if (cbCashFlow.IsChecked == true) {
                //资金流水
                Thread backgroundThread = new Thread(delegate(object state) {
                    Dispatcher.Invoke(new Action(delegate() {
                        cashFlowLists = null;
                        gridCashFlow.ItemsSource = null;
                        gridCashFlow.Visibility = System.Windows.Visibility.Visible;
                        labCashFlow.Visibility = System.Windows.Visibility.Hidden;
                    }), new object[] { });

                    ReportQuery param = (ReportQuery)state;
                    // There is only one sum here: the total of VoucherAmount over all entries.
                    double[] sums = new double[1];
                    CashFlowListReportObject cashFlowReports = null;
                    try {
                        cashFlowReports = ReportService.Instance().GetCashFlowList(param.TradeAccount, param.StartDate, param.EndDate);
                    }
                    catch (Exception ex) {
                        // On failure cashFlowReports stays null, and after closeThread the thread
                        // returns. The grid stays hidden behind its failure label.
                        log.Error("SearchCashFlow: " + ex);
                        this.Dispatcher.Invoke(new Action(delegate() {
                            gridCashFlow.Visibility = System.Windows.Visibility.Hidden;
                            labCashFlow.Visibility = System.Windows.Visibility.Visible;
                        }), new object[] { });
                    }
                    finally {
                        closeThread();
                    }

                    // A failure and an empty CashFlowQuery both end here. cashFlowLists stays
                    // null, so the export skips this section.
                    if (cashFlowReports == null || cashFlowReports.CashFlowQuery.Count == 0) return;
                    int i = 1;
                    cashFlowLists = new List<ReportCashFlowVO>();
                    // Date is nullable here. In a descending LINQ sort nulls compare lowest, so
                    // entries without a Date come last.
                    foreach (CashFlowReportObject report in cashFlowReports.CashFlowQuery.OrderByDescending(a => a.Date)) {
                        ReportCashFlowVO cflowVO = new ReportCashFlowVO();
                        cflowVO.Seq = i++;
                        cflowVO.TradeDate = report.TradeDate.ToShortDateString();
                        // Trim lets padded codes match. COLLECTION and PAYMENT share one label,
                        // and any code not listed falls through to 其它; for example, a code "X"
                        // shows as 其它.
                        if (report.VoucherType.Trim() == "PL") {
                            cflowVO.VoucherType = "盈亏总计";
                        } else if (report.VoucherType.Trim() == "OPEN_POSITION_FEE") {
                            cflowVO.VoucherType = "延期费";
                        } else if (report.VoucherType.Trim() == "COLLECTION") {
                            cflowVO.VoucherType = "出入金";
                        } else if (report.VoucherType.Trim() == "PAYMENT") {
                            cflowVO.VoucherType = "出入金";
                        } else if (report.VoucherType.Trim() == "ORDER_SETTLEMENT") {
                            cflowVO.VoucherType = "手续费";
                        } else {
                            cflowVO.VoucherType = "其它";
                        }
                        cflowVO.BeforeBalance = Common.FormatToData(report.BeforeBalance);
                        cflowVO.VoucherAmount = Common.FormatToData(report.VoucherAmount);
                        cflowVO.AmountAfter = Common.FormatToData(report.AmountAfter);
                        // Without a Date the column is left null and exports as an empty cell.
                        if (report.Date != null) cflowVO.Date = report.Date.Value.ToString();
                        cflowVO.Reference = report.Reference;
                        cashFlowLists.Add(cflowVO);
                        // Only VoucherAmount is totaled. The before and after balances are blank
                        // in the total row.
                        sums[0] += report.VoucherAmount;
                    }
                    //合计行
                    ReportCashFlowVO totalVO = new ReportCashFlowVO();
                    // Date is never assigned on the total row, so its last column stays empty in
                    // the grid and the sheet.
                    totalVO.Seq = "合计";
                    totalVO.TradeDate = string.Empty;
                    totalVO.VoucherType = string.Empty;
                    totalVO.BeforeBalance = string.Empty;
                    totalVO.VoucherAmount = Common.FormatToData(sums[0]);
                    totalVO.AmountAfter = string.Empty;
                    totalVO.Reference = string.Empty;
                    cashFlowLists.Add(totalVO);
                    // The finished list is bound on the UI thread, in the same way as the balance
                    // grid.
                    Dispatcher.Invoke(new Action(delegate() {
                        gridCashFlow.ItemsSource = cashFlowLists;
                    }), new object[] { });
                });
                backgroundThread.SetApartmentState(ApartmentState.STA);
                backgroundThread.IsBackground = true;
                backgroundThread.Start(query);
            }

            if (cbHoldOrder.IsChecked == true) {
                //持仓单
                Thread backgroundThread = new Thread(delegate(object state) {
                    Dispatcher.Invoke(new Action(delegate() {
                        openPositionLists = null;
                        gridHoldOrder.ItemsSource = null;
                        gridHoldOrder.Visibility = System.Windows.Visibility.Visible;
                        labHoldOrder.Visibility = System.Windows.Visibility.Hidden;
                    }), new object[] { });

                    ReportQuery param = (ReportQuery)state;
                    // Float sums: total quantity, FloatPL, and Interest after its sign is flipped.
                    float[] sums = new float[3];
                    OpenPositionListReportObject positonReports = null;
                    try {
                        positonReports = ReportService.Instance().GetOpenPositionList(param.TradeAccount, param.StartDate, param.EndDate);
                    }
                    catch (Exception ex) {
                        log.Error("SearchOpenPosition: " + ex);
                        this.Dispatcher.Invoke(new Action(delegate() {
                            gridHoldOrder.Visibility = System.Windows.Visibility.Hidden;
                            labHoldOrder.Visibility = System.Windows.Visibility.Visible;
                        }), new object[] { });
                    }
                    finally {
                        closeThread();
                    }

                    if (positonReports == null || positonReports.OpenPositionQuery.Count == 0) return;
                    int i = 1;
                    openPositionLists = new List<ReportOpenPositionVO>();
                    // Sorted by TradeDate, newest first.
                    foreach (OpenPositionReportObject report in positonReports.OpenPositionQuery.OrderByDescending(a => a.TradeDate)) {
                        ReportOpenPositionVO posOrderVO = new ReportOpenPositionVO();
                        posOrderVO.Seq = i++;
                        // CreateDate comes from report.Date and Date from TradeDate. Only Date
                        // reaches the export.
                        posOrderVO.CreateDate = report.Date.ToShortDateString();
                        posOrderVO.Date = report.TradeDate.ToShortDateString();
                        posOrderVO.OrderNo = report.OrderNo;
                        posOrderVO.ProductCode = report.ProductCode;
                        posOrderVO.ProductName = report.ProductName;
                        // A BS of 0 selects 买入 and BQty. Any other value selects 卖出 and SQty; for
                        // example, BS 1 with SQty 5 shows 卖出 and 5.
                        if(report.BS == 0)
                        {
                            posOrderVO.BS = "买入";
                            posOrderVO.Qty = report.BQty;
                        }
                        else
                        {
                            posOrderVO.BS = "卖出";
                            posOrderVO.Qty = report.SQty;
                        }
                        // The sign of Interest is flipped on the service object itself, so both
                        // the shown value and the sum use the negated figure. For example, 12.5
                        // from the server shows as -12.5 and adds -12.5.
                        report.Interest = 0 - report.Interest;
                        posOrderVO.OpenPositionPrice = Common.FormatToData(report.OpenPositionPrice);
                        posOrderVO.HoldPositionPrice = Common.FormatToData(report.HoldPositionPrice);
                        posOrderVO.CurrentPrice = Common.FormatToData(report.CurrentPrice);
                        posOrderVO.FloatPL = Common.FormatToData(report.FloatPL);
                        posOrderVO.Interest = Common.FormatToData(report.Interest);
                        // MarginRatio goes through Common.TrimTrailingZeros instead of
                        // FormatToData, and the export passes it through that method again.
                        posOrderVO.MarginRatio = Common.TrimTrailingZeros(report.MarginRatio);
                        posOrderVO.MarginUsed = Common.FormatToData(report.MarginUsed);

                        openPositionLists.Add(posOrderVO);
                        // The quantity is taken from the row just built, so it follows the BS
                        // choice above.
                        sums[0] += posOrderVO.Qty;
                        sums[1] += report.FloatPL;
                        sums[2] += report.Interest;
                    }
                    //合计行
                    ReportOpenPositionVO totalVO = new ReportOpenPositionVO();
                    totalVO.Seq = "合计";
                    totalVO.Date = string.Empty;
                    totalVO.OrderNo = string.Empty;
                    totalVO.ProductCode = string.Empty;
                    totalVO.ProductName = string.Empty;
                    totalVO.BS = string.Empty;
                    // The float quantity total is turned back into an int with Convert.ToInt32,
                    // which rounds to the nearest whole number.
                    totalVO.Qty = Convert.ToInt32(sums[0]);
                    totalVO.OpenPositionPrice = string.Empty;
                    totalVO.HoldPositionPrice = string.Empty;
                    totalVO.CurrentPrice = string.Empty;
                    totalVO.FloatPL = Common.FormatToData(sums[1]);
                    totalVO.Interest = Common.FormatToData(sums[2]);
                    totalVO.MarginRatio = string.Empty;
                    totalVO.MarginUsed = string.Empty;
                    openPositionLists.Add(totalVO);

                    Dispatcher.Invoke(new Action(delegate() {
                        gridHoldOrder.ItemsSource = openPositionLists;
                    }), new object[] { });
                });
                backgroundThread.SetApartmentState(ApartmentState.STA);
                backgroundThread.IsBackground = true;
                backgroundThread.Start(query);
            }

            if (cbCloseOrder.IsChecked == true) {
                //平仓单
                Thread backgroundThread = new Thread(delegate(object state) {
                    Dispatcher.Invoke(new Action(delegate() {
                        closePositionLists = null;
                        gridCloseOrder.ItemsSource = null;
                        gridCloseOrder.Visibility = System.Windows.Visibility.Visible;
                        labCloseOrder.Visibility = System.Windows.Visibility.Hidden;
                    }), new object[] { });

                    ReportQuery param = (ReportQuery)state;
                    // Float sums: quantity, PL, and Charge after its sign is flipped.
                    float[] sums = new float[3];
                    ClosePositionListReportObject closePositionReports = null;
                    try {
                        closePositionReports = ReportService.Instance().GetClosePositionList(param.TradeAccount, param.StartDate, param.EndDate);
                    }
                    catch (Exception ex) {
                        log.Error("SearchClosePosition: " + ex);
                        this.Dispatcher.Invoke(new Action(delegate() {
                            gridCloseOrder.Visibility = System.Windows.Visibility.Hidden;
                            labCloseOrder.Visibility = System.Windows.Visibility.Visible;
                        }), new object[] { });
                    }
                    finally {
                        closeThread();
                    }

                    if (closePositionReports == null || closePositionReports.ClosePositionQuery.Count == 0) return;
                    int i = 1;
                    closePositionLists = new List<ReportClosePositionVO>();
                    // Sorted by close date, newest first.
                    foreach (ClosePositionReportObject report in closePositionReports.ClosePositionQuery.OrderByDescending(a => a.Date)) {
                        ReportClosePositionVO positionVO = new ReportClosePositionVO();
                        positionVO.Seq = i++;
                        positionVO.Date = report.Date.ToShortDateString();
                        positionVO.OffsetOrderNo = report.OffsetOrderNo;
                        positionVO.ProductCode = report.ProductCode;
                        positionVO.ProductName = report.ProductName;
                        // OffsetBS is compared as a number. 0 gives 买入 with BQty, and anything
                        // else gives 卖出 with SQty.
                        if(report.OffsetBS == 0)
                        {
                            positionVO.OffsetBS = "买入";
                            positionVO.Qty = report.BQty;
                        }
                        else
                        {
                            positionVO.OffsetBS = "卖出";
                            positionVO.Qty = report.SQty;
                        }
                        // Charge is negated in place, like Interest in the hold-order thread, so a
                        // charge of 2 shows and sums as -2.
                        report.Charge = 0 - report.Charge;
                        positionVO.OffsetPrice = Common.FormatToData(report.OffsetPrice);
                        positionVO.PL = Common.FormatToData(report.PL);
                        positionVO.Charge = Common.FormatToData(report.Charge);
                        positionVO.OpenOrderNo = report.OpenOrderNo;
                        // Unlike OffsetBS, OpenBS is compared as text. Only "0" gives 买入, and any
                        // other string, null included, gives 卖出.
                        if(report.OpenBS == "0")
                        {
                          positionVO.OpenBS = "买入";
                        }
                        else
                        {
                           positionVO.OpenBS = "卖出"; 
                        }
                        positionVO.OpenPrice = Common.FormatToData(report.OpenPrice);
                        positionVO.HoldPrice = Common.FormatToData(report.HoldPrice);
                        // OpenTime keeps only the date part, like the other dates of this row.
                        positionVO.OpenTime = report.OpenTime.ToShortDateString();

                        closePositionLists.Add(positionVO);
                        sums[0] += positionVO.Qty;
                        sums[1] += report.PL;
                        sums[2] += report.Charge;
                    }
                    //合计行
                    ReportClosePositionVO totalVO = new ReportClosePositionVO();
                    totalVO.Seq = "合计";
                    totalVO.Date = string.Empty;
                    totalVO.OffsetOrderNo = string.Empty;
                    totalVO.ProductCode = string.Empty;
                    totalVO.ProductName = string.Empty;
                    // The quantity total is rounded back to an int in the same way as the
                    // hold-order total.
                    totalVO.Qty = Convert.ToInt32(sums[0]);
                    totalVO.OffsetBS = string.Empty;
                    totalVO.OffsetPrice = string.Empty;
                    totalVO.PL = Common.FormatToData(sums[1]);
                    totalVO.Charge = Common.FormatToData(sums[2]);
                    totalVO.OpenOrderNo = string.Empty;
                    totalVO.OpenBS = string.Empty;
                    totalVO.OpenPrice = string.Empty;
                    totalVO.HoldPrice = string.Empty;
                    totalVO.OpenTime = string.Empty;
                    closePositionLists.Add(totalVO);

                    Dispatcher.Invoke(new Action(delegate() {
                        gridCloseOrder.ItemsSource = closePositionLists;
                    }), new object[] { });
                });
                backgroundThread.SetApartmentState(ApartmentState.STA);
                backgroundThread.IsBackground = true;
                backgroundThread.Start(query);
            }

            if (cbLimitOrder.IsChecked == true) {
                //交易单
                Thread backgroundThread = new Thread(delegate(object state) {
                    Dispatcher.Invoke(new Action(delegate() {
                        limitOrderLists = null;
                        gridLimitOrder.ItemsSource = null;
                        gridLimitOrder.Visibility = System.Windows.Visibility.Visible;
                        labLimitOrder.Visibility = System.Windows.Visibility.Hidden;
                    }), new object[] { });

                    ReportQuery param = (ReportQuery)state;
                    // One sum: the total quantity. The total row keeps it as a float without
                    // conversion.
                    float[] sums = new float[1];
                    LimitOrderListReportObject limitOrderReports = null;
                    try {
                        limitOrderReports = ReportService.Instance().GetLimitOrderList(param.TradeAccount, param.StartDate, param.EndDate);
                    }
                    catch (Exception ex) {
                        log.Error("SearchLimitOrder: " + ex);
                        this.Dispatcher.Invoke(new Action(delegate() {
                            gridLimitOrder.Visibility = System.Windows.Visibility.Hidden;
                            labLimitOrder.Visibility = System.Windows.Visibility.Visible;
                        }), new object[] { });
                    }
                    finally {
                        closeThread();
                    }

                    if (limitOrderReports == null || limitOrderReports.LimitOrderQuery.Count == 0) return;
                    int i = 1;
                    limitOrderLists = new List<ReportLimitOrderVO>();
                    // Sorted by OpenDate, newest first. OpenDate itself is neither shown nor
                    // exported.
                    foreach (LimitOrderReportObject report in limitOrderReports.LimitOrderQuery.OrderByDescending(a => a.OpenDate)) {
                        ReportLimitOrderVO limitOrderVO = new ReportLimitOrderVO();
                        limitOrderVO.Seq = i++;
                        limitOrderVO.OrderNo = report.OrderNo;
                        limitOrderVO.ProductCode = report.ProductCode;
                        limitOrderVO.ProductName = report.ProductName;
                        // A PositionType of "1" gives 建仓, and every other value, null included,
                        // gives 平仓.
                        if (report.PositionType == "1") {
                            limitOrderVO.PositionType = "建仓";
                        }
                        else {
                            limitOrderVO.PositionType = "平仓";
                        }
                        // Order types 1 to 4 get their labels. Any other number is shown as
                        // itself, so 7 appears as "7".
                        if (report.FOOrderType == 1) {
                            limitOrderVO.FOOrderType = "市价单";
                        }
                        else if (report.FOOrderType == 2) {
                            limitOrderVO.FOOrderType = "指价单";
                        }
                        else if (report.FOOrderType == 3) {
                            limitOrderVO.FOOrderType = "止损单";
                        }
                        else if (report.FOOrderType == 4) {
                            limitOrderVO.FOOrderType = "止盈单";
                        }
                        else {
                            limitOrderVO.FOOrderType = report.FOOrderType.ToString();
                        }
                        // BS here is a string compared with "0", unlike the numeric BS of the
                        // hold-order rows.
                        if (report.BS == "0")
                        {
                            limitOrderVO.BS = "买入";
                            limitOrderVO.Qty = report.BQty;
                        }
                        else
                        {
                            limitOrderVO.BS = "卖出";
                            limitOrderVO.Qty = report.SQty;
                        }
                        // LimitPrice is cast to float before formatting. TranPrice is cast the
                        // same way below, and only when it is present.
                        limitOrderVO.LimitPrice = Common.FormatToData((float)report.LimitPrice);
                        limitOrderVO.StopLossPrice = Common.FormatToData(report.StopLossPrice);
                        limitOrderVO.StopProfitPrice = Common.FormatToData(report.StopProfitPrice);
                        limitOrderVO.OrderTime = report.OrderTime.ToString();
                        // OffsetTime and TranPrice are set only when the server sends them, so
                        // orders without them export empty cells.
                        if (report.OffsetTime != null) limitOrderVO.OffsetTime = report.OffsetTime.ToString();
                        // Status 1, -1 and 9 get labels. Any other status leaves DealStatus
                        // unassigned, so its cell stays empty.
                        if (report.DealStatus == 1) {
                            limitOrderVO.DealStatus = "成交";
                        }
                        else if (report.DealStatus == -1) {
                            limitOrderVO.DealStatus = "撤单";
                        }
                        else if (report.DealStatus == 9) {
                            limitOrderVO.DealStatus = "取消";
                        }
                        if (report.TranPrice != null) limitOrderVO.TranPrice = Common.FormatToData((float)report.TranPrice);

                        limitOrderLists.Add(limitOrderVO);
                        sums[0] += limitOrderVO.Qty;
                    }
                    //合计行
                    ReportLimitOrderVO totalVO = new ReportLimitOrderVO();
                    totalVO.Seq = "合计";
                    totalVO.OrderNo = string.Empty;
                    totalVO.ProductCode = string.Empty;
                    totalVO.ProductName = string.Empty;
                    totalVO.PositionType = string.Empty;
                    totalVO.FOOrderType = string.Empty;
                    totalVO.BS = string.Empty;
                    // sums[0] is a float and is assigned to Qty as it is.
                    totalVO.Qty = sums[0];
                    totalVO.LimitPrice = string.Empty;
                    totalVO.StopLossPrice = string.Empty;
                    totalVO.StopProfitPrice = string.Empty;
                    totalVO.OrderTime = string.Empty;
                    totalVO.OffsetTime = string.Empty;
                    totalVO.DealStatus = string.Empty;
                    totalVO.TranPrice = string.Empty;
                    limitOrderLists.Add(totalVO);
                    Dispatcher.Invoke(new Action(delegate() {
                        gridLimitOrder.ItemsSource = limitOrderLists;
                    }), new object[] { });
                });
                backgroundThread.SetApartmentState(ApartmentState.STA);
                backgroundThread.IsBackground = true;
                backgroundThread.Start(query);
            }
            // btnSearch stays disabled until closeThread counts the last thread of this search.
        }

        /// <summary>
        /// 关闭进度条
        /// </summary>
        private void closeThread() {
            // Called once per finished query thread, from that thread. The progress window closes
            // and search is enabled again when this count reaches startedThreads, the number of threads
            // started by the search.
            if (Interlocked.Increment(ref resetCounter) == startedThreads) {
                // Only the thread whose increment equals startedThreads reaches this line. For
                // example, with three reports checked the increments return 1, 2 and 3, and only
                // the third thread closes the window.
                if (proUI == null) return;
                // The worker hands the close and the re-enable to the UI thread, since both touch
                // WPF objects.
                this.Dispatcher.Invoke(new Action(delegate() {
                    proUI.Close();
                    // Enabling the button here, not in btnSearch_Click, keeps searches from
                    // overlapping.
                    btnSearch.IsEnabled = true;
                }), new object[] { });
            }
        }

        /// <summary>
        /// 是否显示列表
        /// </summary>
        private void cb_Checked(object sender , RoutedEventArgs e) {
            // Handles the checked event of all five checkboxes. The sender's Content text, not its
            // Name, picks the panel to show.
            CheckBox checkBox = sender as CheckBox;
            if (checkBox == null) return;
            if (checkBox.Content.ToString() == balanceName) {
                wrpBalance.Visibility = System.Windows.Visibility.Visible;
            }
            else if (checkBox.Content.ToString() == cashFlowName) {
                wrpCashFlow.Visibility = System.Windows.Visibility.Visible;
            }
            else if (checkBox.Content.ToString() == holdOrderName) {
                wrpHoldOrder.Visibility = System.Windows.Visibility.Visible;
            }
            else if (checkBox.Content.ToString() == closeOrderName) {
                wrpCloseOrder.Visibility = System.Windows.Visibility.Visible;
            }
            else if (checkBox.Content.ToString() == limitOrderName) {
                wrpLimitOrder.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// 是否隐藏列表
        /// </summary>
        private void cb_Unchecked(object sender , RoutedEventArgs e) {
            // Hiding a panel also drops its list, so the export leaves out a report whose checkbox
            // is cleared, even if its grid was filled.
            CheckBox checkBox = sender as CheckBox;
            if (checkBox == null) return;
            if (checkBox.Content.ToString() == balanceName) {
                wrpBalance.Visibility = System.Windows.Visibility.Collapsed;
                balanceLists = null;
            }
            else if (checkBox.Content.ToString() == cashFlowName) {
                wrpCashFlow.Visibility = System.Windows.Visibility.Collapsed;
                cashFlowLists = null;
            }
            else if (checkBox.Content.ToString() == holdOrderName) {
                wrpHoldOrder.Visibility = System.Windows.Visibility.Collapsed;
                openPositionLists = null;
            }
            else if (checkBox.Content.ToString() == closeOrderName) {
                wrpCloseOrder.Visibility = System.Windows.Visibility.Collapsed;
                closePositionLists = null;
            }
            else if (checkBox.Content.ToString() == limitOrderName) {
                wrpLimitOrder.Visibility = System.Windows.Visibility.Collapsed;
                limitOrderLists = null;
            }
        }

        /// <summary>
        /// 打开日历资讯控件
        /// </summary>
        private void tb_GotFocus(object sender , RoutedEventArgs e) {
            // Shows the calendar of whichever date box got focus and hides the other one, so at
            // most one calendar is open. The box is identified by its Name.
            if (sender is TextBox) {
                TextBox tb = sender as TextBox;
                if (tb == null) return;
                if (tb.Name == "StartTime") {
                    calendar_End.Visibility = System.Windows.Visibility.Collapsed;
                    calendar_Start.Visibility = System.Windows.Visibility.Visible;
                }
                else if (tb.Name == "EndTime") {
                    calendar_Start.Visibility = System.Windows.Visibility.Collapsed;
                    calendar_End.Visibility = System.Windows.Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 文本框内容为指定日期格式
        /// </summary>
        private void DatePicker_SelectedDateChanged(object sender , SelectionChangedEventArgs e) {
            // Copies the picked start date into its box as a short date string, hides the calendar
            // and then validates the pair of dates.
            StartTime.Text = calendar_Start.SelectedDate.Value.ToShortDateString();
            calendar_Start.Visibility = System.Windows.Visibility.Collapsed;
            // checkTime gets the box name so it knows which date to correct.
            checkTime("StartTime");
        }
        private void DatePicker_SelectedDateChanged1(object sender , SelectionChangedEventArgs e) {
            // The end-date counterpart of the handler above.
            EndTime.Text = calendar_End.SelectedDate.Value.ToShortDateString();
            calendar_End.Visibility = System.Windows.Visibility.Collapsed;
            checkTime("EndTime");
        }

        /// <summary>
        /// 开始日期与结束日期验证
        /// </summary>
        private void checkTime(string name) {
            // Validation is skipped until ReSet has set both boxes once.
            if (isFirst) return;
            // The text is read under the current culture; text typed by hand that does not parse
            // is reported and left for the user to correct.
            DateTime start, end;
            if (!DateTime.TryParse(this.StartTime.Text, out start) || !DateTime.TryParse(this.EndTime.Text, out end)) {
                MessageBox.Show("日期格式不正确");
                return;
            }
            if (name == "StartTime") {
                // The latest allowed start is yesterday, because today's date plus one day is at
                // or after now. For example, at 10:00 on the 5th, a start of the 4th gives the 5th
                // at 00:00, which is before now, so it passes; a start of the 5th gives the 6th
                // and is rejected.
                if (start.AddDays(1) >= DateTime.Now) {
                    MessageBox.Show("开始日期不能大于当前日期");
                    // A rejected date is replaced with yesterday's date. Its order against the end
                    // date is not checked again in this call.
                    StartTime.Text = DateTime.Now.AddDays(-1).ToShortDateString();
                }
                else if (start > end) {
                    MessageBox.Show("开始日期不能大于结束日期");
                    StartTime.Text = EndTime.Text;
                }
            }

            else if (name == "EndTime") {
                // The end date follows the same rule: it must be earlier than today, otherwise it
                // becomes yesterday.
                if (end.AddDays(1) >= DateTime.Now) {
                    MessageBox.Show("结束日期不能大于当前日期");
                    EndTime.Text = DateTime.Now.AddDays(-1).ToShortDateString();
                }
                else if (start > end) {
                    // An end date before the start date is raised to the start date's text.
                    MessageBox.Show("结束日期不能小于开始日期");
                    EndTime.Text = StartTime.Text;
                }
            }
        }

        /// <summary>
        /// 重置查询条件
        /// </summary>
        private void btnReset_Click(object sender , RoutedEventArgs e) {
            // Restores the default dates, checks all reports, and clears every grid and list.
            ReSet();
        }

        /// <summary>
        /// 导出excel
        /// </summary>
        private void btnSave_Click(object sender , RoutedEventArgs e) {
            // When all five lists are null there is nothing to write, so no dialog opens.
            if (balanceLists == null && cashFlowLists == null && closePositionLists == null && limitOrderLists == null && openPositionLists == null) return;

            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "导出文件(*.xlsx)|*.xlsx";
            dialog.FilterIndex = 0;
            // Only .xlsx is offered, with a fixed default file name.
            dialog.FileName = "客户报表.xlsx";
            dialog.RestoreDirectory = true;
            dialog.Title = "导出文件保存路径";
            if (dialog.ShowDialog() == true) {
                // saveExcel advances cnt as it writes, so each export starts again at row 4.
                cnt = 4;
                try {
                    // saveExcel shows its own success message. Any exception it throws, such as a
                    // failed save, ends up in the catch below.
                    saveExcel(dialog.FileName);
                }
                catch (Exception ex) {
                    MessageBox.Show("保存Excel数据失败！" + ex.Message , "提示");
                }
            }
        }

        /// <summary>
        /// 查询条件还原默认值
        /// </summary>
        private void ReSet() {
            // Both boxes get the same date, from Common.GetLastWorkday for now, so the default
            // range is a single day.
            StartTime.Text = Common.GetLastWorkday(DateTime.Now).ToShortDateString();
            EndTime.Text = Common.GetLastWorkday(DateTime.Now).ToShortDateString();
            // All five reports are checked by default.
            cbBalance.IsChecked = true;
            cbCashFlow.IsChecked = true;
            cbHoldOrder.IsChecked = true;
            cbCloseOrder.IsChecked = true;
            cbLimitOrder.IsChecked = true;

            // ReSet is called from Window_Loaded and from the reset button, both on the UI thread,
            // so this call runs synchronously. The lists are dropped with the grids, so the export
            // cannot write rows that are no longer shown.
            Dispatcher.Invoke(new Action(delegate() {
                balanceLists = null;
                cashFlowLists = null;
                openPositionLists = null;
                closePositionLists = null;
                limitOrderLists = null;
                gridBalance.ItemsSource = null;
                gridCashFlow.ItemsSource = null;
                gridCloseOrder.ItemsSource = null;
                gridHoldOrder.ItemsSource = null;
                gridLimitOrder.ItemsSource = null;
            }), new object[] { });
            // From this point on, checkTime validates date picks.
            isFirst = false;
        }

        /// <summary>
        /// 获取表列信息
        /// </summary>
        /// <returns></returns>
        private List<Tuple<string , string[] , List<string[]>>> getListNamesAndData() {
            // Builds one entry per list that has rows, in the fixed order balance, cash flow, hold
            // orders, closed orders, limit orders; the sections appear in the sheet in this order.
            // Each entry is a title, the header array, and one string array per row, total row
            // included.
            List<Tuple<string , string[] , List<string[]>>> data = new List<Tuple<string , string[] , List<string[]>>>();
            string name = string.Empty;
            string[] names = null;
            List<string[]> details = null;
            string[] detail = null;

            // A null or empty list adds no section.
            if (balanceLists != null && balanceLists.Count > 0) {
                name = balanceName;
                names = balanceNames;
                details = new List<string[]>();
                for (int i = 0 ; i < balanceLists.Count ; i++) {
                    // The values follow balanceNames by position. Null fields stay null, so their
                    // cells are left empty. ChargeSum and ExchangeFee are not written, only their
                    // sum in Charge.
                    detail = new string[]{   balanceLists[i].Seq.ToString(),
                                      balanceLists[i].Date,
                                      balanceLists[i].LastBalance == null ? null:balanceLists[i].LastBalance.ToString(),
                                      balanceLists[i].Deposit == null ? null:balanceLists[i].Deposit.ToString(),
                                      balanceLists[i].Withdraw == null ? null:balanceLists[i].Withdraw.ToString(),
                                      balanceLists[i].PL == null ? null:balanceLists[i].PL.ToString(),
                                      balanceLists[i].FloatPL == null ? null:balanceLists[i].FloatPL.ToString(),
                                      balanceLists[i].Charge == null ? null:balanceLists[i].Charge.ToString(),
                                      balanceLists[i].Interest == null ? null:balanceLists[i].Interest.ToString(),
                                      balanceLists[i].CurrentBalance == null ? null:balanceLists[i].CurrentBalance.ToString(),
                                      balanceLists[i].MarginUsed == null ? null:balanceLists[i].MarginUsed.ToString()};
                    details.Add(detail);
                }
                data.Add(Tuple.Create(name , names , details));
            }

            if (cashFlowLists != null && cashFlowLists.Count > 0) {
                name = cashFlowName;
                names = cashFlowNames;
                details = new List<string[]>();
                for (int i = 0 ; i < cashFlowLists.Count ; i++) {
                    // Seven values in cashFlowNames order. The last column comes from the entry's
                    // full Date text, not from TradeDate.
                    detail = new string[]{   cashFlowLists[i].Seq.ToString(),
                                      cashFlowLists[i].TradeDate,
                                      cashFlowLists[i].VoucherType,
                                      cashFlowLists[i].BeforeBalance == null ? null:cashFlowLists[i].BeforeBalance.ToString(),
                                      cashFlowLists[i].VoucherAmount == null ? null:cashFlowLists[i].VoucherAmount.ToString(),
                                      cashFlowLists[i].AmountAfter == null ? null:cashFlowLists[i].AmountAfter.ToString(),
                                      cashFlowLists[i].Date};
                    details.Add(detail);
                }
                data.Add(Tuple.Create(name , names , details));
            }

            if (openPositionLists != null && openPositionLists.Count > 0) {
                name = holdOrderName;
                names = holdOrderNames;
                details = new List<string[]>();
                for (int i = 0 ; i < openPositionLists.Count ; i++) {
                    // Product code and name are trimmed here, and MarginRatio passes through
                    // TrimTrailingZeros a second time.
                    detail = new string[]{   openPositionLists[i].Seq.ToString(),
                                      openPositionLists[i].Date,
                                      openPositionLists[i].OrderNo,
                                      openPositionLists[i].ProductCode==null? null:openPositionLists[i].ProductCode.Trim(),
                                      openPositionLists[i].ProductName==null? null:openPositionLists[i].ProductName.Trim(),
                                      openPositionLists[i].BS,
                                      openPositionLists[i].Qty.ToString(),
                                      openPositionLists[i].OpenPositionPrice == null ? null:openPositionLists[i].OpenPositionPrice.ToString(),
                                      openPositionLists[i].HoldPositionPrice == null ? null:openPositionLists[i].HoldPositionPrice.ToString(),
                                      openPositionLists[i].CurrentPrice == null ? null:openPositionLists[i].CurrentPrice.ToString(),
                                      openPositionLists[i].FloatPL == null ? null:openPositionLists[i].FloatPL.ToString(),
                                      openPositionLists[i].Interest == null ? null:openPositionLists[i].Interest.ToString(),
                                      Common.TrimTrailingZeros(openPositionLists[i].MarginRatio),
                                      openPositionLists[i].MarginUsed == null ? null:openPositionLists[i].MarginUsed.ToString()};
                    details.Add(detail);
                }
                data.Add(Tuple.Create(name , names , details));
            }

            if (closePositionLists != null && closePositionLists.Count > 0) {
                name = closeOrderName;
                names = closeOrderNames;
                details = new List<string[]>();
                for (int i = 0 ; i < closePositionLists.Count ; i++) {
                    // Values are in closeOrderNames order. Quantity sits before the 平仓买卖 label
                    // here, matching the header.
                    detail = new string[]{   closePositionLists[i].Seq.ToString(),
                                      closePositionLists[i].Date,
                                      closePositionLists[i].OffsetOrderNo,
                                      closePositionLists[i].ProductCode==null? null:closePositionLists[i].ProductCode.Trim(),
                                      closePositionLists[i].ProductName==null? null:closePositionLists[i].ProductName.Trim(),
                                      closePositionLists[i].Qty.ToString(),
                                      closePositionLists[i].OffsetBS,
                                      closePositionLists[i].OffsetPrice == null ? null:closePositionLists[i].OffsetPrice.ToString(),
                                      closePositionLists[i].PL == null ? null:closePositionLists[i].PL.ToString(),
                                      closePositionLists[i].Charge == null ? null:closePositionLists[i].Charge.ToString(),
                                      closePositionLists[i].OpenOrderNo,
                                      closePositionLists[i].OpenBS,
                                      closePositionLists[i].OpenPrice == null ? null:closePositionLists[i].OpenPrice.ToString(),
                                      closePositionLists[i].HoldPrice == null ? null:closePositionLists[i].HoldPrice.ToString(),
                                      closePositionLists[i].OpenTime};
                    details.Add(detail);
                }
                data.Add(Tuple.Create(name , names , details));
            }

            if (limitOrderLists != null && limitOrderLists.Count > 0) {
                name = limitOrderName;
                names = limitOrderNames;
                details = new List<string[]>();
                for (int i = 0 ; i < limitOrderLists.Count ; i++) {
                    // Values are in limitOrderNames order. OffsetTime and DealStatus are written
                    // as they are, and null gives an empty cell.
                    detail = new string[]{   limitOrderLists[i].Seq.ToString(),
                                      limitOrderLists[i].OrderNo,
                                      limitOrderLists[i].ProductCode==null? null:limitOrderLists[i].ProductCode.Trim(),
                                      limitOrderLists[i].ProductName==null? null:limitOrderLists[i].ProductName.Trim(),
                                      limitOrderLists[i].PositionType,
                                      limitOrderLists[i].FOOrderType,
                                      limitOrderLists[i].BS,
                                      limitOrderLists[i].Qty.ToString(),
                                      limitOrderLists[i].LimitPrice == null ? null:limitOrderLists[i].LimitPrice.ToString(),
                                      limitOrderLists[i].StopLossPrice==null? null:limitOrderLists[i].StopLossPrice.ToString(),
                                      limitOrderLists[i].StopProfitPrice==null? null:limitOrderLists[i].StopProfitPrice.ToString(),
                                      limitOrderLists[i].OrderTime,
                                      limitOrderLists[i].OffsetTime,
                                      limitOrderLists[i].DealStatus,
                                      limitOrderLists[i].TranPrice == null ? null:limitOrderLists[i].TranPrice.ToString()};
                    details.Add(detail);
                }
                data.Add(Tuple.Create(name , names , details));
            }
            // An empty result means no sections, and saveExcel then writes only the header rows.
            return data;
        }

        /// <summary>
        /// 导出excel文档
        /// </summary>
        /// <param name="xlsxPath"></param>
        private void saveExcel(string xlsxPath) {
            FileInfo newFile = new FileInfo(xlsxPath);
            // If the delete fails, the message is shown and the export goes on. SaveAs below will
            // then most likely fail too, and btnSave_Click shows that error.
            if (newFile.Exists) {
                try {
                    newFile.Delete();
                }
                catch (Exception ex) {
                    MessageBox.Show(ex.Message);

                }
                // A new FileInfo reads the file state again after the delete.
                newFile = new FileInfo(xlsxPath);
            }
            // The package is disposed when the export ends, also when it throws.
            using (ExcelPackage package = new ExcelPackage()) {

            // One worksheet holds all the sections, one below the other.
            ExcelWorksheet worksheet = package.Workbook.Worksheets.Add("客户报表");
            // A solid white fill is set across every column of the sheet.
            var cells = worksheet.Cells["A:XFD"];
            cells.Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
            cells.Style.Fill.BackgroundColor.SetColor(Color.White);
            // Two rows are inserted at the top for the title and for the account and date line.
            worksheet.InsertRow(1 , 2);
            // The title goes in E1, which is later merged across E1:I1.
            worksheet.Cells["E1"].Value = "客户报表";
            worksheet.Cells["A2"].Value = "交易账号：";
            // Row 2 pairs each label with its value: the account in A2 and C2, the end date in F2
            // and H2, and the start date in J2 and L2. The account text comes from
            // AppConfig.Username.
            worksheet.Cells["C2"].Value = AppInfo.Instance().AppConfig.Username;
            worksheet.Cells["F2"].Value = "结束日期：";
            worksheet.Cells["H2"].Value = EndTime.Text;
            worksheet.Cells["J2"].Value = "开始日期：";
            // The start date text is written last. FreezePanes(3, 1) below keeps rows 1 and 2 in
            // view while scrolling, with no columns frozen.
            worksheet.Cells["L2"].Value = StartTime.Text;
            //设置行首固定
            worksheet.View.FreezePanes(3 , 1);

            //日期单元格样式
            using (ExcelRange StartTimeTitleCell = worksheet.Cells["L2:M2"]) {
                // L2:M2 holds the start date value. It is merged but, unlike the label cells, not
                // right aligned.
                StartTimeTitleCell.Style.Font.Size = 10;
                StartTimeTitleCell.Merge = true;
                StartTimeTitleCell.Style.WrapText = true;
                StartTimeTitleCell.Style.VerticalAlignment = OfficeOpenXml.Style.ExcelVerticalAlignment.Center;
                StartTimeTitleCell.Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
            }
            // J2:K2 holds the start date label, merged and right aligned so it sits against its
            // value.
            using (ExcelRange StartTimeCell = worksheet.Cells["J2:K2"]) {
                StartTimeCell.Style.Font.Size = 10;
                StartTimeCell.Merge = true;
                StartTimeCell.Style.WrapText = true;
                StartTimeCell.Style.VerticalAlignment = OfficeOpenXml.Style.ExcelVerticalAlignment.Center;
                StartTimeCell.Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Right;
                StartTimeCell.Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
            }

            // H2 holds the end date and is not merged. The label merge F2:G2 sits just to its
            // left.
            using (ExcelRange EndTimeCell = worksheet.Cells["H2"]) {
                EndTimeCell.Style.Font.Size = 10;
                EndTimeCell.Style.WrapText = true;
                EndTimeCell.Style.VerticalAlignment = OfficeOpenXml.Style.ExcelVerticalAlignment.Center;
                EndTimeCell.Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
            }

            using (ExcelRange EndTimeTitleCell = worksheet.Cells["F2:G2"]) {
                EndTimeTitleCell.Style.Font.Size = 10;
                EndTimeTitleCell.Merge = true;
                EndTimeTitleCell.Style.WrapText = true;
                EndTimeTitleCell.Style.VerticalAlignment = OfficeOpenXml.Style.ExcelVerticalAlignment.Center;
                EndTimeTitleCell.Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Right;
                EndTimeTitleCell.Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
            }

            // The account label spans A2:B2, and its value spans C2:D2.
            using (ExcelRange accountTitleCell = worksheet.Cells["A2:B2"]) {
                accountTitleCell.Style.Font.Size = 10;
                accountTitleCell.Merge = true;
                accountTitleCell.Style.WrapText = true;
                accountTitleCell.Style.VerticalAlignment = OfficeOpenXml.Style.ExcelVerticalAlignment.Center;
                accountTitleCell.Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Right;
                accountTitleCell.Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;

            }
            using (ExcelRange accountCell = worksheet.Cells["C2:D2"]) {
                accountCell.Style.Font.Size = 10;
                accountCell.Merge = true;
                accountCell.Style.WrapText = true;
                accountCell.Style.VerticalAlignment = OfficeOpenXml.Style.ExcelVerticalAlignment.Center;
                accountCell.Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
            }

            // The title row has bold 20-point text centred across E1:I1.
            using (ExcelRange fundTitleCell = worksheet.Cells["E1:I1"]) {
                fundTitleCell.Style.Font.Bold = true;
                fundTitleCell.Style.Font.Size = 20;
                fundTitleCell.Merge = true;
                fundTitleCell.Style.WrapText = true;
                fundTitleCell.Style.VerticalAlignment = OfficeOpenXml.Style.ExcelVerticalAlignment.Center;
                fundTitleCell.Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                fundTitleCell.Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                fundTitleCell.Style.Fill.BackgroundColor.SetColor(Color.White);
            }


            string name = string.Empty;
            string[] names = null;
            List<string[]> details = null;
            string[] detail = null;

            // Sections come from getListNamesAndData in its fixed order. An empty result skips the
            // loop.
            List<Tuple<string , string[] , List<string[]>>> listNamesAndData = getListNamesAndData();
            for (int j = 0 ; j < listNamesAndData.Count ; j++) {
                // Between sections cnt moves on two rows: past the last data row and one blank
                // row. For example, a balance section titled at row 4, with its header at row 5
                // and four rows at 6 to 9, leaves cnt at 9, so the next title goes to row 11.
                if (j > 0) cnt += 2;
                name = listNamesAndData[j].Item1;
                names = listNamesAndData[j].Item2;
                details = listNamesAndData[j].Item3;

                // The section title goes in column A of the current row.
                worksheet.Cells["A" + cnt].Value = name;

                // The title cell is merged over columns A and B, bold and 20 point.
                using (ExcelRange nameTitleCell = worksheet.Cells["A" + cnt + ":B" + cnt]) {
                    nameTitleCell.Style.Font.Bold = true;
                    nameTitleCell.Style.Font.Size = 20;
                    nameTitleCell.Merge = true;
                    nameTitleCell.Style.WrapText = true;
                    nameTitleCell.Style.VerticalAlignment = OfficeOpenXml.Style.ExcelVerticalAlignment.Center;
                    nameTitleCell.Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Right;
                    nameTitleCell.Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                }


                // The first header cell moves cnt to the row below the title, and the whole header
                // is written on that row with grey fill and medium borders.
                for (int i = 0 ; i < names.Length ; i++) {
                    if (i == 0)
                        cnt = cnt + 1;
                    // Rows and columns are 1-based: header i goes to column 1 + i, so the first
                    // header sits in column A.
                    worksheet.Cells[cnt , 1 + i , cnt , 1 + i].Value = names[i];
                    //设置居中
                    worksheet.Cells[cnt , 1 + i , cnt , 1 + i].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                    worksheet.Cells[cnt , 1 + i , cnt , 1 + i].Style.VerticalAlignment = OfficeOpenXml.Style.ExcelVerticalAlignment.Center;
                    worksheet.Cells[cnt , 1 + i , cnt , 1 + i].Style.Font.Bold = true;
                    worksheet.Cells[cnt , 1 + i , cnt , 1 + i].Style.Font.Name = "宋体";
                    worksheet.Cells[cnt , 1 + i , cnt , 1 + i].Style.Font.Size = 10;
                    //设置边框
                    worksheet.Cells[cnt , 1 + i , cnt , 1 + i].Style.Border.Top.Style = OfficeOpenXml.Style.ExcelBorderStyle.Medium;
                    worksheet.Cells[cnt , 1 + i , cnt , 1 + i].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Medium;
                    worksheet.Cells[cnt , 1 + i , cnt , 1 + i].Style.Border.Left.Style = OfficeOpenXml.Style.ExcelBorderStyle.Medium;
                    worksheet.Cells[cnt , 1 + i , cnt , 1 + i].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Medium;
                    //设置填充颜色
                    worksheet.Cells[cnt , 1 + i , cnt , 1 + i].Style.Fill.BackgroundColor.SetColor(Color.FromArgb(192 , 192 , 192));
                    // Only the last column of each section is widened, to 20. Widths set by one
                    // section stay for the sections below it.
                    if (i == names.Length - 1) worksheet.Column(1 + i).Width = 20;
                }



                // Each row, total row included, gets its own sheet row below the header, right
                // aligned, with white fill and medium borders.
                for (int i = 0 ; i < details.Count ; i++) {
                    if (details[i] != null)
                        cnt += 1;
                    for (int j1 = 0 ; j1 < details[i].Length ; j1++) {
                        // Values go in as strings, so amounts land in the sheet as text, not as
                        // numbers.
                        worksheet.Cells[cnt , 1 + j1 , cnt , 1 + j1].Value = details[i][j1];
                        //设置右对齐
                        worksheet.Cells[cnt , 1 + j1 , cnt , 1 + j1].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Right;
                        worksheet.Cells[cnt , 1 + j1 , cnt , 1 + j1].Style.VerticalAlignment = OfficeOpenXml.Style.ExcelVerticalAlignment.Center;
                        worksheet.Cells[cnt , 1 + j1 , cnt , 1 + j1].Style.Font.Name = "宋体";
                        worksheet.Cells[cnt , 1 + j1 , cnt , 1 + j1].Style.Font.Size = 10;
                        //设置边框
                        worksheet.Cells[cnt , 1 + j1 , cnt , 1 + j1].Style.Border.Top.Style = OfficeOpenXml.Style.ExcelBorderStyle.Medium;
                        worksheet.Cells[cnt , 1 + j1 , cnt , 1 + j1].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Medium;
                        worksheet.Cells[cnt , 1 + j1 , cnt , 1 + j1].Style.Border.Left.Style = OfficeOpenXml.Style.ExcelBorderStyle.Medium;
                        worksheet.Cells[cnt , 1 + j1 , cnt , 1 + j1].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Medium;
                        //设置填充颜色
                        worksheet.Cells[cnt , 1 + j1 , cnt , 1 + j1].Style.Fill.BackgroundColor.SetColor(Color.White);
                    }

                }


            }

            //save our new workbook and we are done!
            package.SaveAs(newFile);
            }
            // Reached only after SaveAs has returned and the package has been disposed. A throw
            // skips this line, and btnSave_Click reports the failure.
            MessageBox.Show("保存Excel数据成功！" , "提示");
        }

        /// <summary>
        /// 查询条件
        /// </summary>
        private class ReportQuery {
            /// <summary>
            /// Carries the account and the raw text of the two date boxes to the query threads. The
            /// dates are not parsed before they are sent.
            /// </summary>
            public string TradeAccount { get; set; }
            public string StartDate { get; set; }
            public string EndDate { get; set; }
        }
    }

}
