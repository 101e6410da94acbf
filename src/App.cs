/*
 * Exposes two width values kept in the application's resource dictionary as typed properties, so
 * code can read and resize them at run time instead of using the resource keys directly.
 */
using System;
using System.Windows;

namespace ReadingMode
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        public Double ComboBoxToggleButtonWidth
        {
            get
            {
                // The unboxing cast succeeds only when the resource entry holds a Double, so a
                // missing entry or one of another type throws here.
                return (Double)this.Resources["ComboBoxToggleButtonWidth"];
            }
            set
            {
                this.Resources["ComboBoxToggleButtonWidth"] = value;
            }
        }
        public Double RadioButtonWidth
        {
            get
            {
                return (Double)this.Resources["RadioButtonWidth"];
            }
            set
            {
                this.Resources["RadioButtonWidth"] = value;
            }
        }
    }
}
