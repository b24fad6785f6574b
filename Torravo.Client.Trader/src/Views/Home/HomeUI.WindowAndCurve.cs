using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using log4net;
using Torravo.Client.Common;
using Torravo.Client.Common.Model;
using Torravo.Client.Common.Util;
using Torravo.Client.Trader.Model;
using Torravo.Client.Trader.Util;
using Torravo.Client.Trader.Views.Update;
using Win32 = System.Win32.NativeMethods;

namespace Torravo.Client.Trader.Views.Home
{
    /// <summary>
    /// HomeUI.xaml 的交互逻辑
    /// </summary>
    public partial class HomeUI : Window
    {
        
        private static readonly ILog log;

        static HomeUI()
        {
          
            log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        }

        private void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            Win32.MINMAXINFO mmi = (Win32.MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(Win32.MINMAXINFO));
            WindowInteropHelper helper = new WindowInteropHelper(this);
            // Get the monitor that your Window is mostly displayed on.
            // 窗口不可见的时候，MONITOR_DEFAULTTONEAREST指返回最近的显示器的句柄；
            // With MONITOR_DEFAULTTONEAREST a monitor handle is returned even when the window is
            // off-screen or not yet visible, so GetMonitorInfo always has a target.
            IntPtr Monitor = Win32.MonitorFromWindow(helper.Handle, Win32.MONITOR_DEFAULTTONEAREST);
            // Get monitor info.
            // 获取显示器信息
            Win32.MONITORINFO monitorInfo = new Win32.MONITORINFO();
            // cbSize has to be set before the call or GetMonitorInfo will not fill the structure.
            monitorInfo.cbSize = Marshal.SizeOf(monitorInfo);
            Win32.GetMonitorInfo(new HandleRef(this, Monitor), monitorInfo);

            HwndSource source = HwndSource.FromHwnd(helper.Handle);
            if (source == null)
            {
                // This runs while handling a window message, so the handle must already have an
                // HwndSource; an exception here means it is being called too early or after the
                // window has closed.
                throw new Exception("Cannot get HwndSource instance.");
            }

            if (source.CompositionTarget == null)
            {
                throw new Exception("Cannot get HwndTarget instance.");
            }

            Matrix WPFMatrix = source.CompositionTarget.TransformToDevice;

            // Get maximun width and height of the work area.
            // 获取最大的宽度和高度
            Point maxTrackSize = new Point((double)(monitorInfo.rcWork.Right - monitorInfo.rcWork.Left), (double)(monitorInfo.rcWork.Bottom - monitorInfo.rcWork.Top));
            // Get minimun width and height of the window.
            Point minTrackSize = WPFMatrix.Transform(new Point(this.MinWidth, this.MinHeight));
            // Windows reads these sizes in device pixels, the unit of the work area, so the
            // maximized window fills the work area on a display scaled above 100% too.
            mmi.ptMaxSize.x = (int)maxTrackSize.X;
            mmi.ptMaxSize.y = (int)maxTrackSize.Y;
            // Position 0,0 is relative to the monitor, so the maximized window starts at the
            // corner of the work area.
            mmi.ptMaxPosition.x = 0;
            mmi.ptMaxPosition.y = 0;
            // MinWidth and MinHeight, in WPF units, go through the WPF-to-device matrix before being
            // used as the smallest size the user can drag to.
            mmi.ptMinTrackSize.x = (int)minTrackSize.X;
            mmi.ptMinTrackSize.y = (int)minTrackSize.Y;
            // Writes the edited structure back into the buffer the message came with; Windows
            // reads the limits from there, so editing the managed copy alone would have no effect.
            Marshal.StructureToPtr(mmi, lParam, true);
        }

        #region 页面控制

        /// <summary>
        /// 最大化
        /// </summary>
        private void MaximizeWindow()
        {
            // 改变大小模式 自定义大小  
            this.ResizeMode = ResizeMode.CanResize;
            // 改变窗口状态 正常  
            WindowState = WindowState.Normal;
            Rect rect = SystemParameters.WorkArea;
            this.Height = rect.Height;
            // Width follows from height and the ratio; for example, a 1040-unit work
            // area with a ratio of 1.5 gives a width of 1560.
            this.Width = ratio * rect.Height;
            this.Left = 0;
            this.Top = 0;
        }

