/*
 * Shows each filter template in a context menu as its name with a 删除 button beside it. Clicks are
 * reported through UsedItem or RemoveItem with the template attached. Items whose container or
 * data is of another type keep the default header and raise nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Torravo.Client.Trader.Event;
using Torravo.Client.Trader.Util;

namespace Torravo.Client.Trader.UserControls
{
    /// <summary>
    /// 筛选模板菜单: one item per FilterTempleteObject; clicking an item uses the template, its
    /// 删除 button removes it.
    /// </summary>
    public class TradeConfigMenu : ContextMenu
    {
        public event EventHandler<TradeConfigMenuItemArgs> UsedItem;
        public event EventHandler<TradeConfigMenuItemArgs> RemoveItem;

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            MenuItem menuItem = element as MenuItem;
            FilterTempleteObject model = item as FilterTempleteObject;
            if (menuItem == null || model == null)
            {
                return;
            }
            Button remove = new Button { Content = "删除", Margin = new Thickness(10, 0, 0, 0) };
            remove.Click += (s, e) =>
            {
                e.Handled = true;
                Raise(RemoveItem, model);
            };
            DockPanel header = new DockPanel();
            // The button is added first and docked right, so the name, added last, fills the rest
            // of the panel.
            DockPanel.SetDock(remove, Dock.Right);
            header.Children.Add(remove);
            header.Children.Add(new TextBlock { Text = model.Name });
            menuItem.Header = header;
            menuItem.Click += (s, e) =>
            {
                // Only a click whose original source is the menu item itself uses the template; a
                // click from any other element is ignored.
                if (e.OriginalSource == menuItem)
                {
                    Raise(UsedItem, model);
                }
            };
        }

        /// <summary>
        /// Each raise passes this menu as sender and a new args object.
        /// </summary>
        private void Raise(EventHandler<TradeConfigMenuItemArgs> handler, FilterTempleteObject model)
        {
            if (handler != null)
            {
                handler(this, new TradeConfigMenuItemArgs(model));
            }
        }
    }
}
