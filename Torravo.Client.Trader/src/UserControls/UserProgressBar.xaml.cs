/*
 * Progress-bar control whose constructor also tries to make 50 the default desired frame rate of
 * every WPF Timeline; any failure, such as a later instance overriding the same metadata again, is
 * swallowed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Torravo.Client.Trader.UserControls
{
    public partial class UserProgressBar : UserControl
    {
        public UserProgressBar()
        {
            // Required to initialize variables
            InitializeComponent();

            // Hack: to try to achieve 50fps
            try
            { Timeline.DesiredFrameRateProperty.OverrideMetadata(typeof(Timeline), new FrameworkPropertyMetadata { DefaultValue = 50 }); }
            catch { }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