        /// <summary>
        /// 无边窗口
        /// </summary>
        private void NoBorderWindow()
        {
            // 改变大小模式 不许更改大小  
            this.ResizeMode = ResizeMode.NoResize;
            // WindowStyle None together with Maximized fills the whole screen with no border.
            this.WindowStyle = WindowStyle.None;
            // 改变窗口状态 窗口最大化（全屏显示）  
            WindowState = WindowState.Maximized;
        }

        #endregion 页面控制

        #region 检查版本更新

        /// <summary>
        /// 程序加载完成 检查版本更新
        /// </summary>
        private static void CheckVersion()
        {
            VersionCheckUI versionCheckUI = new VersionCheckUI("Login", false);
            versionCheckUI.Show();
        }

        #endregion

        #region 系统菜单事件

        /// <summary>
        /// 版本更新
        /// </summary>
        private static void ShowVersionUpdate()
        {
            VersionCheckUI versionCheckUI = new VersionCheckUI("Menu", true);
            versionCheckUI.Show();
        }

        #endregion 系统菜单

        #region 联网或者断网 状态

        /// <summary>
        /// 不可交易状态
        /// </summary>
        private void ShowTradingClosed()
        {
            ellType.Fill = new SolidColorBrush(Color.FromRgb(181, 0, 0));
            lablink.Content = "不可交易";
        }

        /// <summary>
        /// 不可交易状态
        /// </summary>
        private void changeButtonStateUndo()
        {
            lablink.Content = "不可交易";
            ellType.Fill = new SolidColorBrush(Color.FromRgb(181, 0, 0));
        }

        /// <summary>
        /// 联网状态
        /// </summary>
        private void ShowTradingOpen()
        {
            ellType.Fill = new SolidColorBrush(Colors.Green);
            lablink.Content = "可交易";
        }

        /// <summary>
        /// 关闭窗口弹出菜单
        /// </summary>
        private void CloseWindow()
        {
            progressBarDlg.Close();
        }

        #endregion 联网或者断网 状态

        #region 开仓平仓

        /// <summary>
        /// 清空持仓 防抖
        /// </summary>
        private void ClearPosition()
        {
            // The handler is detached while the rows are cleared so that clearing the rows
            // does not fire selection logic on a half-empty list, and it is attached again
            // afterwards.
            dg_Position.SelectionChanged -= new SelectionChangedEventHandler(this.dgPosition_SelectionChanged);
            lstAccountPositionResultObjectVO.Clear();
            dg_Position.SelectionChanged += new SelectionChangedEventHandler(this.dgPosition_SelectionChanged);
        }

        /// <summary>
        /// 清空持仓明细，随后按最新数据重新绑定
        /// </summary>
        private void ClearComposition()
        {
            Dispatcher.Invoke(new Action(lstHoldDetailGroupObjectVO.Clear));
        }

        #endregion 开仓平仓

        #region 预警管理

        /// <summary>
        /// 报警
        /// </summary>
        /// <param name="alert"></param>
        /// <returns></returns>
        private bool IsSelectedAlert(AlertResultObjectVO alert)
        {
            // Alerts are matched only on SeqId against the current selectAlert, so two alerts sharing
            // an id count as the same one.
            return alert.SeqId == selectAlert.SeqId;
        }

        /// <summary>
        /// 预警历史
        /// </summary>
        private void WarningHistory()
        {
            dg_yjls.ItemsSource = alertResult;

            // Refresh is called because the same list object may be assigned again, in which case
            // the grid would not redraw on its own.
            dg_yjls.Items.Refresh();
        }

        /// <summary>
        /// 开仓页面 如果没有初始化就先初始化
        /// </summary>
        private void OpenReady()
        {
            // Products are loaded only once; this is skipped while the combo box already has
            // items, and also while the price list has no symbols yet.
            if (jc_Products.Items.Count == 0)
            {
                List<String> productList = PriceList.Instance().GetSymbolList();
                if (productList != null && productList.Count > 0)
                {
                    ProductsData_Init();
                    jc_Products.SelectedIndex = 0;
                }
            }
        }

        #endregion 预警管理

        #region 可开可平数目

