/*
 * WPF one-way value converters that turn home-screen data into colors for bindings. BuyConverter,
 * SellConverter and their Custom twins map a quote's buy or sell direction to a red or green
 * brush. ColorConverter maps a floating profit to a hex color string, ChangeColorConverter maps
 * signed text to a brush, and PopupConverter returns a brush that fades out. ColorConverter and
 * ChangeColorConverter read the color scheme from AppInfo's shared config on each call, so a
 * scheme change shows only when a binding re-evaluates. Every ConvertBack throws
 * NotSupportedException.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Torravo.Client.Common.Model;
using Torravo.Client.Trader.Model;
using Torravo.Client.Trader.Util;

namespace Torravo.Client.Trader.Views.Home
{
    public class BuyConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // The `as` cast yields null for any other input type, and reading BuyColor on that
            // null throws NullReferenceException.
            SubPriceResultObjectVO model = value as SubPriceResultObjectVO;
            SolidColorBrush scb = new SolidColorBrush();
            // A default Color is all-zero ARGB, which is transparent, so any BuyColor other than
            // Up or Down gives an invisible brush.
            Color color = new Color();

            switch (model.BuyColor)
            {
                case SubPriceResultObject.PriceColor.Up:
                    // Up is red (235,0,16) and Down is green (27,143,46), the same pair used by
                    // every direction converter here.
                    color = Color.FromArgb(255, 235, 0, 16);
                    break;
                case SubPriceResultObject.PriceColor.Down:
                    color = Color.FromArgb(255, 27, 143, 46);
                    break;
            }

            scb.Color = color;

            return scb;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    public class SellConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            SubPriceResultObjectVO model = value as SubPriceResultObjectVO;
            SolidColorBrush scb = new SolidColorBrush();
            System.Windows.Media.Color color = new System.Windows.Media.Color();

            // Same mapping as BuyConverter, but driven by the sell side's direction.
            switch (model.SellColor)
            {
                case SubPriceResultObject.PriceColor.Up:
                    color = System.Windows.Media.Color.FromArgb(255, 235, 0, 16);
                    break;
                case SubPriceResultObject.PriceColor.Down:
                    color = System.Windows.Media.Color.FromArgb(255, 27, 143, 46);
                    break;
            }

            scb.Color = color;

            return scb;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    public class ColorConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Starting at zero sends any value of an unrecognized type to the non-positive branch.
            float f = 0;
            if (value is AccountPositionResultObjectVO)
            {
                AccountPositionResultObjectVO resultobj = value as AccountPositionResultObjectVO;
                // Both view-object types are reduced to a float so one comparison handles them
                // alike.
                f = System.Convert.ToSingle(resultobj.FloatingProfit);
            }
            else if (value is HoldDetailGroupObjectVO)
            {
                HoldDetailGroupObjectVO resultobj = value as HoldDetailGroupObjectVO;
                f = System.Convert.ToSingle(resultobj.FloatingProfit);
            }
            // Only a strictly positive profit is red; a profit of 0 gets the neutral scheme color.
            if (f > 0)
            {
                return "#e80012";
            }
            else
            {
                // Both branches return a hex string rather than a brush. The "Black" scheme gets
                // white so the text stays visible, and any other scheme gets black.
                return AppInfo.Instance().AppConfig.ColorScheme == "Black" ? "#ffffff" : "#000000";
            }

        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    public class ChangeColorConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // A null value returns null instead of a brush.
            if (value != null)
            {
                string stringValue = value.ToString();
                SolidColorBrush scb = new SolidColorBrush(System.Windows.Media.Colors.White);
                // The default is white, or black under the "Orange" scheme; it applies when the
                // text has no sign.
                if (AppInfo.Instance().AppConfig.ColorScheme == "Orange")
                {
                    scb = new SolidColorBrush(System.Windows.Media.Colors.Black);
                }
                // The checks run in order, so '+' overrides '-'. For example, "-0.35" gives green,
                // "+0.35" gives red, and "0.35" keeps the scheme default.
                if (stringValue.Contains('-'))
                {
                    scb = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 27, 143, 46));
                }
                if (stringValue.Contains('+'))
                {
                    scb = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 232, 0, 18));
                }

                return scb;
            }
            else
            {
                return null;
            }
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    /// <summary>
    /// Same direction-to-color mapping and null behavior as BuyConverter.
    /// </summary>
    public class CustomBuyConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            SubPriceResultObjectVO model = value as SubPriceResultObjectVO;
            SolidColorBrush scb = new SolidColorBrush();
            Color color = new Color();
            switch (model.BuyColor)
            {
                case SubPriceResultObject.PriceColor.Up:
                    color = Color.FromArgb(255, 235, 0, 16);
                    break;
                case SubPriceResultObject.PriceColor.Down:
                    color = Color.FromArgb(255, 27, 143, 46);
                    break;
            }
            scb.Color = color;
            return scb;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    /// <summary>
    /// Same direction-to-color mapping and null behavior as SellConverter.
    /// </summary>
    public class CustomSellConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            SubPriceResultObjectVO model = value as SubPriceResultObjectVO;
            SolidColorBrush scb = new SolidColorBrush();
            System.Windows.Media.Color color = new System.Windows.Media.Color();

            switch (model.SellColor)
            {
                case SubPriceResultObject.PriceColor.Up:
                    color = System.Windows.Media.Color.FromArgb(255, 235, 0, 16);
                    break;
                case SubPriceResultObject.PriceColor.Down:
                    color = System.Windows.Media.Color.FromArgb(255, 27, 143, 46);
                    break;
            }

            scb.Color = color;

            return scb;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    public class PopupConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // The value and parameter are ignored, and a new brush is made on every conversion.
            // Each time the binding updates, the fade restarts on a fresh brush.
            SolidColorBrush scb = new SolidColorBrush();
            ColorAnimation animation = new ColorAnimation();
            animation.From = Colors.Green;
            animation.To = Colors.Transparent;
            // Over 3 seconds the color moves from green to transparent. With AutoReverse off, it
            // holds transparent once finished.
            animation.Duration = TimeSpan.FromSeconds(3);
            animation.AutoReverse = false;
            // With HandoffBehavior.Compose the new animation is added to any already running on
            // the property. On this new brush, none is running yet.
            scb.BeginAnimation(SolidColorBrush.ColorProperty, animation, HandoffBehavior.Compose);

            return scb;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
