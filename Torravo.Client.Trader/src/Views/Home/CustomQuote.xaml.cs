/*
 * Dialog for picking which quotes form the custom quote list. The data constructor copies the
 * given quotes into an observable "available" collection and binds it, together with an empty
 * "selected" collection, to the two list boxes. On load, the symbols saved in
 * AppConfig.CustomPrice are moved from available to selected. Add and Remove move the highlighted
 * item between the two collections. OK writes the selected symbols back to the config and saves
 * it. Built with the parameterless constructor, nothing is bound and loading does nothing.
 */
using Torravo.Client.Trader.Model;
using Torravo.Client.Trader.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace Torravo.Client.Trader.Views.Home
{
   /// <summary>
    /// CustomQuote.xaml 的交互逻辑
    /// </summary>
    public partial class CustomQuote : Window
    {

        #region 属性
        private ObservableCollection<SubPriceResultObjectVO> allDataListItems;
        private ObservableCollection<SubPriceResultObjectVO> selectedListItems;

        /// <summary>
        /// Null unless the data constructor received a list, in which case CQ_Loaded skips
        /// restoring the saved selection.
        /// </summary>
        private List<SubPriceResultObjectVO> SubPriceList;
       
        #endregion
        #region 构造函数
        public CustomQuote()
        {
            // Created before InitializeComponent so the chained data constructor can fill them
            // right after this() returns.
            allDataListItems = new ObservableCollection<SubPriceResultObjectVO>();
            selectedListItems = new ObservableCollection<SubPriceResultObjectVO>();
            InitializeComponent();
        }
        public CustomQuote(List<SubPriceResultObjectVO> SubPriceListData):this()
        {
            if (SubPriceListData != null)
            {
                SubPriceList = SubPriceListData;
                // Copied into the observable collection so the bound list box updates as items
                // move, while SubPriceList itself stays unchanged.
                SubPriceListData.ForEach(x => allDataListItems.Add(x));
                InitializeUI();
            }
        }
        #endregion
        #region 事件方法

        /// <summary>
        /// 初始化加载UI
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CQ_Loaded(object sender, RoutedEventArgs e)
        {
            if (SubPriceList != null)
            {
                List<string> CustomPrice = AppInfo.Instance().AppConfig.CustomPrice;
                if (CustomPrice != null)
                {
                    List<SubPriceResultObjectVO> DataList = new List<SubPriceResultObjectVO>();
                    foreach (var item in CustomPrice)
                    {
                        // Takes the first quote whose StockSymbol matches, and skips saved symbols
                        // that are no longer in the list. For example, saved ["A","C"] with quotes
                        // A, B, C selects A then C and leaves B available.
                        SubPriceResultObjectVO found = SubPriceList.Find(quote => quote.StockSymbol == item);
                        if (found != null)
                            DataList.Add(found);
                    }
                    if (DataList.Count > 0)
                    {
                        DataList.ForEach(x => selectedListItems.Add(x));
                        // Remove drops the first equal occurrence, so a quote shows in only one of
                        // the two lists after loading.
                        DataList.ForEach(x => allDataListItems.Remove(x));
                    }
                }
            }
        }


        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

       
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // An empty selection is rejected, and the config is left untouched.
            if (SelectedDataList.Items.Count < 1)
            {
                MessageBox.Show("请至少添加一个定制报价", "提示信息");
                return;
            }
            if (SelectedDataList.Items.Count > 0)
            {
                // Symbols are stored in the selected list's current order, which then becomes the
                // load order next time.
                List<SubPriceResultObjectVO> dataList = selectedListItems.ToList();
                List<string> saveSeletedList = new List<string>();
                dataList.ForEach(x => { saveSeletedList.Add(x.StockSymbol); });
                AppInfo.Instance().AppConfig.CustomPrice = saveSeletedList;
            }
            else
                AppInfo.Instance().AppConfig.CustomPrice = new List<string>();
            AppInfo.Instance().AppConfig.Save();

            // Tells a ShowDialog caller that the selection was saved. The close button below
            // closes without setting it.
            this.DialogResult = true;
            this.Close();
        }

       
        private void CloseButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region 函数
        private void InitializeUI()
        {
            // Direct items are cleared first because WPF refuses to set ItemsSource while Items is
            // not empty.
            AllDataList.Items.Clear();
            this.AllDataList.ItemsSource = allDataListItems;
            // The style is looked up by key in the window resources, and it is null if that key is
            // missing.
            this.AllDataList.ItemContainerStyle = this.Resources["AllDataItems"] as Style;

            SelectedDataList.Items.Clear();
            this.SelectedDataList.ItemsSource = selectedListItems;
            this.SelectedDataList.ItemContainerStyle = this.Resources["SelectedItems"] as Style;
        }

        

        private void Remove_Click(object sender, RoutedEventArgs e)
        {
            // The list box is bound to selectedListItems, so its SelectedIndex addresses the same
            // position in that collection.
            int index = this.SelectedDataList.SelectedIndex;
            allDataListItems.Add(selectedListItems[index]);
            selectedListItems.RemoveAt(index);
        }
        
        private void Add_Click(object sender, RoutedEventArgs e)
        {
            int index = this.AllDataList.SelectedIndex;
            selectedListItems.Add(allDataListItems[index]);
            // The item is removed only after it has been added, so the index still points at it.
            allDataListItems.Remove(allDataListItems[index]);
        }
        #endregion

      
    }
}
