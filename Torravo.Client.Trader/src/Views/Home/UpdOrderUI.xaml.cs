/*
 * Dialog for changing the price and quantity of a pending order held in OrderBook, which must be
 * set before the window loads. On load it subscribes to live quotes and fills its fields by the
 * order's deal type; each quote for the order's symbol recomputes an allowed price limit and its
 * direction into openPrice/openCondition and, for stop-position orders, stopPrice/stopCondition.
 * The submit handler checks the entered prices against those fields before sending one change
 * request, or two for a stop-position order.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Util;
using Torravo.Client.Trader.Util;
using Torravo.Client.Common.Service;
using Torravo.Client.Trader.Model;

namespace Torravo.Client.Trader.Views.Home
{
	/// <summary>
	/// UpdOrderUI.xaml 的交互逻辑
	/// </summary>
	public partial class UpdOrderUI : Window
	{
		public OrderBooksResultObjectVO OrderBook
		{
			get;
			set;
		}

		public UpdOrderUI()
		{
			InitializeComponent();

			// Until a quote arrives both limits are "≥ 0"; submitting is blocked anyway while no
			// quote is stored for the symbol.
			this.openPrice = 0;
			this.openCondition = PriceHelper.PriceCondition.Ge;
			this.stopPrice = 0;
			this.stopCondition = PriceHelper.PriceCondition.Ge;
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// Every quote from the service runs this handler until the window closes. The limits
			// are first set from the stored quote of the symbol, so they do not wait for its next
			// tick.
			DDSService.Instance().OnSubPriceResult1 += new DDSService.SubPriceResult1(PriceList_OnPriceWatchResult);
			// Removing a new delegate instance works because delegates compare equal by target and
			// method, so this detaches the handler added above.
			this.Closed += delegate { DDSService.Instance().OnSubPriceResult1 -= new DDSService.SubPriceResult1(PriceList_OnPriceWatchResult); };
			SubPriceResultObject lastPrice = PriceList.Instance().GetPrice(OrderBook.RawOrder.StockSymbol);
			if (lastPrice != null)
			{
				PriceList_OnPriceWatchResult(lastPrice);
			}

			OrderBookObject ob = OrderBook.RawOrder;
			numQty.IsEnabled = true;

			// Only stop-position orders have a second price row, so the window is made taller to
			// show it.
			if (ob.DealType != EDealType.StopPosition)
			{
				this.panelPrice1.Visibility = System.Windows.Visibility.Collapsed;
				this.Height = 260;
			}
			else
			{
				this.panelPrice1.Visibility = System.Windows.Visibility.Visible;
				this.Height = 340;
			}

			//数据绑定
			txtName.Text = OrderBook.Name;
			// Replaced below by the stop price for the three close-stop deal types.
			numLimitPrice.Number = float.Parse(OrderBook.DelegatePrice.ToString());
			numQty.Number = OrderBook.Number.ToString();

			//显示价格
			if (ob.DealType == EDealType.CloseStopGain)
			{
				this.txtPrice.Content = "平仓止盈价";
				this.numLimitPrice.Number = ob.StopGainPrice;
			}
			else if (ob.DealType == EDealType.CloseStopLoss)
			{
				this.txtPrice.Content = "平仓止损价";
				this.numLimitPrice.Number = ob.StopLossPrice;
			}
			else if (ob.DealType == EDealType.StopPosition)
			{
				this.txtPrice.Content = "平仓止盈价";
				this.numLimitPrice.Number = ob.StopGainPrice;
				this.txtPrice1.Content = "平仓止损价";
				this.numLimitPrice1.Number = ob.StopLossPrice;
			}

			//不能改手数
			if (ob.OpenClose == EOpenClose.Close)
			{
				this.numQty.IsEnabled = false;
			}
		}

		//行情过滤
		private void PriceList_OnPriceWatchResult(SubPriceResultObject price)
		{
			//不是该股不处理
			if (price.StockSymbol != this.OrderBook.RawOrder.StockSymbol)
			{
				return;
			}
			// An update carries only the fields that changed; the stored quote has it merged in.
			price = PriceList.Instance().GetPrice(price.StockSymbol) ?? price;

			string priceName = "";
			string pricePrefix = "";

			string priceName1 = "";
			string pricePrefix1 = "";

			OrderBookObject ob = OrderBook.RawOrder;
			// A deal type not listed here leaves the previous limit and direction in place.
			switch (ob.DealType)
			{
				case EDealType.OpenPosition:
					{
						priceName = "建仓委托价";
						PriceHelper.CheckOpenLimitPrice(ob.StockSymbol, ob.BuySell, 0, price.Buy, price.Sell, out this.openCondition, out this.openPrice);
					}
					break;
				case EDealType.CloseStopGain:
					{
						priceName = "平仓止盈价";
						PriceHelper.CheckCloseStopGainPrice(ob.StockSymbol, ob.BuySell, 0, price.Buy, price.Sell, out this.openCondition, out this.openPrice);
					}
					break;
				case EDealType.CloseStopLoss:
					{
						priceName = "平仓止损价";
						PriceHelper.CheckCloseStopLossPrice(ob.StockSymbol, ob.BuySell, 0, price.Buy, price.Sell, out this.openCondition, out this.openPrice);
					}
					break;
				// For this type the gain limit goes into the open fields and the loss limit into
				// the stop fields, matching the two price boxes.
				case EDealType.StopPosition:
					{
						priceName = "平仓止盈价";
						PriceHelper.CheckCloseStopGainPrice(ob.StockSymbol, ob.BuySell, 0, price.Buy, price.Sell, out this.openCondition, out this.openPrice);

						priceName1 = "平仓止损价";
						PriceHelper.CheckCloseStopLossPrice(ob.StockSymbol, ob.BuySell, 0, price.Buy, price.Sell, out this.stopCondition, out this.stopPrice);
					}
					break;
			}

			// A Ge direction means the entered price must be at least the limit; the label prefix
			// shows that rule.
			if (this.openCondition == PriceHelper.PriceCondition.Ge)
			{
				pricePrefix = "≥";
			}
			else
			{
				pricePrefix = "≤";
			}

			if (this.stopCondition == PriceHelper.PriceCondition.Ge)
			{
				pricePrefix1 = "≥";
			}
			else
			{
				pricePrefix1 = "≤";
			}

			// Invoke runs the label updates on the window's UI thread and waits for them, so it
			// works whichever thread raises the quote event; for non-stop orders the second row
			// gets an empty name and "≥0".
			this.txtRestrictPrice.Dispatcher.Invoke(new Action(delegate()
			{
				this.txtPrice.Content = priceName;
				this.txtRestrictPrice.Content = pricePrefix + this.openPrice;

				this.txtPrice1.Content = priceName1;
				this.txtRestrictPrice1.Content = pricePrefix1 + this.stopPrice;
			}));
		}

		#region 事件
		//提交
		private void btnUpd_Click(object sender, RoutedEventArgs e)
		{
			OrderBookObject ob = OrderBook.RawOrder;

			float price = 0;
			float price1 = 0;
			int qty = 0;

			//检测数据
			if (string.IsNullOrEmpty(numQty.Number))
			{
				MessageBox.Show("您还未输入手数！", "更新提示");
				return;
			}

			price = this.numLimitPrice.Number;
			price1 = this.numLimitPrice1.Number;
			qty = int.Parse(numQty.Number);

			if (qty <= 0)
			{
				MessageBox.Show("请输入正确的手数！", "更新提示");
				return;
			}

			//提交前价格验证
			// Without any quote for the symbol there is no limit yet to check the price against.
			if (PriceList.Instance().GetPrice(ob.StockSymbol) == null)
			{
				MessageBox.Show("暂无行情，请稍后再试！", "更新提示");
				return;
			}
			// Example: openPrice 10.5 with Ge rejects an entered 10.4 and accepts 10.5; with Le it
			// rejects 10.6.
			if (this.openCondition == PriceHelper.PriceCondition.Ge)
			{
				if (price < this.openPrice)
				{
					MessageBox.Show("请调整委托价！", "更新提示");
					return;
				}
			}
			else
			{
				if (price > this.openPrice)
				{
					MessageBox.Show("请调整委托价！", "更新提示");
					return;
				}
			}

			// The second price is checked only for stop-position orders, whose loss price sits in
			// the second box.
			if (ob.DealType == EDealType.StopPosition)
			{
				if (this.stopCondition == PriceHelper.PriceCondition.Ge)
				{
					if (price1 < this.stopPrice)
					{
						MessageBox.Show("请调整委托价！", "更新提示");
						return;
					}
				}
				else
				{
					if (price1 > this.stopPrice)
					{
						MessageBox.Show("请调整委托价！", "更新提示");
						return;
					}
				}
			}

			//建仓验证
			if (ob.OpenClose == EOpenClose.Open)
			{
				if (!PriceHelper.CheckSymbolOpenQty(ob.StockSymbol, qty))
				{
					int maxQty = PriceHelper.GetSymbolMaxQty(ob.StockSymbol);
					MessageBox.Show("建仓数超过最大范围，最多可建仓" + maxQty + "手", "更新提示");
					return;
				}
			}
			else
			{
				//平仓已经在下单时判断，无需此步
			}

			//提交请求
			if (ob.DealType != EDealType.StopPosition)
			{
				OrderBooks.Instance().ChangeOrder(AppInfo.Instance().Login.Username, AppInfo.Instance().Login.Password,
						 AppInfo.Instance().LoginResult.SessionKey, ob.OrderNumber, price, qty);
			}
			else
			{
				OrderBooks.Instance().ChangeOrder(AppInfo.Instance().Login.Username, AppInfo.Instance().Login.Password,
						 AppInfo.Instance().LoginResult.SessionKey, ob.StopGainOrderNumber, price, qty);
				OrderBooks.Instance().ChangeOrder(AppInfo.Instance().Login.Username, AppInfo.Instance().Login.Password,
						 AppInfo.Instance().LoginResult.SessionKey, ob.StopLossOrderNumber, price1, qty);
			}

			// The window closes right after the requests are sent; their results are not read
			// here.
			this.Close();
		}

		//关闭
		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}
		#endregion

		#region Var
		/// <summary>
		/// Written by the quote handler and read by the submit handler, so a limit can change
		/// between a quote and a click.
		/// </summary>
		private float openPrice;
		private PriceHelper.PriceCondition openCondition;

		private float stopPrice;
		private PriceHelper.PriceCondition stopCondition;
		#endregion		  
	}
}
