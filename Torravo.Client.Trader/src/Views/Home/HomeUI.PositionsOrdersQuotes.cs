/*
 * Keeps the trading window's positions grid, holding-detail grid, order grids and quote lists in
 * step with pushed data from the shared stores. Price ticks enter through PriceList_EL and order
 * reports through OrderInfo_EL. Each one first updates a singleton store such as HoldPosition,
 * HoldDetail, OrderBooks or PriceList. It then rebinds the grids from that store, and UI changes
 * go through Dispatcher.Invoke. _isHoldDetailMode decides whether ticks rebuild the aggregated
 * positions grid or the holding-detail grid. Selecting a position or holding row fills the close
 * panel (pc_ controls), and selecting a quote moves the chart and the open panel (jc_ controls) to
 * that symbol.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Service;
using Torravo.Client.Common.Util;
using Torravo.Client.Trader.Model;
using Torravo.Client.Trader.Util;
using log4net;
using System.Linq;
using CommonUtil = Torravo.Client.Common.Util;

namespace Torravo.Client.Trader.Views.Home
{
    /// <summary>
    /// HomeUI.xaml 的交互逻辑
    /// </summary>
    public partial class HomeUI : Window
    {
        /// <summary>
        /// When true, HoldRefreshBind rebuilds the holding-detail grid and PositionRefreshBind does
        /// nothing; when false the roles swap.
        /// </summary>
        private bool _isHoldDetailMode;
        /// <summary>
        /// InternalId of the holding row last picked in dg_Holding; set in
        /// dgHolding_SelectionChanged.
        /// </summary>
        private string _chosenHolding;
        /// <summary>
        /// Serialises PositionRefreshBind so two threads cannot snapshot and patch
        /// lstAccountPositionResultObjectVO at the same time.
        /// </summary>
        private object _positionLock = new object();
        /// <summary>
        /// OrderIds whose cancel message has already been produced, so a repeated CANCELED report
        /// yields no second popup.
        /// </summary>
        private List<string> _cancelledOrders = new List<string>();
        /// <summary>
        /// OrderIds whose acceptance message has already been produced; CNY cash orders are not
        /// recorded here.
        /// </summary>
        private List<string> _confirmedOrders = new List<string>();
        /// <summary>
        /// One entry per symbol seen in a tick, keyed by StockSymbol; a new entry triggers
        /// LoadProductsData.
        /// </summary>
        private List<ProductObjectVO> _placardProducts = new List<ProductObjectVO>();
        /// <summary>
        /// Carries the seeding state of the custom quote list from one page of SubscribePriceList
        /// to the next.
        /// </summary>
        private bool _seedCustomPrice;
        /// <summary>
        /// Rows shown in CustomControl, in the order the custom symbols are listed; bound once by
        /// CustomControlBind.
        /// </summary>
        private ObservableCollection<SubPriceResultObjectVO> CustomControlRowData = new ObservableCollection<SubPriceResultObjectVO>();

        /// <summary>
        /// 持仓数据绑定
        /// </summary>
        private void PositionRefreshBind()
        {
            // In holding-detail mode the positions grid is left untouched.
            if (!_isHoldDetailMode)
            {
                AccountPositionResultObjectVO vo = new AccountPositionResultObjectVO();
                // A null list from the store skips the refresh entirely, while an empty list still
                // clears a non-empty grid through the shrink branch below.
                List<AccountPositionResultObject> positions = CommonUtil.HoldPosition.Instance().GetList();
                if (positions != null)
                {
                    // A null result from DataProcess becomes an empty list, so the loop below
                    // simply adds nothing.
                    List<AccountPositionResultObjectVO> lstPositions = vo.DataProcess(positions) ?? new List<AccountPositionResultObjectVO>();
                    lock (_positionLock)
                    {
                        // Snapshot of the bound rows, so the loop can look up matches while the
                        // bound collection changes on the UI thread.
                        var oldResult = lstAccountPositionResultObjectVO.ToList();

                        // When the position count shrinks, the grid is cleared and every row is
                        // re-added, since matching by Unique cannot tell which old rows have gone.
                        if (oldResult.Count > lstPositions.Count)
                        {
                            // Invoke is synchronous, so the grid is empty before any row is
                            // re-added below.
                            dg_Position.Dispatcher.Invoke(new Action(() => ClearPosition()));
                            oldResult = new List<AccountPositionResultObjectVO>();
                        }

                        foreach (var item in lstPositions)
                        {
                            // Rows are matched by Unique. For example, with old rows A and B and
                            // new rows A and C, A is updated in place and C is added.
                            var itemupd = oldResult.Where(x => x.Unique == item.Unique).FirstOrDefault();
                            if (itemupd == null)
                            {
                                // The bound collection is only changed on the UI thread.
                                dg_Position.Dispatcher.Invoke((Delegate)(new Action(() => lstAccountPositionResultObjectVO.Add(item))));
                            }
                            else
                            {
                                // The existing row object is patched rather than replaced, so the
                                // grid keeps the same item instance.
                                dg_Position.Dispatcher.Invoke((Delegate)(new Action(() => UpdatePositionRow(itemupd, item))));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null position is ignored. Otherwise the store is updated first so that
        /// PositionRefreshBind reads the new data.
        /// </summary>
        private void PositionRefresh(AccountPositionResultObject position)
        {
            if (position != null)
            {
                CommonUtil.HoldPosition.Instance().AddPosition(position);
                PositionRefreshBind();
            }
        }

        private void dgPosition_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.dg_Position.SelectedItem == null)
            {
                return;
            }
            // Fills the close panel from the selected position: same product, opposite direction,
            // full quantity.
            AccountPositionResultObjectVO vo = this.dg_Position.SelectedItem as AccountPositionResultObjectVO;
            if (vo != null)
            {
                // Both radios are unchecked first, so a direction other than the two handled below
                // leaves neither checked and both enabled.
                ClearButtonStyle();
                this.pc_Products.SelectedValue = vo.Product;
                this.pc_BuyRadionBtn.IsEnabled = true;
                this.pc_SellRadionBtn.IsEnabled = true;
                switch (vo.Direction)
                {
                    // A buy position can only be closed by selling, so Sell is checked and Buy is
                    // disabled.
                    case "买入":
                        this.pc_SellRadionBtn.IsChecked = true;
                        this.pc_BuyRadionBtn.IsEnabled = false;
                        break;
                    case "卖出":
                        this.pc_BuyRadionBtn.IsChecked = true;
                        this.pc_SellRadionBtn.IsEnabled = false;
                        break;
                }
                // The quantity is capped at and defaulted to the full holding. For example,
                // TotalHoldings 5 gives a maximum of 5 and an entry of "5".
                this.pc_Count.MaxNumber = vo.TotalHoldings;
                this.pc_Count.Number = vo.TotalHoldings.ToString();
            }
        }

        /// <summary>
        /// 持仓数据更新
        /// </summary>
        private void UpdatePositionRow(AccountPositionResultObjectVO oldt, AccountPositionResultObjectVO newt)
        {
            // Every displayed field is copied onto the bound instance. A field added to the row
            // type must be added here too, or it stays stale.
            oldt.Code = newt.Code;
            oldt.Unique = newt.Unique;
            oldt.AccountId = newt.AccountId;
            oldt.Product = newt.Product;
            oldt.Name = newt.Name;
            oldt.AccountType = newt.AccountType;
            oldt.Direction = newt.Direction;
            oldt.HoldingAmount = newt.HoldingAmount;
            oldt.TotalHoldings = newt.TotalHoldings;
            oldt.PositionNumber = newt.PositionNumber;
            oldt.NumberPositions = newt.NumberPositions;
            oldt.AbleOpenQty = newt.AbleOpenQty;
            oldt.ProfitLoss = newt.ProfitLoss;
            oldt.AvgPrice = newt.AvgPrice;
            oldt.MarketValue = newt.MarketValue;
            oldt.ProfitLossRate = newt.ProfitLossRate;
            oldt.ProfitLossRates = newt.ProfitLossRates;
            oldt.CurrentPrice = newt.CurrentPrice;
            oldt.Error = newt.Error;
            oldt.TotalHoldingsFlight = newt.TotalHoldingsFlight;

            // Makes the grid re-read the patched values; this must run on the UI thread, which the
            // callers ensure through Dispatcher.Invoke.
            dg_Position.Items.Refresh();
        }

        private void PositionShow()
        {
            dg_Holding.ItemsSource = lstHoldDetailGroupObjectVO;
        }

        /// <summary>
        /// 持仓明细绑定
        /// </summary>
        private void HoldPopulate()
        {
            // Unlike HoldRefreshBind, this runs in either mode and does not call ClearComposition
            // first. Each group is pushed to the grid through UpdateUIByHoldDetailGroup.
            List<HoldDetailGroupObject> list = Common.Util.HoldDetail.Instance().GetGroupList();
            HoldDetailGroupObjectVO vo = new HoldDetailGroupObjectVO();

            List<HoldDetailGroupObjectVO> lstHold = vo.DataProcess(list);
            logger.DebugFormat("HoldReFreshPrice: HoldDetailCount:{0},HoldDetailVO:{1}", list.Count, lstHold == null ? 0 : lstHold.Count);
            if (lstHold != null)
            {
                foreach (var item in lstHold)
                {
                    dg_Holding.Dispatcher.Invoke((Delegate)(new Action(() => UpdateUIByHoldDetailGroup(item))));
                }
            }
        }

        /// <summary>
        /// 持仓明细绑定
        /// </summary>
        private void HoldRefreshBind()
        {
            if (_isHoldDetailMode)
            {
                // Rebuilt from the HoldDetail store's grouped list on each order report and price
                // tick.
                List<HoldDetailGroupObject> list = Common.Util.HoldDetail.Instance().GetGroupList();
                HoldDetailGroupObjectVO vo = new HoldDetailGroupObjectVO();
                List<HoldDetailGroupObjectVO> lstHold = vo.DataProcess(list);
                logger.InfoFormat("HoldRefreshBind: HoldDetailCount:{0},HoldDetailVO:{1}", list.Count, lstHold == null ? 0 : lstHold.Count);

                if (lstHold != null)
                {
                    // ClearComposition is called before the detail rows are rebound.
                    ClearComposition();

                    foreach (var row in lstHold)
                    {
                        dg_Holding.Dispatcher.Invoke((Delegate)(new Action(() => UpdateUIByHoldDetailGroup(row))));
                    }
                }
            }
        }

        /// <summary>
        /// 持仓明细数据处理
        /// </summary>
        /// <param name="vo"></param>
        /// <returns></returns>
        private bool IsEmptyHolding(HoldDetailGroupObjectVO vo)
        {
            // AvgPrice is read through its string form. A value that fails to parse leaves 0, so
            // the holding counts as empty; for example, HoldQty 3 with an unparsable price returns
            // true.
            float avgPrice = 0f;
            try
            {
                avgPrice = float.Parse(vo.AvgPrice.ToString());
            }
            catch
            {

            }
            return vo.HoldQty <= 0 || avgPrice == 0f;
        }

        private void dgHolding_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.dg_Holding.SelectedItem == null)
            {
                return;
            }
            var holdDetail = this.dg_Holding.SelectedItem as HoldDetailGroupObjectVO;

            if (holdDetail != null)
            {
                // Remembered so later code can tell which holding group the close panel was filled
                // from.
                _chosenHolding = holdDetail.InternalId;
                ClearButtonStyle();
                this.pc_Products.SelectedValue = holdDetail.Product;
                this.pc_BuyRadionBtn.IsEnabled = true;
                this.pc_SellRadionBtn.IsEnabled = true;
                switch (holdDetail.BuySell)
                {
                    case "买入":
                        this.pc_SellRadionBtn.IsChecked = true;
                        this.pc_BuyRadionBtn.IsEnabled = false;
                        break;
                    case "卖出":
                        this.pc_BuyRadionBtn.IsChecked = true;
                        this.pc_SellRadionBtn.IsEnabled = false;
                        break;
                }
                // Unlike the positions handler, this also re-enables the quantity box and clears
                // its tooltip.
                this.pc_Count.MaxNumber = holdDetail.HoldQty;
                this.pc_Count.Number = holdDetail.HoldQty.ToString();
                this.pc_Count.IsEnabled = true;
                this.pc_Count.ToolTip = null;
            }
        }

        #region 委托数据绑定
        /// <summary>
        /// 委托回报处理
        /// </summary>
        /// <param name="orderBook"></param>
        private void OrderInfo_EL(OrderBookObject orderBook)
        {
            // A null report is dropped before taking the lock.
            if (orderBook == null) return;

            lock (orderBooksLock)
            {
                orderBooksQueue.Enqueue(orderBook);
                // Each queued report is handled in arrival order under orderBooksLock; while
                // isQuerySearchOpenList is true, reports only pile up in orderBooksQueue and are
                // drained by the history load or a later call that finds it false.
                if (!isQuerySearchOpenList)
                {
                    while (orderBooksQueue.Count > 0) BackOrderInfo(orderBooksQueue.Dequeue());
                }
            }
        }

        /// <summary>
        /// 委托回报处理
        /// </summary>
        /// <param name="orderBook"></param>
        private void BackOrderInfo(OrderBookObject orderBook)
        {
            // Both stores must take the report before the grids are rebound from them.
            Common.Util.OrderBooks.Instance().AddOrderBook(orderBook);
            Common.Util.HoldDetail.Instance().AddOrderBook(orderBook);
            EntrustRefreshBind();

            // Only has an effect in holding-detail mode.
            HoldRefreshBind();

            ////委托结果成功后提示会话框弹出
            if (showOrderErrors)
            {
                // GetOrderInfoText records order ids as it runs, so those records only build up
                // while showOrderErrors is true.
                string tipDetailInfo;
                if (!string.IsNullOrEmpty(tipDetailInfo = GetOrderInfoText(orderBook)))
                {
                    // The report thread blocks until the message has been shown on the UI thread.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        Common.UI.LayerConfirmCancel.ShowMessage(tipDetailInfo);
                    }));
                }
            }
        }

        /// <summary>
        /// 获取委托信息文本
        /// </summary>
        /// <returns></returns>
        private string GetOrderInfoText(OrderBookObject orderBook)
        {
            // Several of these locals only feed the message strings below.
            string productName = orderBook.StockSymbol;
            float dealPrice = orderBook.LimitedPrice;
            float entrustPrice = orderBook.Price;
            int qty = orderBook.Qty;
            string ordernumber = orderBook.OrderNumber;
            string transactionNumber = orderBook.TranscationNumber;
            EBuySell buySell = orderBook.BuySell;
            EOpenClose openClose = orderBook.OpenClose;
            string creationTime = orderBook.CreationTime;
            EDealType dealType = orderBook.DealType;
            float stopGainPrice = orderBook.StopGainPrice;
            float stopLossPrice = orderBook.StopLossPrice;
            string buysellString = string.Empty;
            // Any other direction or open/close value leaves an empty string in the message.
            switch (buySell)
            {
                case EBuySell.BUY:
                    buysellString = "买入";
                    break;
                case EBuySell.SELL:
                    buysellString = "卖出";
                    break;
            }

            string closeString = string.Empty;
            switch (openClose)
            {
                case EOpenClose.OPEN:
                    closeString = "建仓";
                    break;
                case EOpenClose.CLOSE:
                    closeString = "平仓";
                    break;
            }

            #region 勿动文字显示不全问题
            string dealTypeString = string.Empty;
            switch (dealType)
            {
                case EDealType.LimitedDeal:
                    dealTypeString = "限价单";
                    break;
                case EDealType.MarketDeal:
                    dealTypeString = "市价单";
                    break;
                case EDealType.StopBoth:
                    dealTypeString = "止盈/止损单";
                    break;
                case EDealType.StopGain:
                    dealTypeString = "止盈单";
                    break;
                case EDealType.StopLoss:
                    dealTypeString = "止损单";
                    break;
                case EDealType.StopTransfer:
                    dealTypeString = "破位单";
                    break;
            }
            #endregion

            // One cancel message is produced per OrderId. A later CANCELED report for the same id
            // falls through and returns null.
            if (orderBook.Status == EOrderStatus.CANCELED && !_cancelledOrders.Contains(orderBook.OrderId))
            {
                _cancelledOrders.Add(orderBook.OrderId);
                return string.Format("订单取消：{0} {1}{2}{3}手",
                    productName,
                    closeString,
                    buysellString, qty);
            }

            if (orderBook.Status == EOrderStatus.CONNFIRM)
            {
                //// 出入金类型的处理
                if (orderBook.StockSymbol == "CNY")
                {
                    string tipInfo = null;
                    if (orderBook.BuySell == EBuySell.SELL)
                    {
                        tipInfo = string.Format("接受委托：入金{0}元", orderBook.LimitedPrice);
                    }
                    else
                    {
                        tipInfo = string.Format("接受委托：出金{0}元", orderBook.LimitedPrice);
                    }
                    return tipInfo;
                }
                else if (!_confirmedOrders.Contains(orderBook.OrderId) && orderBook.StatusText != "change")
                {
                    _confirmedOrders.Add(orderBook.OrderId);
                    return string.Format("接受委托：{0}{1}{2}{3}手",
                           productName,
                           closeString,
                           buysellString, qty);
                }
            }

            if (orderBook.Status == EOrderStatus.SUCCESS)
            {
                //// 出入金类型的处理
                if (orderBook.StockSymbol == "CNY")
                {
                    string tipInfo = null;
                    if (orderBook.BuySell == EBuySell.SELL)
                    {
                        // On success the cash amount is taken from Price, not LimitedPrice as on
                        // confirmation.
                        tipInfo = string.Format("出入金成功：入金{0}元", orderBook.Price);
                    }
                    else
                    {
                        tipInfo = string.Format("出入金成功：出金{0}元", orderBook.Price);
                    }
                    return tipInfo;
                }
                else
                {
                    // The placeholders are out of order. For example, symbol X, OPEN, BUY, qty 2
                    // and Price 10.5 give "交易成功：X 建仓买入2手 成交价格：10.5"; the price shown is
                    // orderBook.Price.
                    return string.Format("交易成功：{0} {3}{4}{2}手 成交价格：{1}",
                    productName, entrustPrice, qty, closeString, buysellString);
                }
            }

            // Any other status, or a case already reported, produces no message.
            return null;
        }

        #endregion

        #region 委托信息
        /// <summary>
        /// 委托数据绑定
        /// </summary>
        private void EntrustRefreshBind()
        {
            // The same converter and the same lstBook field are reused for the three queries: in
            // progress, filled and cash.
            OrderBooksResultObjectVO vo = new OrderBooksResultObjectVO();
            //正在交易
            lstBook = Common.Util.OrderBooks.Instance().GetList(Common.Util.OrderBooks.SearchType.Doing);
            List<OrderBooksResultObjectVO> lstResult = vo.DataProcess(lstBook);
            // Invoke is synchronous, so each lambda binds its own list before lstResult is
            // reassigned for the next grid; an asynchronous dispatch would bind whichever list was
            // assigned last.
            this.dg_EntrustTrading.Dispatcher.Invoke(new Action(() =>
            {
                this.dg_EntrustTrading.ItemsSource = lstResult;
            }));

            //成交明细
            lstBook = Common.Util.OrderBooks.Instance().GetList(Common.Util.OrderBooks.SearchType.Success);
            lstResult = vo.DataProcess(lstBook);
            this.dg_ClinchDetail.Dispatcher.Invoke(new Action(() =>
            {
                this.dg_ClinchDetail.ItemsSource = lstResult;
            }));

            //资金明细
            lstBook = Common.Util.OrderBooks.Instance().GetList(Common.Util.OrderBooks.SearchType.Cash);
            lstResult = vo.DataProcess(lstBook);
            this.dg_CashDetail.Dispatcher.Invoke(new Action(() =>
            {
                this.dg_CashDetail.ItemsSource = lstResult;
            }));
        }

        /// <summary>
        /// 更改按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Update_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button's DataContext is the order row; anything else is ignored.
            Button bt = sender as Button;
            if (bt == null || bt.DataContext == null) return;
            var item = bt.DataContext as OrderBooksResultObjectVO;
            if (item == null) return;
            UpdOrderUI UpdOrderUI = new UpdOrderUI();
            UpdOrderUI.OrderBook = item;
            // The edit window is opened non-modally and given the row object itself.
            UpdOrderUI.Show();
        }

        ////人工撤单
        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            logger.Info("Manual Cancel Order");
            Button bt = sender as Button;
            if (bt == null || bt.DataContext == null) return;
            var item = bt.DataContext as OrderBooksResultObjectVO;
            if (item == null) return;
            // DelegateNumber identifies the local entry, and CancelIds are the ids sent with the
            // cancel request.
            CancelOrder(item.DelegateNumber, item.CancelIds, "Manual Cancelled");
        }

        /// <summary>
        /// 撤单
        /// </summary>
        private void CancelOrder(string delegateNumber, List<string> cancelIds, string reason)
        {
            // The entry leaves the local store before the cancel request is sent, so it disappears
            // from the in-progress grid right after the refresh below.
            Common.Util.OrderBooks.Instance().RemoveOrderBook(delegateNumber);
            string username = AppInfo.Instance().Login.Username;
            string password = AppInfo.Instance().Login.Password;
            // The request carries the logged-in user's credentials from AppInfo.
            Common.Util.OrderBooks.Instance().CancelOrder(username, password, cancelIds, reason);

            EntrustRefreshBind();
        }
        #endregion

        /// <summary>
        /// 生生行情
        /// </summary>
        public void GetSubPriceList()
        {
            // The list is bound before subscribing, so rows added by incoming ticks appear
            // straight away.
            this.QuotationList.ItemsSource = _listSubPriceResult;
            DDSService.Instance().SubPriceList();
        }

        /// <summary>
        /// 盘口绑定
        /// </summary>
        /// <param name="price"></param>
        private void PriceList_EL(SubPriceResultObject price)
        {

            // Fan-out for one tick: alerts, product lists, price store, quote rows, custom rows,
            // holdings, positions, panel prices, open limits and the symbol display.
            AlertManage.Instance().AddPrice(price);
            ProductObjectVO pm = new ProductObjectVO();
            pm.NameCN = price.NameCN;
            pm.StockSymbol = price.StockSymbol;
            // Each symbol is added to _placardProducts once, and the product lists are reloaded;
            // later ticks for a known symbol leave the list as is.
            int productIndex = _placardProducts.FindIndex(x => x.StockSymbol == pm.StockSymbol);
            if (productIndex < 0)
            {
                _placardProducts.Add(pm);
                LoadProductsData();
            }
            // The object returned by the price store replaces the incoming one for the rest of
            // this method.
            price = CommonUtil.PriceList.Instance().AddPrice(price);
            ClearComposition();
            SubPriceResultObjectVO subPriceResultObjectVO = new SubPriceResultObjectVO();
            subPriceResultObjectVO = subPriceResultObjectVO.ObjectTransform(price);
            // Found by symbol in a snapshot. An existing row is replaced at the same index, so
            // list order stays as first received.
            int index = _listSubPriceResult.ToList().FindIndex(x => x.StockSymbol == subPriceResultObjectVO.StockSymbol);
            if (index >= 0)
            {
                this.QuotationList.Dispatcher.Invoke(new Action(delegate
                {
                    ReplaceQuoteRow(QuotationList, QuotationList_SelectionChanged, _listSubPriceResult, index, subPriceResultObjectVO);
                }));
            }
            else
            {
                this.QuotationList.Dispatcher.Invoke(new Action(delegate
                {
                    _listSubPriceResult.Add(subPriceResultObjectVO);
                }));
            }

            CustomQuoteList();

            HoldRefreshBind();

            PositionRefreshBind();
            RefreshPlacard();
            // Runs on the UI thread, since it works on window controls.
            Dispatcher.Invoke(new Action(SetUpTheLimitOfOpenhands));
            HoldPopulate();

            H_SymbolPriceResultChange();
        }

        //订阅对应的合约
        private void SubscribePriceList(SubPriceListResultObject priceList)
        {
            // An empty custom list is seeded with the first eight subscribed symbols, or fewer if
            // fewer exist, over the pages of the list. A null list is left as is.
            var customP = AppInfo.Instance().AppConfig.CustomPrice;
            // Seeding starts only when the configured list is non-null and empty, and continues
            // across pages while this flag stays true.
            _seedCustomPrice = customP != null && (customP.Count == 0 || _seedCustomPrice);
            if (_seedCustomPrice)
            {
                // For example, an empty list and a first page of 5 symbols adds 5; the next page
                // then adds 3 to reach 8. A list already at 8 or more gets nothing from Take.
                customP.AddRange(priceList.Symbols.Take(8 - customP.Count));
                // Seeding continues only while more pages remain; the changed list is not saved
                // here.
                _seedCustomPrice = !string.IsNullOrEmpty(priceList.NextGroup);
            }
            // Every symbol on the page is subscribed, whether or not it went into the custom list.
            foreach (var item in priceList.Symbols)
            {
                DDSService.Instance().SubPrice(item);
            }
        }


        #region 选中列表中的某行，列表展示该品种的详细信息
        private void QuotationList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SubPriceResultObjectVO selectionItem = this.QuotationList.SelectedItem as SubPriceResultObjectVO;
            // Rows without a symbol do nothing.
            if (selectionItem == null || string.IsNullOrEmpty(selectionItem.StockSymbol)) return;
            SelectQuoteProduct(selectionItem.StockSymbol);

            // Runs after the chart and the open panel have been switched to the symbol.
            this.Dispatcher.Invoke(new Action(() =>
            {
                H_SymbolPriceResultChange();
            }));
        }

        //自定义行情列表
        private void CustomQuoteList()
        {
            // Custom rows can only come from quotes already received, so with no quotes there is
            // nothing to show.
            if (_listSubPriceResult == null || _listSubPriceResult.Count == 0) return;
            var lstSubPriceResult = _listSubPriceResult.ToList<SubPriceResultObjectVO>();
            var customP = AppInfo.Instance().AppConfig.CustomPrice;
            // A null list is left as is and no custom rows are refreshed.
            if (customP != null)
            {
                SubPriceResultObjectVO seletedListItem = new SubPriceResultObjectVO();
                foreach (var item in customP)
                {
                    // The found object is the same instance as the quotation row, so both lists
                    // show one object. A configured symbol with no quote yet is skipped.
                    seletedListItem = lstSubPriceResult.Find(x => x.StockSymbol == item);
                    if (seletedListItem != null)
                    {
                        var index = CustomControlRowData.ToList<SubPriceResultObjectVO>().FindIndex(x => x.StockSymbol == item);
                        if (index < 0)
                        {
                            CustomControl.Dispatcher.Invoke(new Action(() => CustomControlRowData.Add(seletedListItem)));
                        }
                        else
                        {
                            // A symbol already shown is replaced in place at its row index. A new
                            // symbol is added at the end.
                            CustomControl.Dispatcher.Invoke(new Action(() => ReplaceQuoteRow(CustomControl, CustomControlRow_Click, CustomControlRowData, index, seletedListItem)));
                        }
                    }
                }
            }

        }

        /// <summary>
        /// A replaced row drops out of the selection, so a selected quote is selected again, with
        /// the handler unhooked so the chart and the open panel are not rebuilt.
        /// </summary>
        private void ReplaceQuoteRow(System.Windows.Controls.Primitives.Selector list, SelectionChangedEventHandler handler, ObservableCollection<SubPriceResultObjectVO> rows, int index, SubPriceResultObjectVO row)
        {
            // The check is by reference against the row about to be replaced; index must be valid
            // for rows.
            bool selected = list.SelectedItem == rows[index];
            rows[index] = row;
            if (selected)
            {
                // Unhooking first stops the reselect from rerunning the handler.
                list.SelectionChanged -= handler;
                list.SelectedItem = row;
                list.SelectionChanged += handler;
            }
        }

        #endregion

        //在切mode的时候，设置列表的style
        private void HomeUIWin_ModeChange()
        {
            // Any value other than "Custom", including null, shows the full quotation list.
            string showmod = AppInfo.Instance().AppConfig.PriceShow;
            if (showmod == "Custom")
            {
                this.btnQuotationList.SetResourceReference(Control.StyleProperty, "ButtonStyle1_1");
                this.btnCustomQuote.SetResourceReference(Control.StyleProperty, "ButtonStyle2_2");
                this.QuotationList.Visibility = System.Windows.Visibility.Collapsed;
                this.CustomQuotePanel.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.btnQuotationList.SetResourceReference(Control.StyleProperty, "ButtonStyle2_2");
                this.btnCustomQuote.SetResourceReference(Control.StyleProperty, "ButtonStyle1_1");
                this.QuotationList.Visibility = System.Windows.Visibility.Visible;
                this.CustomQuotePanel.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 行情列表与自选行情切换（btnQuotationList / btnCustomQuote）
        /// </summary>
        private void PriceShow_Click(object sender, RoutedEventArgs e)
        {
            // The choice is saved to config before the view switches.
            AppInfo.Instance().AppConfig.PriceShow = sender == btnCustomQuote ? "Custom" : "List";
            AppInfo.Instance().AppConfig.Save();
            HomeUIWin_ModeChange();
        }



        private void CustomControlRow_Click(object sender, SelectionChangedEventArgs e)
        {
            // Unlike the quotation handler, an empty symbol is not filtered out here.
            SubPriceResultObjectVO selection = this.CustomControl.SelectedItem as SubPriceResultObjectVO;
            if (selection == null) return;
            SelectQuoteProduct(selection.StockSymbol);
            this.Dispatcher.Invoke(new Action(() =>
            {
                H_SymbolPriceResultChange();
            }));
        }

        #region 点击+号增加列表
        private void BaseLine_Click(object sender, RoutedEventArgs e)
        {
            //调出清单框
            CustomQuote cQuoteUi = new CustomQuote(_listSubPriceResult.ToList<SubPriceResultObjectVO>());
            // A true result means the dialog's choice is accepted. Anything else leaves the custom
            // rows as they are.
            bool? chooselist = cQuoteUi.ShowDialog();
            if (chooselist.Value == true)
            {
                // Rows are rebuilt in the order of the chosen custom list.
                CustomControlRowData.Clear();
                CustomQuoteList();
            }
        }
        #endregion

        #region 点击列表中的卖出按钮把值传递到平仓位置
        private void SalePrice_MouseLeftDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking a sell price only switches the open panel's direction to sell; the price
            // itself is not copied.
            jc_SellRadionBtn.IsChecked = true;
        }

        private void BuyPrice_MouseLeftDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking a buy price likewise only switches the open panel's direction to buy.
            jc_BuyRadionBtn.IsChecked = true;
        }
        #endregion

        private void CustomControlBind()
        {
            // Bound to the field collection itself, so later Add, replace and Clear calls show up
            // without rebinding.
            CustomControl.ItemsSource = CustomControlRowData;
        }

        /// <summary>
        /// 平仓区买卖方向复位，由选中的持仓重新决定
        /// </summary>
        private void ClearButtonStyle()
        {
            pc_BuyRadionBtn.IsChecked = false;
            pc_SellRadionBtn.IsChecked = false;
        }

        /// <summary>
        /// 选中行情：曲线换成该产品，建仓区选中该产品
        /// </summary>
        private void SelectQuoteProduct(string symbol)
        {
            // The symbol is stored before the curve is cleared and the product data is reloaded,
            // and only then is the open panel's product set.
            baseProduct = symbol;
            ClearCurve();
            ProductsData_Init();
            jc_Products.SelectedValue = symbol;
        }

        /// <summary>
        /// 行情变化时刷新建仓区和平仓区的价格
        /// </summary>
        private void RefreshPlacard()
        {
            // Runs on every tick, after positions have been rebound.
            H_PriceResultChange();
            Change_BuySellButtonPrice();
        }
    }
}
