/*
 * Scales WPF elements from a 1366x768 design size to the primary screen. sw scales horizontal
 * sizes, sh vertical ones, and fh, the square root of the area ratio, scales font sizes.
 * setUIElement and setLineUIElement multiply an element's current size and margins.
 * setCustomUIElement sets them from design-time numbers passed in, and the Window overloads also
 * center the window on the primary screen. Every method reads the shared static factors, so reInit
 * must run before scaling whenever the screen orientation may have changed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
//  UI等比缩放模块 改变控件在不同分辨率下的样式
namespace ReadingMode
{
    class SetUI
    {
        public static double sw = SystemParameters.PrimaryScreenWidth / 1366;//界面开发者的显示器宽
        public static double sh = SystemParameters.PrimaryScreenHeight / 768;//界面开发者的显示器高
        /// <summary>
        /// The font factor is the square root of the area ratio, so fonts scale linearly with the
        /// boxes. At 1920x1080 it is √(2073600/1049088) ≈ 1.41, like sw ≈ 1.41.
        /// </summary>
        public static double fh = Math.Sqrt((SystemParameters.PrimaryScreenWidth * SystemParameters.PrimaryScreenHeight) / (1366 * 768));//字体比例

        public SetUI()
        {

        }

        /// <summary>
        /// Portrait screens divide width by 768 and height by 1366. For 1080x1920, sw = 1.40625 and
        /// sh ≈ 1.4056, matching the landscape 1920x1080 factors swapped. fh is the same in both
        /// branches because the area ratio does not depend on orientation.
        /// </summary>
        public static void reInit()
        {//如果屏幕设置为竖屏 则交换参数
            if (SystemParameters.PrimaryScreenWidth > SystemParameters.PrimaryScreenHeight)
            {
                sw = SystemParameters.PrimaryScreenWidth / 1366;
                sh = SystemParameters.PrimaryScreenHeight / 768;
                fh = Math.Sqrt((SystemParameters.PrimaryScreenWidth * SystemParameters.PrimaryScreenHeight) / (1366 * 768));
            }
            else
            {
                sw = SystemParameters.PrimaryScreenWidth / 768;
                sh = SystemParameters.PrimaryScreenHeight / 1366;
                fh = Math.Sqrt((SystemParameters.PrimaryScreenWidth * SystemParameters.PrimaryScreenHeight) / (1366 * 768));
            }
        }

        /// <summary>
        /// Multiplies the element's current values, so calling it twice on one element scales
        /// twice. An unset (NaN) Height or Width stays NaN, because NaN times a factor is NaN and
        /// NaN &lt; 1 is false.
        /// </summary>
        public static void setUIElement(FrameworkElement ui)
        {
            ui.Height *= sh;
            if (ui.Height < 1)
            {
                ui.Height = 1;
            }

            ui.Width *= sw;

            ui.Margin = new Thickness(ui.Margin.Left * sw, ui.Margin.Top * sh, ui.Margin.Right * sw, ui.Margin.Bottom * sh);

            if (ui is Control)
            {
                Control c = ui as Control;
                c.FontSize *= fh;
            }
        }

        /// <summary>
        /// Takes design-size values rather than current ones, so repeated calls do not compound. A
        /// height, width or font size of zero or less leaves that property unchanged, but the
        /// margin is always replaced.
        /// </summary>
        public static void setCustomUIElement(FrameworkElement ui, double height, double width, double left, double top, double right, double bottom, double fontSize)
        {
            if (height > 0)
            {
                ui.Height = height * sh;
                if (ui.Height < 1)
                {
                    ui.Height = 1;
                }
            }

            if (width > 0)
            {
                ui.Width = width * sw;
                if (ui.Width < 1)
                {
                    ui.Width = 1;
                }
            }

            ui.Margin = new Thickness(left * sw, top * sh, right * sw, bottom * sh);

            if (ui is Control)
            {
                if (fontSize > 0)
                {
                    Control c = ui as Control;
                    c.FontSize = fontSize * fh;
                }
            }
        }

        /// <summary>
        /// TextBlock is not a Control, so this overload, chosen when the argument is typed as
        /// TextBlock, is what lets its font size be scaled.
        /// </summary>
        public static void setCustomUIElement(TextBlock ui, double height, double width, double left, double top, double right, double bottom, double fontSize)
        {
            if (height > 0)
            {
                ui.Height = height * sh;
                if (ui.Height < 1)
                {
                    ui.Height = 1;
                }
            }

            if (width > 0)
            {
                ui.Width = width * sw;
                if (ui.Width < 1)
                {
                    ui.Width = 1;
                }
            }

            ui.Margin = new Thickness(left * sw, top * sh, right * sw, bottom * sh);

            if (fontSize > 0)
            {
                ui.FontSize = fontSize * fh;
            }
        }

        /// <summary>
        /// Centering uses the already scaled size. A 600x400 design window on 1920x1080 becomes
        /// about 843x562 with Left ≈ 538 and Top ≈ 259.
        /// </summary>
        public static void setHorizontalUIElement(Window ui, double height, double width)
        {
            ui.Height = height * sh;
            ui.Width = width * sw;
            ui.Left = SystemParameters.PrimaryScreenWidth / 2 - ui.Width / 2;
            ui.Top = SystemParameters.PrimaryScreenHeight / 2 - ui.Height / 2;
        }

        public static void setUIElement(Window ui)
        {
            ui.Height *= sh;
            ui.Width *= sw;
            ui.Left = SystemParameters.PrimaryScreenWidth / 2 - ui.Width / 2;
            ui.Top = SystemParameters.PrimaryScreenHeight / 2 - ui.Height / 2;
        }

        /// <summary>
        /// Rounding up keeps thin lines visible. A 1-unit line at a factor of 0.9 gives 0.9, which
        /// becomes 1.
        /// </summary>
        public static void setLineUIElement(FrameworkElement ui)
        {
            ui.Width = Math.Ceiling(ui.Width * sw);
            ui.Height = Math.Ceiling(ui.Height * sh);

            ui.Margin = new Thickness(ui.Margin.Left * sw, ui.Margin.Top * sh, ui.Margin.Right * sw, ui.Margin.Bottom * sh);
        }
    }
}
