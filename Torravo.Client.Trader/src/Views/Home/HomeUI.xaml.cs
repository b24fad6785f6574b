/*
 * This is the code-behind for the main trading window. On construction it attaches handlers to the
 * DDS, ITS, SSM, alert and order-book singletons, logs in to ITS and starts the heartbeat,
 * connectivity checker and popup helper. On load it shows a progress dialog, loads the previous
 * workday's open positions on a background STA thread and sends the account requests. Order books
 * held in orderBooksQueue are replayed under orderBooksLock once that history is in. Startup ends
 * when the capital reply and the history load have both reported through UpdateCurrentStatus. A
 * lost connection or forced logout stops every service and ends the process.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Torravo.Client.Common.Service;
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Util;
using Torravo.Client.Trader.Model;
using System.Data;
using Torravo.Client.Trader.Util;
using System.Collections.ObjectModel;
using log4net;

namespace Torravo.Client.Trader.Views.Home {
    /// <summary>
    /// HomeUI.xaml 的交互逻辑
    /// </summary>
    public partial class HomeUI : Window {
        /// <summary>
        /// Number of startup sync slots that UpdateCurrentStatus counts; its loop indexes
        /// currentStatus, so this must not exceed that array's length of 2.
        /// </summary>
        private const int StatusCount = 2;

        private const double ratio = 1.777778;

        private static ILog logger = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

        #region Own Use Variable

        public ObservableCollection<SubPriceResultObjectVO> _listSubPriceResult = new ObservableCollection<SubPriceResultObjectVO>();  //交易

        private ObservableCollection<SubPriceResultObjectVO> _quteListSubPriceResult = new ObservableCollection<SubPriceResultObjectVO>(); //行情

        private ObservableCollection<HoldDetailGroupObjectVO> lstHoldDetailGroupObjectVO = new ObservableCollection<HoldDetailGroupObjectVO>();
        private List<OrderBookObject> lstBook = new List<OrderBookObject>();
        private ObservableCollection<AccountPositionResultObjectVO> lstAccountPositionResultObjectVO = new ObservableCollection<AccountPositionResultObjectVO>();

        /// <summary>
        /// Starts false, so order book errors are not shown during startup; UpdateCurrentStatus
        /// sets it from whichever thread finishes last, and OnOrderBookError reads it from a
        /// service callback.
        /// </summary>
        private volatile bool showOrderErrors;
        private DataTable dt = new DataTable();

        private string FilterProductCode;
        private string FilterBeginDate;
        private string FilterEndDate;

        private volatile bool Hotline = true;
        private volatile bool RecentlyUsed = true;
        private volatile bool FloatingWarning = true;
        private volatile bool BuySellWarning = true;

        private ProgressBarUI progressBarDlg;

        private List<string> PriceObjectCodeRecorded = new List<string>();
        private List<string> QuotationListObjectCodeRecorded = new List<string>();
        private List<ProductObjectVO> CustomQuotationRecordProduct = new List<ProductObjectVO>();

        /// <summary>
        /// Starts true; LoadHistoryOpenPositions clears it once the history query has ended,
        /// whether it succeeded or not.
        /// </summary>
        private volatile bool isQuerySearchOpenList = true;

        /// <summary>
        /// Guarded by orderBooksLock; LoadHistoryOpenPositions drains it into BackOrderInfo after
        /// the history positions are added.
        /// </summary>
        private Queue<OrderBookObject> orderBooksQueue = new Queue<OrderBookObject>();
        private object orderBooksLock = new object();

        private object openClosePositionLock = new object();

        private double balanceEquity; //记录当前总权益

        //[0]:0 即将同步 [0]:1 同步完成
        //[1]:0 即将同步 [1]:1 同步完成
        private bool[] currentStatus = new bool[2];

        private bool isFirstEnterReport = true;

        /// <summary>
        /// Latest capital of the logged-in account; its TradeLimit bounds the lots that can be opened.
        /// </summary>
        private AccountCaptialResultObject selectedAccount;
        #endregion Own Use Variable



        #region "Read informaiton From DDS"
        private List<AlertResultVO> alertResult = new List<AlertResultVO>();
        private Dictionary<int, int> dictAlertResult = new Dictionary<int, int>();
        AlertResultVO selectAlert = null;

        #endregion

        /// <summary>
        /// Creating the window is not passive: RegisterCallbacks logs in to ITS and starts
        /// background checkers before the window is shown.
        /// </summary>
        public HomeUI() {
            InitializeComponent();
            RegisterCallbacks();
        }

        #region Dynamic Button Set

        /// <summary>
        /// Each handler is assigned with = rather than added, so every service keeps one handler
        /// and this window replaces any earlier one.
        /// </summary>
        private void RegisterCallbacks() {
            DDSService.Instance().OnSubPriceResult = PriceList_EL;
            DDSService.Instance().OnSubPriceListResult = SubscribePriceList; //大类合约
            DDSService.Instance().OnLostConnection = OnLostConnection;
            DDSService.Instance().OnSubAnnouncementResult = OnAnnouncement;

            // The ITS address and the login result come from AppInfo, so both must be filled in
            // before this window is built.
            ITSService.Instance().Login(AppInfo.Instance().EOMS.ITSIP, AppInfo.Instance().EOMS.ITSPort, AppInfo.Instance().LoginResult);

            ITSService.Instance().StartHeartbeat(AppInfo.Instance().LoginResult.TimeoutDuration,
                AppInfo.Instance().LoginResult.Session, AppInfo.Instance().Login.Username);
            ITSService.Instance().OnAccountBasicResult = OnAccountBasic;
            ITSService.Instance().OnAccountCaptialResult = OnAccountCaptial;
            ITSService.Instance().OnAccountPositionResult = PositionRefresh;
            ITSService.Instance().OnOrderBook = OrderInfo_EL; //加载交易单
            ITSService.Instance().OnErrorResult = OnITSError; //错误回调事件
            ITSService.Instance().OnLogoutForceResult = OnLogoutForce;
            ITSService.Instance().OnSummaryITSResult = OnSummaryITS;
            ITSService.Instance().OnLostConnection = OnLostConnection;
            ITSService.Instance().OnOrderBookError = OnOrderBookError;
            SSMService.Instance().OnErrorResult = OnSSMError;

            AlertManage.Instance().OnAlertResult = vWarn_Handle;

            // When OrderBooks raises a cancel, the order is cancelled with its own cancel ids and
            // a fixed reason text.
            OrderBooks.Instance().OnCancelOrder = o => CancelOrder(o.OrderId, o.CancelIds, "Market Close Cancelled");

            InternetChecker.Instance().OnLostConnection = OnLostConnection;
            InternetChecker.Instance().Start();

            // The popup helper is given its label before Start, so queued messages have a place to
            // appear.
            PopupUIHelper.Instance().SetLabel(labPopup);
            PopupUIHelper.Instance().Start();
        }

        /// <summary>
        /// The SSM logout is sent before the SSM connection is closed, because it needs that
        /// connection. The settings are written back before the program ends.
        /// </summary>
        private void DisconnectServices() {
            // Settings are saved first, so they are kept even if a later disconnect step throws.
            AppInfo.Instance().AppConfig.Save();
            PopupUIHelper.Instance().Stop();
            InternetChecker.Instance().Stop();
            ITSService.Instance().StopHeartbeat();
            SSMService.Instance().Logout(AppInfo.Instance().LoginResult.Session);
            DDSService.Instance().Disconnect();
            ITSService.Instance().Disconnect();
            SSMService.Instance().Disconnect();
        }

        #endregion

        /// <summary>
        /// Shows the server whose URL equals the last used URL; if no entry matches, the label
        /// shows only its prefix, because adding null to a string adds nothing.
        /// </summary>
        private void ShowConnectionInfo() {
            AppConfigObject config = AppInfo.Instance().AppConfig;
            NetworkConfig nc = config.ServerList.Find(delegate(NetworkConfig n) { return n.URL == config.LastUrl; });
            labServices.Content = "服务站：" + (nc == null ? null : nc.DisplayName);
            labUsername.Content = "登录账号：" + config.Username;

            String ddsip = AppInfo.Instance().EOMS.DDSIP;
            String itsip = AppInfo.Instance().EOMS.ITSIP;
            labDDS.Content = "DDS：" + (ddsip ?? "");
            labITS.Content = "ITS：" + (itsip ?? "");
        }

        private void BindPositionGrid() {
            dg_Position.ItemsSource = lstAccountPositionResultObjectVO;
        }


        /// <summary>
        /// progressBarDlg must exist before the history thread and the capital reply can finish: if
        /// UpdateCurrentStatus found it null, the slot would be stored but the dialog never closed,
        /// and later calls return early.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            progressBarDlg = new ProgressBarUI();
            progressBarDlg.Show();

            SearchOpenList();
            DDQData_Init();
            GetSubPriceList();
            RequestAccountData();
            ShowConnectionInfo();
            WarnDataBind();
            PositionShow();

            BindPositionGrid();
            CustomControlBind();
            HomeUIWin_ModeChange();
            InitChart();
            // Called on the UI thread, so Invoke runs OpenReady and CheckVersion at once, after
            // all the setup above.
            Dispatcher.Invoke((Action)(() => {
                OpenReady(); 
                CheckVersion();
                    }));
        }

        /// <summary>
        /// Closing the window stops all services and ends the process.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e) {
            DisconnectServices();
            Environment.Exit(0);
            if (progressBarDlg != null) {
                progressBarDlg.Close();
            }
        }

        /// <summary>
        /// Each request returns at once; the replies are expected through the handlers set in
        /// RegisterCallbacks.
        /// </summary>
        private void RequestAccountData() {
            ITSService.Instance().GetAccountBasic(AppInfo.Instance().Login.Username);
            ITSService.Instance().GetAccountCaptial(AppInfo.Instance().Login.Username);
            ITSService.Instance().GetAccountPosition(AppInfo.Instance().Login.Username);
            ITSService.Instance().MonitorForceLogout(AppInfo.Instance().LoginResult.DeviceStateKey);
            ITSService.Instance().GetSummaryITS();
            DDSService.Instance().SubAnnouncement();
        }

        /// <summary>
        /// 加载历史总单
        /// </summary>
        private void SearchOpenList() {
            // STA is set for the worker thread, and IsBackground keeps it from holding the process
            // open if the window closes first.
            var thread = new System.Threading.Thread(LoadHistoryOpenPositions);
            thread.SetApartmentState(System.Threading.ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }

        private void LoadHistoryOpenPositions() {
            // Begin and end are both the last workday, so the report covers that single day,
            // formatted like 2024/03/08.
            var lastWorkDay = Torravo.Client.Trader.Util.Common.GetLastWorkday(DateTime.Now);
            string login = AppInfo.Instance().Login.Username;
            string beginTime = lastWorkDay.ToString("yyyy/MM/dd");
            string endTime = lastWorkDay.ToString("yyyy/MM/dd");
            OpenPositionListReportObject resultObj = null;
            // On failure the error is logged and resultObj stays null, yet the code still clears
            // the flag, drains the queue and marks slot 1, so startup can finish.
            try {
                logger.Info("Start Search History Hold Orders");
                ReportService.Instance().Connect(AppInfo.Instance().CurNetwork.ReportURL);
                resultObj = ReportService.Instance().GetOpenPositionList(login, beginTime, endTime);
                logger.Info("Finish Search History Hold Orders");
            } catch (Exception e) {
                logger.ErrorFormat("Error Search History: {0}", e.ToString()); //记录错误日志
            }
            if (resultObj != null) {
                // Each report row becomes an accepted open order whose transaction and order
                // numbers are both the trimmed report order number.
                foreach (var tmpOrderReport in resultObj.OpenPositionQuery) {
                    var bookObj = new OrderBookObject {
                        StockSymbol = tmpOrderReport.ProductCode.Trim(),
                        Status = EOrderStatus.eOrderStatus_Accepted,
                        OpenClose = EOpenClose.Open,
                        TranscationNumber = tmpOrderReport.OrderNo.Trim(),
                        OrderNumber = tmpOrderReport.OrderNo.Trim(),
                        Price = tmpOrderReport.OpenPositionPrice,
                        Memo = string.Format("Open:{0};", tmpOrderReport.OrderNo.Trim()),
                        CreationTime = tmpOrderReport.Date.ToShortDateString()
                    };

                    // BS 0 is a buy and takes BQty; any other value is a sale and takes SQty.
                    if (tmpOrderReport.BS == 0) {
                        bookObj.BuySell = EBuySell.BUY;
                        bookObj.Qty = tmpOrderReport.BQty;
                    } else {
                        bookObj.BuySell = EBuySell.SALE;
                        bookObj.Qty = tmpOrderReport.SQty;
                    }
                    HoldDetail.Instance().AddOrderBook(bookObj); //添加的历史总单以前一交易日的数据
                }
            }

            //log an received order book or fill for this account and symbol
            isQuerySearchOpenList = false;
            //把排队的orderBook加进去
            lock (orderBooksLock)
            {
                // The queue is emptied inside the lock, so no order book can be added halfway
                // through the replay.
                while (orderBooksQueue.Count > 0) {
                    BackOrderInfo(orderBooksQueue.Dequeue());
                }
            }
            UpdateCurrentStatus(1);
        }


        /// <summary>
        /// Nothing is shown until UpdateCurrentStatus has seen both startup slots finish.
        /// </summary>
        private void OnOrderBookError(OrderBookErrorObject error) {
            if (showOrderErrors) {
                System.Windows.MessageBox.Show(OrderErrorHelper.GetMessage(error.ErrorCode, error.MinimErrorCode), "交易单信息");
            }
        }

        private void OnLogoutForce(LogoutForceResultObject logout) {
            // Only a logout that ForceLogout matches against the current session hides the window,
            // shows the notice and ends the process; any other logout is ignored.
            if (LogoutForceResultObject.ForceLogout(AppInfo.Instance().LoginResult.Session, logout)) {
                Dispatcher.Invoke((Action)(() => Hide()));
                MessageBox.Show("由于网络原因导致连接断开，请您重新登录", "系统提示");
                DisconnectServices();
                System.Environment.Exit(0);
            }
        }

        private void OnSummaryITS(SummaryITSResultObject summary) {
            // The trade state follows Tradable, and the matching banner is shown on the UI thread
            // because this callback may come from a service thread.
            TradeStatus = summary.Tradable ? global::Common.Enums.TradeStatus.Trade : global::Common.Enums.TradeStatus.Closed;
            if (!summary.Tradable)
                Dispatcher.Invoke((Action)(() => ShowTradingClosed()));
            else
                Dispatcher.Invoke((Action)(() => ShowTradingOpen()));
        }



        /// <summary>
        /// Shared by DDS, ITS and the internet checker; the message box waits for the user before
        /// services stop and the process exits.
        /// </summary>
        private void OnLostConnection() {
            logger.Info("LostConnection");
            MessageBox.Show("与服务器的连接断开，请重新登录", "系统提示");
            DisconnectServices();
            System.Environment.Exit(0);
        }

        //失败时回调
        private void OnITSError(ErrorResultObject error) {
            // Shows the text that ITSErrorHelper maps from the error code.
            System.Windows.MessageBox.Show(ITSErrorHelper.GetMessage(error.ErrorCode));
        }

        private void OnSSMError(ErrorResultObject error) {

        }

        #region DDS Events
        /// <summary>
        /// A null reply is ignored. Otherwise the counterparty is the company code for the
        /// ROLE.SYNTHETICMEM role and the broker id for any other role.
        /// </summary>
        private void OnAccountBasic(AccountBasicResultObject accountBasic) {
            if (accountBasic == null) {
                return;
            }
            Dispatcher.Invoke((Action)(() => labUsername.Content = "登录账号：" + accountBasic.AcctCode));
            UpdateUIByAccountBasic(accountBasic);
            if (accountBasic.PMERole == "ROLE.SYNTHETICMEM") {
                AppInfo.Instance().CounterParty = accountBasic.CompanyCode;
            } else {
                AppInfo.Instance().CounterParty = accountBasic.BrokerId;
            }
        }

        private void OnAnnouncement(SubAnnouncementResultObject announcement) {
            // Only announcements whose Subscriber equals this literal are queued to the popup
            // label.
            if (announcement.Subscriber == "***") {
                PopupUIHelper.Instance().AddMessage("公告： " + announcement.Announcement);
            }
        }

        /// <summary>
        /// AlertManage receives the capital even when it is null. A null reply keeps the previous
        /// selectedAccount and skips the UI update, but it still marks slot 0.
        /// </summary>
        private void OnAccountCaptial(AccountCaptialResultObject capital) {
            AlertManage.Instance().AddAccountCaptial(capital);
            if (capital != null) {
                selectedAccount = capital;
                Dispatcher.Invoke((Action)(() => UpdateUIByAccountCaptial(capital)));
            }
            UpdateCurrentStatus(0);
        }

        #endregion

        /// <summary>
        /// Marks one startup sync slot as done: 0 is account capital and 1 is the history open
        /// positions. Only the call that sets the last slot runs CloseWindow and turns on order
        /// error popups; a slot set again, as by later capital updates, changes nothing. The two
        /// callers run on different threads, so the slots are set under a lock. If progressBarDlg
        /// is null, the flag is stored but nothing else happens.
        /// </summary>
        private void UpdateCurrentStatus(int index) {
            lock (currentStatus) {
                if (currentStatus[index]) {
                    return;
                }
                currentStatus[index] = true;
                if (progressBarDlg != null) {
                    int finished = 0;
                    // Example: if capital arrives first, finished is 1 and nothing happens; when
                    // the history thread later sets slot 1, finished is 2, so the dialog closes
                    // and order errors are turned on.
                    for (int i = 0; i < StatusCount; i++) {
                        if (currentStatus[i]) {
                            finished++;
                        }
                    }
                    if (finished == StatusCount) {
                        Dispatcher.Invoke(new Action(CloseWindow));
                        showOrderErrors = true;
                    }
                }
            }
        }
    }
}
