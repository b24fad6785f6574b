/*
 * Handles the trader home window's alerts, its opening (jc_) and closing (pc_) order panels, and
 * its mid-price chart. Each incoming alert is checked against the current rule list and against a
 * per-rule count of remaining alerts, then added to the history and shown as a popup, a sound, or
 * both, with optional mail and WeChat sending on a worker thread. The order panels bind their
 * product lists from _placardProducts and keep the chosen symbols in code and poductCode.
 * Quote-change handlers and the refresh buttons recompute the price bounds through PriceHelper and
 * write them to labels on the UI thread. The two volatile flags let a manual refresh suppress tick
 * updates for its panel while it recomputes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Torravo.Client.Common.Util;
using Torravo.Client.Trader.Model;
using Torravo.Client.Trader.Util;
using Torravo.Client.Common.Model;
using System.Threading;
using System.Windows.Forms.DataVisualization.Charting;


namespace Torravo.Client.Trader.Views.Home
{
    /// <summary>
    /// HomeUI.xaml 的交互逻辑
    /// </summary>
    public partial class HomeUI : Window
    {
        /// <summary>
        /// Cleared by tradePrice_refreh while it recomputes the opening panel, so
        /// H_PriceResultChange skips ticks during that time; volatile so a read on any thread sees
        /// the latest write.
        /// </summary>
        private volatile bool openPriceTicksEnabled = true;
        /// <summary>
        /// The closing-panel counterpart: CurrentProductPrice_r clears it and
        /// Change_BuySellButtonPrice returns early while it is false.
        /// </summary>
        private volatile bool closePriceTicksEnabled = true;
        /// <summary>
        /// Symbol chosen in the opening panel, set by jc_Products_SelectionChanged; while null or
        /// empty, the opening tick handler and the refresh button do nothing.
        /// </summary>
        private string code;
        /// <summary>
        /// Symbol chosen in the closing panel, set by pc_Products_SelectionChanged and read by
        /// every closing-panel price method.
        /// </summary>
        private string poductCode;
        /// <summary>
        /// Symbol the chart follows; FillTechnicalMidData does nothing while it is empty or has no
        /// quote in PriceList.
        /// </summary>
        private string baseProduct;
        /// <summary>
        /// When true, the next FillTechnicalMidData that finds a quote adds the chart area and the
        /// "Middle" series, then sets this back to false so they are not added twice.
        /// </summary>
        private bool isAddSeries;

        /// <summary>
        /// Clicking a custom-price row whose Border.Tag holds a SubPriceResultObjectVO selects that
        /// row and switches the opening panel to sell. Any other sender or Tag is ignored.
        /// </summary>
        private void gridC_Click(object sender, MouseButtonEventArgs e)
        {
            Border p_Border = sender as Border;
            if (p_Border != null)
            {
                SubPriceResultObjectVO theSubPriceResultModel = p_Border.Tag as SubPriceResultObjectVO;
                if (theSubPriceResultModel == null) { return; }
                CustomControl_SelectPriceModel(theSubPriceResultModel);
                jc_SellRadionBtn.IsChecked = true;
            }
        }

        /// <summary>
        /// Same as gridC_Click, but it switches the opening panel to buy.
        /// </summary>
        private void gridP_Click(object sender, MouseButtonEventArgs e)
        {
            Border p_Border = sender as Border;
            if (p_Border != null)
            {
                SubPriceResultObjectVO theSubPriceResultModel = p_Border.Tag as SubPriceResultObjectVO;
                if (theSubPriceResultModel == null) { return; }
                CustomControl_SelectPriceModel(theSubPriceResultModel);
                jc_BuyRadionBtn.IsChecked = true;
            }
        }

        private void CustomControl_SelectPriceModel(SubPriceResultObjectVO theSubPriceResultObject)
        {
            // The row is found by its symbol, since rows join the panel as their quotes arrive and
            // need not stand in the order of the custom price list; -1 clears the selection.
            CustomControl.SelectedIndex = CustomControlRowData.ToList().FindIndex(x => x.StockSymbol == theSubPriceResultObject.StockSymbol);
        }

        /// <summary>
        /// 接收预警信息，处理预警信息3种方式的弹出
        /// </summary>
        /// <param name="msg"></param>
        private void vWarn_Handle(AlertResultObject msg)
        {
            //实体，防止DistinctWarn错误
            selectAlert = new AlertResultVO().DataProcess(msg);
            // The rule list is rebuilt on each alert, so LastTime below is written into a fresh
            // list. That list reaches dg_yjgl only in the branch that shows the alert.
            List<AlertResultObjectVO> lstModel = new AlertResultObjectVO().DataProcess();
            // The alert is matched to its rule by RuleId; ruleIndex is used both for the count
            // seed and for the product name in the alert text.
            int ruleIndex = lstModel.FindIndex(a => a.RuleId == selectAlert.RuleId);
            // An alert whose rule is no longer in the rule list, as one just deleted, has no row
            // to show and is dropped.
            if (ruleIndex < 0)
            {
                return;
            }
            if (!dictAlertResult.ContainsKey(selectAlert.RuleId))
            {
                // dictAlertResult is keyed by the rule's RuleId. It is seeded once with
                // FrequencyTimes, so a rule can raise at most that many alerts.
                dictAlertResult.Add(selectAlert.RuleId, lstModel[ruleIndex].FrequencyTimes);
            }
            // Set before the count check, so an alert over its cap still updates this list's time
            // even though the list is not rebound.
            lstModel[ruleIndex].LastTime = selectAlert.UpdateTime;
            // With FrequencyTimes 3 the count goes 3→2→1→0 over the first three alerts, and the
            // fourth and later ones skip this whole branch. A rule seeded with 0 or less never
            // shows an alert.
            if (dictAlertResult[selectAlert.RuleId] > 0)
            {
                dictAlertResult[selectAlert.RuleId] = dictAlertResult[selectAlert.RuleId] - 1;
                //预警数据
                selectAlert.SeqId = dg_yjls.Items.Count + 1;
                // alertResult holds the history that WarningHistory binds to dg_yjls, so the add
                // must come before that call.
                alertResult.Add(selectAlert);
                // Dispatcher.Invoke runs WarningHistory on the UI thread and waits for it to
                // finish before going on.
                dg_yjls.Dispatcher.Invoke(new Action(WarningHistory));//绑定预警历史
                this.dg_yjgl.Dispatcher.Invoke(new Action(() =>
                {
                    //预警管理
                    dg_yjgl.ItemsSource = null;
                    dg_yjgl.ItemsSource = lstModel;
                }));

                //不同预警显示方式区分
                string alertText = "预警 产品：" + lstModel[ruleIndex].AlertObject + " 当前价：" + selectAlert.Value + " 时间：" + selectAlert.UpdateTime + " 条件：" + selectAlert.Condition;
                // Prompt 1 is a popup, 2 is a sound and 3 is both (AlertResultVO), and 3 also goes
                // out by mail and/or WeChat where the alert asks for it. Any other value is still
                // recorded in history and still uses up one of the rule's alerts, but nothing is
                // shown.
                if (selectAlert.Prompt == 1 || selectAlert.Prompt == 3)
                {
                    // The popup is a window, so it is created and shown on the UI thread through
                    // the dispatcher.
                    this.Dispatcher.Invoke(new Action(() =>
                        {
                            CustomPopUp popup = new CustomPopUp(alertText, selectAlert);
                            popup.StartFadeOut();
                            popup.Show();
                            popup.StartWindowTimer();
                        }));
                }
                if (selectAlert.Prompt == 2 || selectAlert.Prompt == 3)
                {
                    // PlaySync blocks this thread until the sound ends, so for prompt 3 the
                    // sending below starts only afterwards.
                    WarnInfoVoice(selectAlert);
                }
                if (selectAlert.Prompt == 3)
                {
                    // Sending waits on the network, so it runs on a worker thread, with this alert
                    // kept apart from the next one that selectAlert will hold.
                    AlertResultVO alert = selectAlert;
                    System.Threading.Tasks.Task.Run(new Action(() =>
                    {
                        //1.获取未发送列表
                        List<AlertResultObject> alertObjectList = WarnInfoForMailWeChat.GetUnTransmitted();
                        //2.将未发送的加入到列表        
                        AlertResultObject model = new AlertResultObject(alert.SeqId, alert.Type, alert.UpdateTime, alert.Value, alert.Timer, alert.Condition, alert.RuleId);
                        alertObjectList.Add(model);
                        //3.发送
                        if (alert.IsEmail == "Y")
                        {
                            string status = WarnInfoForMailWeChat.SendMail(alertObjectList);
                            WarnInfoForMailWeChat.SaveMsgLog(alertObjectList, status);
                        } if (alert.IsWinXin == "Y")
                        {
                            string status = WarnInfoForMailWeChat.SendWeChat(alertObjectList);
                            WarnInfoForMailWeChat.SaveMsgLog(alertObjectList, status);
                        }
                    }));
                }
            }

        }

        /// <summary>
        /// 发出声音
        /// </summary>
        /// <param name="theAlertResultModel"></param>
        private void WarnInfoVoice(AlertResultVO theAlertResultModel)
        {
            // The sound file depends on the alert Type and is looked up under the process's
            // current directory, not the executable's folder. Any exception, including a missing
            // file, ends in the message box.
            try
            {
                System.Media.SoundPlayer outPlayer = new System.Media.SoundPlayer();
                if (theAlertResultModel.Type == "行情预警")//行情预警
                {
                    outPlayer.SoundLocation = System.IO.Directory.GetCurrentDirectory() + @"\Sound\PriceAlert.wav";
                }
                else if (theAlertResultModel.Type == "风险预警")//风险预警
                {
                    outPlayer.SoundLocation = System.IO.Directory.GetCurrentDirectory() + @"\Sound\RiskAlert.wav";
                }
                // Plays on the calling thread and returns only when the sound has finished.
                outPlayer.PlaySync();
            }
            catch
            {
                MessageBox.Show("未找到声音文件！");
            }
        }

        /// <summary>
        /// 绑定预警（产品）
        /// </summary>
        private void WarnDataBind()
        {
            // Reloads the rule list from AlertResultObjectVO.DataProcess and rebinds the alert
            // management grid.
            dg_yjgl.ItemsSource = null;
            AlertResultObjectVO obj = new AlertResultObjectVO();
            List<AlertResultObjectVO> lstModel = obj.DataProcess();
            dg_yjgl.ItemsSource = lstModel;
        }

        /// <summary>
        /// 初始化下单区时间类别Combox
        /// </summary>
        private void DDQData_Init()
        {
            // These strings are matched literally by jc_Categories_SelectionChanged, so a text
            // change here must be made there too.
            List<string> categoryListjc = new List<string>() { "市价单", 
                                                            "限价单",
                                                            "破位单"
                                                        };
            // Matched literally by pc_Categories_SelectionChanged.
            List<string> categoryListpc = new List<string>() { "市价单",
                                                             "止盈/止损单"
                                                        };
            this.jc_Categories.ItemsSource = categoryListjc;//时间类别
            this.pc_Categories.ItemsSource = categoryListpc;//时间类别
            // Setting SelectedIndex raises SelectionChanged, so both panels start on their
            // market-order view.
            this.jc_Categories.SelectedIndex = 0;
            this.pc_Categories.SelectedIndex = 0;
            List<string> lstSymbol = PriceList.Instance().GetSymbolList();//获取产品列表
            // The product lists are bound only once PriceList has symbols. Selecting index 0
            // raises the product selection handlers, which fill in the first product's prices.
            if (lstSymbol != null && lstSymbol.Count > 0)
            {

                ProductsData_Init();
                ProductsData_InitP();
                jc_Products.SelectedIndex = 0;//产品名称
                pc_Products.SelectedIndex = 0;//产品名称
            }
        }

        /// <summary>
        /// 拿到远端的
        /// </summary>
        private void LoadProductsData()
        {
            // Invoke waits until both product lists have been rebound on the UI thread.
            this.Dispatcher.Invoke(new Action(ProductsData_Reload));//重新下载产品并显示
        }

        /// <summary> 查询到的产品列表
        /// 初始化下单区产品列表
        /// </summary>
        private void ProductsData_Init()
        {
            List<string> lstSymbol = PriceList.Instance().GetSymbolList();
            if (lstSymbol != null && lstSymbol.Count > 0)
            {
                // With StockSymbol as SelectedValuePath, SelectedValue is the symbol that
                // jc_Products_SelectionChanged reads and ProductsC_Deployment restores.
                jc_Products.SelectedValuePath = "StockSymbol";//产品code
                jc_Products.DisplayMemberPath = "NameCN";//产品中文简称
                // The symbol list only decides whether to bind. The items are a fresh copy of the
                // quoted products, so rebinding picks up products quoted since. Both product lists
                // are filled from the same source.
                jc_Products.ItemsSource = _placardProducts.ToList();//产品名称**
            }
        }
        /// <summary>
        /// 重新绑定建仓和平仓的产品列表，各自保留选中的产品
        /// </summary>
        private void ProductsData_Reload()
        {
            // The handlers ignore their arguments, so nulls are passed.
            ProductsC_Deployment(null, null);
            ProductsC_DeploymentP(null, null);
        }

        /// <summary> 查询到的产品列表
        /// 初始化下单区产品列表
        /// </summary>
        private void ProductsData_InitP()
        {
            List<string> lstSymbol = PriceList.Instance().GetSymbolList();
            if (lstSymbol != null && lstSymbol.Count > 0)
            {
                // Same binding as ProductsData_Init, so pc_Products.SelectedValue is also the
                // symbol.
                pc_Products.SelectedValuePath = "StockSymbol";//产品code
                pc_Products.DisplayMemberPath = "NameCN";//产品中文简称
                pc_Products.ItemsSource = _placardProducts.ToList();//产品名称**
            }
        }

        /// <summary>
        /// The buy and sell captions are reset on every change, so leaving the breakout type
        /// restores 买入/卖出. A category not listed below leaves the panels as they were.
        /// </summary>
        private void jc_Categories_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string categoryName = jc_Categories.SelectedItem.ToString();
            jc_BuyRadionBtn.Content = "买入";
            jc_SellRadionBtn.Content = "卖出";
            switch (categoryName)
            {
                case "市价单":
                    jc_shijia.Visibility = Visibility.Visible;//市价设置可见
                    jc_xianjia.Visibility = Visibility.Collapsed;//限价设置不可见
                    jc_trace.Visibility = Visibility.Collapsed;//追涨设置不可见
                    break;
                case "限价单":
                    jc_xianjia.Visibility = Visibility.Visible;//限价设置可见
                    jc_shijia.Visibility = Visibility.Collapsed;//市价设置不可见
                    jc_trace.Visibility = Visibility.Collapsed;//追涨设置不可见
                    break;
                case "破位单":
                    jc_BuyRadionBtn.Content = "追涨";
                    jc_SellRadionBtn.Content = "追跌";
                    jc_trace.Visibility = Visibility.Visible;//追涨设置可见
                    jc_xianjia.Visibility = Visibility.Collapsed;//限价设置不可见
                    jc_shijia.Visibility = Visibility.Collapsed;//市价设置不可见
                    break;
            }
        }

        /// <summary>
        /// Rebinding with a new list drops the selection, so the selected symbol is saved first and
        /// set back afterwards.
        /// </summary>
        private void ProductsC_Deployment(object sender, EventArgs e)
        {
            Object selectmodel = jc_Products.SelectedValue;//重新拿比对    
            ProductsData_Init();
            if (selectmodel != null)
            {
                jc_Products.SelectedValue = selectmodel;
            }
        }

        /// <summary>
        /// 绑定左下的产品规则，
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void jc_Products_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A negative index, as after the list is cleared, leaves code and the labels
            // unchanged.
            if (jc_Products.SelectedIndex >= 0)
            {
                // Appending "" turns a null SelectedValue into an empty string, which the check
                // below rejects.
                string strSymbol = jc_Products.SelectedValue + "";//产品名称
                if (!String.IsNullOrEmpty(strSymbol))
                {
                    code = strSymbol;//储存当前产品符号
                    // The order quantity goes back to 1 on every product change and on every
                    // refresh.
                    this.jc_Count.Number = "1";
                    Torravo.Client.Common.Model.SubPriceResultObject oPrice = PriceList.Instance().GetPrice(code);//根据产品名称获取商品数据
                    if (oPrice != null)
                    {
                        float tmpPrice = 0;
                        float restrictPrice = 0;//限价
                        float stopGainPrice = 0;//止盈
                        float stopLossPrice = 0;//止损
                        float upDownPrice = 0;//追涨价
                        PriceHelper.PriceCondition cond = PriceHelper.PriceCondition.GreaterThan;

                        // The side picks the price to show: buy uses the quote's Buy price with a
                        // rising breakout, sell uses Sell with a falling one.
                        Boolean isBuySell = jc_BuyRadionBtn.IsChecked.Value;
                        float displayPrice = 0;
                        string pricePrefix = "";
                        string stopGainPrefix = "";
                        string stopLossPrefix = "";
                        string tracePricePrefix = "";
                        EBuySell theBuySell;
                        EUpDown upOrDown;
                        if (isBuySell)
                        {
                            theBuySell = EBuySell.Buy;
                            upOrDown = EUpDown.Up;
                            displayPrice = oPrice.Buy;//根据产品名称获取商品数据的价格（买价）
                            pricePrefix = "≤";
                            tracePricePrefix = "≥";
                            jc_tracePriceName.Content = "追涨价";
                        }
                        else
                        {
                            theBuySell = EBuySell.Sell;
                            upOrDown = EUpDown.Down;
                            displayPrice = oPrice.Sell;
                            pricePrefix = "≥";
                            tracePricePrefix = "≤";
                            jc_tracePriceName.Content = "追跌价";
                        }
                        // The maximum quantity depends on the symbol, the quote's MaxQty, the
                        // selected account and the side's price, and is shown as an upper bound.
                        lbl_openLimitQty.Content = "≤" + PriceHelper.GetMaxOrderQty(code, oPrice.MaxQty, selectedAccount, displayPrice);       //限价开仓－可下数量                      
                        // tmpPrice stays 0 as the price given to PriceHelper. The limit bound it
                        // returns is then the base for the stop-gain and stop-loss checks.
                        PriceHelper.CheckOpenLimitPrice(code, theBuySell, tmpPrice, oPrice.Buy, oPrice.Sell, out cond, out restrictPrice);
                        // cond is overwritten by each check, so each prefix test reads the result
                        // of the call just before it.
                        PriceHelper.CheckOpenStopGainPrice(code, theBuySell, tmpPrice, restrictPrice, out cond, out stopGainPrice);
                        if (cond == PriceHelper.PriceCondition.GreaterThan)
                        {
                            stopGainPrefix = "≥";
                        }
                        else
                        {
                            stopGainPrefix = "≤";
                        }
                        PriceHelper.CheckOpenStopLossPrice(code, theBuySell, tmpPrice, restrictPrice, out cond, out stopLossPrice);
                        if (cond == PriceHelper.PriceCondition.GreaterThan)
                        {
                            stopLossPrefix = "≥";
                        }
                        else
                        {
                            stopLossPrefix = "≤";
                        }
                        PriceHelper.CheckTracePrice(code, upOrDown, tmpPrice, oPrice.Buy, oPrice.Sell, out cond, out upDownPrice);
                        // Of these results, only the breakout price is written here, through a new
                        // thread that hands the label update back to the dispatcher.
                        Thread thr = new Thread(
                            delegate()
                            {
                                this.Dispatcher.Invoke(new Action(delegate
                                {
                                    jc_dyTracePrice.Content = tracePricePrefix + upDownPrice;
                                }));
                            });
                        thr.Start();
                    }
                }
            }
        }

        private void tradePrice_refreh(object sender, RoutedEventArgs e)
        {
            // With no product chosen there is nothing to recompute.
            if (string.IsNullOrEmpty(code))
            {
                return;
            }

            // Ticks that arrive while the panel is recomputed are skipped. The flag is set back as
            // soon as the synchronous recompute returns.
            openPriceTicksEnabled = false;
            jc_Products_SelectionChanged(null, null);
            openPriceTicksEnabled = true;
        }

        /// <summary>
        /// 行情变化时更新开仓价格
        /// </summary>
        private void H_PriceResultChange()
        {
            if (!openPriceTicksEnabled)
            {
                return;
            }
            // No quotes yet or no product chosen: nothing to update.
            if (_listSubPriceResult.Count == 0 || string.IsNullOrEmpty(code))
            {
                return;
            }
            // Only a symbol still in PriceList's symbol list is updated; the quote is fetched
            // before that check.
            int symbolIndex = PriceList.Instance().GetSymbolList().IndexOf(code);
            Torravo.Client.Common.Model.SubPriceResultObject curSubPriceResult = PriceList.Instance().GetPrice(code);
            if (symbolIndex >= 0)
            {
                // The worker thread hands all label work to the UI thread. Inside it, the
                // Dispatcher.Invoke calls of the two helpers run directly because they are already
                // on that thread.
                Thread thr = new Thread(
                    delegate()
                    {
                        this.Dispatcher.Invoke(new Action(delegate
                        {
                            bool buyorsell = jc_BuyRadionBtn.IsChecked.Value;
                            if (buyorsell)
                            {
                                // This raw price is overwritten right after by
                                // StopGainMarketPriceP with the prefixed limit bound.
                                jc_tradePrice.Content = curSubPriceResult.Buy;
                            }
                            else
                            {
                                jc_tradePrice.Content = curSubPriceResult.Sell;
                            }
                            StopGainMarketPriceP(buyorsell);
                            StopGainTracePrice(buyorsell);
                        }));
                    });
                thr.Start();
            }
        }

        /// <summary>
        /// Computes the opening limit-price bound for one side and shows it with its prefix in
        /// jc_tradePrice and pc_dyOpenPrice, beside the stop bounds and the side's market price.
        /// For example, a buy with restrictPrice 3520 shows "≤3520".
        /// </summary>
        private void StopGainMarketPriceP(bool buyorsell)
        {
            float tmpPrice = 0;
            float restrictPrice = 0;//限价
            float stopGainPrice = 0;//止盈
            float stopLossPrice = 0;//止损
            string pricePrefix = "";
            string stopGainPrefix = "";
            string stopLossPrefix = "";
            PriceHelper.PriceCondition condition = PriceHelper.PriceCondition.GreaterThan;
            float marketPrice = 0;
            EBuySell theBuySell;
            Torravo.Client.Common.Model.SubPriceResultObject quote = PriceList.Instance().GetPrice(code);
            //买:true,卖:false
            if (buyorsell)
            {
                theBuySell = EBuySell.Buy;
                //当前市价
                marketPrice = quote.Buy;//根据产品名称获取商品数据的价格（买价）--单边报价
                pricePrefix = "≤";
            }
            else
            {
                theBuySell = EBuySell.Sell;
                marketPrice = quote.Sell;
                pricePrefix = "≥";
            }
            //获取止盈止损最低价的信息
            PriceHelper.CheckOpenLimitPrice(code, theBuySell, tmpPrice, quote.Buy, quote.Sell, out condition, out restrictPrice);
            //获取止盈止损信息
            PriceHelper.CheckOpenStopGainPrice(code, theBuySell, tmpPrice, pc_openLimitPrice.Number, out condition, out stopGainPrice);
            // The prefix follows the condition PriceHelper returned: GreaterThan gives "≥",
            // anything else gives "≤".
            if (condition == PriceHelper.PriceCondition.GreaterThan)
            {
                stopGainPrefix = "≥";
            }
            else
            {
                stopGainPrefix = "≤";
            }
            PriceHelper.CheckOpenStopLossPrice(code, theBuySell, tmpPrice, pc_openLimitPrice.Number, out condition, out stopLossPrice);
            if (condition == PriceHelper.PriceCondition.GreaterThan)
            {
                stopLossPrefix = "≥";
            }
            else
            {
                stopLossPrefix = "≤";
            }
            jc_tradePrice.Dispatcher.Invoke(new Action(delegate
            {
                jc_tradePrice.Content = pricePrefix + restrictPrice;
                // Both market labels show the side's price, coloured by that side's colour from
                // the quote.
                jc_MarketPrice1.Content = marketPrice;
                SetCurrentTradPriceColor(buyorsell ? quote.BuyColor : quote.SellColor, jc_MarketPrice1);
                jc_MarketPrice2.Content = marketPrice;
                SetCurrentTradPriceColor(buyorsell ? quote.BuyColor : quote.SellColor, jc_MarketPrice2);
                pc_dyOpenPrice.Content = pricePrefix + restrictPrice;
                pc_dyOpenStopGainPrice.Content = stopGainPrefix + stopGainPrice;
                pc_dyOpenStopLossPrice.Content = stopLossPrefix + stopLossPrice;
            }));
        }

        /// <summary>
        /// 限价行情价格
        /// </summary>
        /// <param name="buyorsell"></param>
        private void StopGainTracePrice(bool buyorsell)
        {
            // Breakout price only: a buy asks for a rise and is shown as "≥price", a sell as
            // "≤price".
            float tmpPrice = 0;
            float restrictPrice = 0;//限价
            PriceHelper.PriceCondition condition = PriceHelper.PriceCondition.GreaterThan;
            EUpDown upOrDown;
            Torravo.Client.Common.Model.SubPriceResultObject quote = PriceList.Instance().GetPrice(code);
            string tracePricePrefix = "";
            //买:true,卖:false
            if (buyorsell)
            {
                upOrDown = EUpDown.Up;
                tracePricePrefix = "≥";
            }
            else
            {
                upOrDown = EUpDown.Down;
                tracePricePrefix = "≤";
            }
            //获取追涨追跌最高价的信息
            PriceHelper.CheckTracePrice(code, upOrDown, tmpPrice, quote.Buy, quote.Sell, out condition, out restrictPrice);
            jc_dyTracePrice.Dispatcher.Invoke(new Action(delegate
            {
                jc_dyTracePrice.Content = tracePricePrefix + restrictPrice;
            }));
        }

        /// <summary>
        /// 根据涨跌设置价格颜色
        /// </summary>
        private void SetCurrentTradPriceColor(Torravo.Client.Common.Model.SubPriceResultObject.PriceColor priceColor, Label priceLabel)
        {
            // A null label is ignored, so callers may pass a label that is not there.
            if (priceLabel == null)
            {
                return;
            }
            SolidColorBrush brush = new SolidColorBrush();
            Color color = new Color();
            // Only Red and Green are mapped. Any other value keeps the default Color, whose
            // channels are all zero, so the text becomes transparent.
            switch (priceColor)
            {
                case Torravo.Client.Common.Model.SubPriceResultObject.PriceColor.Red:
                    color = Colors.Red;
                    break;
                case Torravo.Client.Common.Model.SubPriceResultObject.PriceColor.Green:
                    color = Colors.Green;
                    break;
            }
            brush.Color = color;
            priceLabel.Foreground = brush;
        }

        private void pc_Categories_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The strings must match those in DDQData_Init; any other category leaves both panels
            // as they were.
            string categoryName = pc_Categories.SelectedItem.ToString();
            switch (categoryName)
            {
                case "市价单":
                    pc_shijia.Visibility = Visibility.Visible;//市价设置可见
                    pc_xianjia.Visibility = Visibility.Collapsed;//限价设置不可见
                    break;
                case "止盈/止损单":
                    pc_xianjia.Visibility = Visibility.Visible;//限价设置可见
                    pc_shijia.Visibility = Visibility.Collapsed;//市价设置不可见
                    break;
            }
        }

        private void ProductsC_DeploymentP(object sender, EventArgs e)
        {
            // Same save-and-restore as ProductsC_Deployment, for the closing panel's list.
            Object selectmodel = pc_Products.SelectedValue;//重新拿比对    
            ProductsData_InitP();
            if (selectmodel != null)
            {
                pc_Products.SelectedValue = selectmodel;
            }
        }

        /// <summary>
        /// 绑定左下的产品规则，
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pc_Products_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (pc_Products.SelectedIndex >= 0)
            {
                // The closing panel reads the symbol from the item itself. An item that is not a
                // ProductObjectVO stops the handler.
                ProductObjectVO productObjModel = pc_Products.SelectedItem as ProductObjectVO;//产品名称
                if (productObjModel == null)
                {
                    return;
                }
                string strSymbol = productObjModel.StockSymbol;//产品名称
                if (!String.IsNullOrEmpty(strSymbol))
                {
                    poductCode = strSymbol;//储存当前产品符号
                    Torravo.Client.Common.Model.SubPriceResultObject oPrice = PriceList.Instance().GetPrice(poductCode);//根据产品名称获取商品数据
                    if (oPrice != null)
                    {
                        // The side defaults to buy, and only sell switches the price and the
                        // direction given to PriceHelper.
                        Boolean isBuy = pc_BuyRadionBtn.IsChecked.Value;
                        float displayPrice = oPrice.Buy;//当前市价默认买
                        EBuySell cond = EBuySell.Buy;
                        PriceHelper.PriceCondition condition = PriceHelper.PriceCondition.GreaterThan;
                        float stopGainPrice = 0;
                        float stopLossPrice = 0;
                        if (!isBuy)
                        {
                            displayPrice = oPrice.Sell;
                            cond = EBuySell.Sell;
                        }
                        // Both close checks are given 0 as the price. The condition they return is
                        // overwritten and not used here.
                        PriceHelper.CheckCloseStopGainPrice(poductCode, cond, 0f, oPrice.Buy, oPrice.Sell, out condition, out stopGainPrice);
                        PriceHelper.CheckCloseStopLossPrice(poductCode, cond, 0f, oPrice.Buy, oPrice.Sell, out condition, out stopLossPrice);
                        // The stop labels are written here without prefixes, then
                        // StopGainPrice_Change rewrites them with the side's prefixes.
                        this.Dispatcher.Invoke(new Action(delegate
                        {
                            pc_MarketPrice.Content = displayPrice;
                            pc_firstSLLabel.Content = stopGainPrice;
                            pc_firstLossSLLabel.Content = stopLossPrice;
                            // The given-price label starts as a copy of the current market price.
                            pc_Price.Content = pc_MarketPrice.Content;
                        }));
                        StopGainPrice_Change();//更新
                    }
                }
            }
        }

        private void CurrentProductPrice_r(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(poductCode))
            {
                return;
            }

            // Skips Change_BuySellButtonPrice ticks during the manual recompute, like
            // tradePrice_refreh does for the opening panel.
            closePriceTicksEnabled = false;
            pc_Products_SelectionChanged(null, null);
            closePriceTicksEnabled = true;
        }

        /// <summary>
        /// 指定价格，根据BS进行更新
        /// </summary>
        private void Change_BuySellButtonPrice()
        {
            if (!closePriceTicksEnabled)
            {
                return;
            }
            if (_listSubPriceResult.Count == 0 || string.IsNullOrEmpty(poductCode))
            {
                return;
            }
            Boolean isBy = true;//买卖
            // The radio button is read through its dispatcher so this method can run on any
            // thread.
            pc_BuyRadionBtn.Dispatcher.Invoke(new Action(delegate
            {
                isBy = pc_BuyRadionBtn.IsChecked.Value;
            }));//，为了及时更新界面产品的买卖状态。
            // Only a symbol still in the symbol list is updated.
            int symbolIndex = PriceList.Instance().GetSymbolList().IndexOf(poductCode);
            Torravo.Client.Common.Model.SubPriceResultObject subprice = PriceList.Instance().GetPrice(poductCode);//根据序号取出相应的列
            if (symbolIndex >= 0)
            {
                // Buy by default; sell takes the Sell price and the Sell colour.
                float marletPrice = subprice.Buy;
                Torravo.Client.Common.Model.SubPriceResultObject.PriceColor priceColor = subprice.BuyColor;
                if (!isBy)
                {
                    marletPrice = subprice.Sell;
                    priceColor = subprice.SellColor;
                }
                pc_MarketPrice.Dispatcher.Invoke(new Action(delegate //为了及时更新界面产品的买卖状态;
                {
                    pc_MarketPrice.Content = marletPrice;
                    SetCurrentTradPriceColor(priceColor, pc_MarketPrice);
                }));
                // The stop bounds are recomputed on every tick that gets this far, not just on
                // product changes.
                StopGainPrice_Change();//更新
            }
        }

        /// <summary>
        /// 指定价格，根据BS进行更新
        /// 根据买卖switch更新价格label
        /// </summary>
        private void StopGainPrice_Change()
        {
            Torravo.Client.Common.Model.SubPriceResultObject oPrice = PriceList.Instance().GetPrice(poductCode);//根据产品名称获取商品数据
            if (oPrice == null)
            {
                return;
            }
            // Read through the dispatcher, as in Change_BuySellButtonPrice.
            Boolean isBy = true;//买卖
            pc_BuyRadionBtn.Dispatcher.Invoke(new Action(delegate
            {
                isBy = pc_BuyRadionBtn.IsChecked.Value;
            }));
            EBuySell cond = EBuySell.Buy;
            PriceHelper.PriceCondition condition = PriceHelper.PriceCondition.GreaterThan;
            // The prefixes follow the side only, not PriceHelper's condition: buy shows gain "≤"
            // and loss "≥", sell the reverse.
            string stopGainPrefix = "≤";
            string stopLossPrefix = "≥";
            float stopGainPrice = 0;
            float stopLossPrice = 0;
            if (!isBy)
            {
                cond = EBuySell.Sell;
                stopGainPrefix = "≥";
                stopLossPrefix = "≤";
            }
            // Both bounds come from the current two-sided quote with 0 as the given price.
            PriceHelper.CheckCloseStopGainPrice(poductCode, cond, 0f, oPrice.Buy, oPrice.Sell, out condition, out stopGainPrice);
            PriceHelper.CheckCloseStopLossPrice(poductCode, cond, 0f, oPrice.Buy, oPrice.Sell, out condition, out stopLossPrice);
            this.Dispatcher.Invoke(new Action(delegate
            {
                pc_firstSLLabel.Content = stopGainPrefix + stopGainPrice;//止盈
                pc_firstLossSLLabel.Content = stopLossPrefix + stopLossPrice;//止损   
            }));
        }

        private void H_SymbolPriceResultChange()
        {
            // Shows the product name and refills the curve on the UI thread.
            this.Dispatcher.Invoke(new Action(this.Params_Init));
        }

        private void InitChart()
        {
            // The columns are added each time, so a second call would try to add columns the
            // DataTable already has, which it rejects.
            BuildTechnicalMidDataTable();
            FillTechnicalMidData();
            this.chart1.DataSource = dt;
            this.chart1.DataBind();
        }


        /// <summary>
        /// 选中产品的名称和曲线
        /// </summary>
        private void Params_Init()
        {
            ShowProductName();
            FillTechnicalMidData();
        }

        /// <summary>
        /// 选中产品有报价时填充曲线；换产品后先重建曲线区和序列
        /// </summary>
        private void FillTechnicalMidData()
        {
            // Nothing is drawn until a chart product is set and PriceList has a quote for it.
            if (string.IsNullOrEmpty(baseProduct) || PriceList.Instance().GetPrice(baseProduct) == null)
            {
                return;
            }
            if (isAddSeries)
            {
                // Chart areas and series are named collections that reject a repeated name, which
                // is why isAddSeries guards this block.
                chart1.ChartAreas.Add("ChartArea1");
                Series series = chart1.Series.Add("Middle");
                series.ChartType = SeriesChartType.Line;
                // X and Y are read from dt's "Time" and "Middle" columns, created by
                // BuildTechnicalMidDataTable.
                series.XValueMember = "Time";
                series.YValueMembers = "Middle";
                chart1.DataSource = dt;
                isAddSeries = false;
            }
            // Runs on every call that passes the checks, whether or not the series was just added.
            QuotingCurve();
        }

        private void BuildTechnicalMidDataTable()
        {
            // Columns added by name alone have type string. The names must match the series' value
            // members set in FillTechnicalMidData.
            this.dt.Columns.Add("Middle");
            this.dt.Columns.Add("Time");
        }
    }
}
