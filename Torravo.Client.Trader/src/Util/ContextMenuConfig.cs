/*
 * A context-menu switch by menu name, kept in a config list.
 */
namespace Torravo.Client.Trader.Util
{
    /// <summary>
    /// 右键菜单项是否显示
    /// </summary>
    public class ContextMenuConfig
    {
        public string Name { get; set; }
        public bool Visible { get; set; }
    }
}