        /// <summary>
        /// 可开手数上限定义
        /// </summary>
        private void SetUpTheLimitOfOpenhands()
        {
            float price = 0;
            SubPriceResultObject priceVO = PriceList.Instance().GetPrice(code);
            if (null == priceVO)
            {
                return;
            }
            // A buy order is priced at the Buy quote and a sell order at the Sell quote, and that
            // price is used to work out how many lots the account can open.
            bool isBuy = jc_BuyRadionBtn.IsChecked.Value;
            if (isBuy)
            {
                price = priceVO.Buy; 
            }
            else
            {
                price = priceVO.Sell;
            }
            int maxOrderQty = PriceHelper.GetMaxOrderQty(code, priceVO.MaxQty, selectedAccount, price);
            lbl_openLimitQty.Content = "≤" + maxOrderQty;
            AccountPositionResultObjectVO accountPositionResultObjectVO = null;
            // The open limit is always updated, but the close limit needs a selected position, so
            // without a selection the old close label stays as it was.
            if (dg_Position.SelectedItem == null)
            {
                return;
            }
            accountPositionResultObjectVO = dg_Position.SelectedItem as AccountPositionResultObjectVO;
            if (accountPositionResultObjectVO != null)
            {
                pc_Products.SelectedValue = accountPositionResultObjectVO.Product;
                SubPriceResultObject priceResultObject = PriceList.Instance().GetPrice(poductCode);
                if (priceResultObject == null)
                {
                    return;
                }
                // You cannot close more than you hold, nor more than the product allows in one
                // order; for example, holding 30 with a maximum of 20 shows "≤20".
                int maxQty = Math.Min(accountPositionResultObjectVO.TotalHoldings, priceResultObject.MaxQty);
                lbl_closeLimitQty.Content = "≤" + maxQty;
            }
        }

        #endregion 可开可平

        #region 曲线设计

        /// <summary>
        /// 显示曲线的产品名称
        /// </summary>
        private void ShowProductName()
        {
            ProductObjectVO product = _placardProducts.Find(new Predicate<ProductObjectVO>(IsBaseProduct));
            tickName.Content = product != null ? product.NameCN : baseProduct;
        }

        /// <summary>
        /// 匹配的查询
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        bool IsBaseProduct(ProductObjectVO p)
        {
            return p.StockSymbol == baseProduct;
        }

        /// <summary>
        /// 报价曲线
        /// </summary>
        private void QuotingCurve()
        {
            List<PriceList.PriceUnit> priceUnitList = new List<PriceList.PriceUnit>();
          

            //dataTable绑定数据
            priceUnitList = PriceList.Instance().GetList(baseProduct);
            dt.Rows.Clear();
            SubPriceResultObject price = PriceList.Instance().GetPrice(baseProduct);
            double lowY =price.Low;
            // The last point in the curve exists: FillTechnicalMidData calls this only for a
            // product with a quote, and every quote stored adds a point.
            float lowAvgY = priceUnitList[priceUnitList.Count - 1].Sell;
            // The Y axis floor is the lower of the day low and the latest sell price, so the
            // newest point is never drawn below the chart.
            if (lowAvgY < lowY)
            {
                lowY = lowAvgY;
            }
            // Rounded to the product's number of decimals, so an axis floor of 1.23456 with 2
            // decimals becomes 1.23.
            lowY = Math.Round(lowY, price.DecimalNum);
            chart1.ChartAreas["ChartArea1"].AxisY.Minimum = lowY;
            tickHigh.Content = price.High;
            tickLow.Content = price.Low;
            foreach (PriceList.PriceUnit p in priceUnitList)
            {
                DataRow row = dt.NewRow();
                row["Middle"] = p.Sell;
                row["Time"] = p.Time.ToString("HH:mm:ss");
                dt.Rows.Add(row);
            }

            chart1.DataBind();
        }

        /// <summary>
        /// 初始化曲线表格
        /// </summary>
        private void ClearCurve()
        {
            chart1.ChartAreas.Clear();
            chart1.Series.Clear();
            // The chart areas and series are removed and a fresh table is built, and isAddSeries
            // marks that the series has to be added again before the next bind.
            chart1.ChartAreas.Dispose();

            dt = new DataTable();
            BuildTechnicalMidDataTable();
            isAddSeries = true;
        }

        #endregion 曲线设计
    }
}
