/*
 * Turns raw holding-detail records into display rows for a positions grid, taking each row's name
 * and current price from the shared quote list and its average price and floating profit or loss
 * from the shared position list. DataProcess is the only method; each output row is a fresh
 * instance of this same class with only its properties filled. Price fields are typed object and
 * get either formatted values or a plain zero, depending on whether a quote or position was found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Util;
using Torravo.Client.Trader.Util;

namespace Torravo.Client.Trader.Model
{
	public class HoldDetailGroupObjectVO
	{
		#region Properties
		public string ClinchDeal { get; set; }
		public string Product { set; get; }
		public string Name { set; get; }
		public string BuySell { set; get; }
		public int HoldQty { set; get; }
		public object HoldPrice { set; get; }
		public object NowPrice { set; get; }
		public object AvgPrice { set; get; }
		public object FloatingProfit { set; get; }
		public string InternalId { get; set; }
		public string CreateTime { get; set; }
		#endregion

		/// <summary>
		/// Made anew by each DataProcess call, so a second call on the same instance holds only its
		/// own rows.
		/// </summary>
		List<HoldDetailGroupObjectVO> lstModelVO = new List<HoldDetailGroupObjectVO>();
		#region Methods

		/// <summary>
		/// Returns null, not an empty list, when the input is null or empty, so callers must check
		/// for null.
		/// </summary>
		public List<HoldDetailGroupObjectVO> DataProcess(List<HoldDetailGroupObject> lstModel)
		{
			HoldDetailGroupObjectVO vo = null;
			SubPriceResultObject price = null;
			float floatProfitLoss = 0;
			if (null == lstModel || lstModel.Count <= 0)
				return null;
			lstModelVO = new List<HoldDetailGroupObjectVO>();
			for (int i = 0; i < lstModel.Count; i++)
			{
				vo = new HoldDetailGroupObjectVO();
				vo.ClinchDeal = lstModel[i].TranscationNumber;
				vo.Product = lstModel[i].StockSymbol;
				vo.InternalId = lstModel[i].InternalId;
				vo.CreateTime = lstModel[i].CreateTime;
				// With no quote the name stays null and the current price becomes the string "0".
				price = PriceList.Instance().GetPrice(lstModel[i].StockSymbol);
				vo.Name = price == null ? null : price.NameCN;
				// A buy holding is valued at the quote's Sell side and a sell holding at its Buy
				// side, each formatted with the quote's own decimal count.
				if (lstModel[i].BuySell == EBuySell.Buy)
				{
					vo.BuySell = "买入";
					vo.NowPrice = price == null ? "0" : Util.Common.FormatToPrice(price.Sell, price == null ? 0 : price.DecimalNum);
				}
				else
				{
					vo.BuySell = "卖出";
					vo.NowPrice = price == null ? "0" : Util.Common.FormatToPrice(price.Buy, price == null ? 0 : price.DecimalNum);
				}
				vo.HoldQty = lstModel[i].HoldQty;
				vo.HoldPrice = Util.Common.FormatToData(lstModel[i].Price);
				AccountPositionResultObject position = HoldPosition.Instance().GetPosition(lstModel[i].StockSymbol);
				// Without a position record both fields get the integer 0 rather than a formatted
				// value.
				if (null == position)
				{
					vo.AvgPrice = 0;
					vo.FloatingProfit = 0;
				}
				else
				{
					float avgHoldPrice = 0;
					if (lstModel[i].BuySell == EBuySell.Buy)
					{
						avgHoldPrice = position.LongAvgPrice;
					}
					else
					{
						avgHoldPrice = position.ShortAvgPrice;
					}
					// The long average is used for buy holdings and the short average for sell
					// holdings, formatted with 2 decimals.
					vo.AvgPrice = Util.Common.FormatToPrice(avgHoldPrice, 2);

					// The profit is computed from the formatted average price parsed back from its
					// text, so it uses the two-decimal value shown in the row, not the raw float;
					// missing quote sides are passed as 0.
					floatProfitLoss = PriceHelper.CalcFloatPL(lstModel[i].StockSymbol, lstModel[i].BuySell, vo.HoldQty, float.Parse(vo.AvgPrice.ToString()),
							price == null ? 0 : price.Buy, price == null ? 0 : price.Sell);
					vo.FloatingProfit = Util.Common.FormatToData(floatProfitLoss);
				}

				lstModelVO.Add(vo);
			}
			return lstModelVO;
		}
		#endregion
	}
}
