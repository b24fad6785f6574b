/*
 * Window that loads its XAML layout and stays above other windows.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Torravo.Client.Trader.UserControls;

namespace Torravo.Client.Trader.Views.Home
{
    public partial class ProgressBarUI : Window
    {
        
        public ProgressBarUI()
        {
            InitializeComponent();
            // Set after InitializeComponent, so it overrides any Topmost value in the XAML.
            Topmost = true;

        }
    }
}
