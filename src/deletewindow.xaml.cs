/*
 * Implements a confirmation window for deleting apps, with localized text. OK passes
 * "BRIVERIA_Reading_Mode" and "DeleteApp" to Send_Message.SendMessage and hides the window; Cancel
 * only hides it. The window centres itself on the primary screen whenever it becomes visible and
 * when it receives a WM_COPYDATA message whose text is "reSize". Once the window handle exists, it
 * also allows WM_COPYDATA through the Windows message filter. When the primary screen width
 * changes, it rescales its size and buttons against a 1366 x 768 base and hides itself.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace ReadingMode
{
    public partial class DeleteWindow : Window
    {
        /// <summary>
        /// Standard Win32 message number for WM_COPYDATA, which carries a COPYDATASTRUCT in lParam.
        /// </summary>
        public const int WM_COPYDATA = 0x004A;
        #region Win32API
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern uint RegisterWindowMessage(string lpString);

        /// <summary>
        /// User32 call that lets this window receive a given message from lower-integrity processes
        /// despite User Interface Privilege Isolation.
        /// </summary>
        [DllImport("user32")]
        public static extern bool ChangeWindowMessageFilterEx(
            IntPtr hWnd, uint msg,
            ChangeWindowMessageFilterExAction action,
            ref CHANGEFILTERSTRUCT changeInfo);

        /// <summary>
        /// The size field must hold the structure's own byte size before the call.
        /// </summary>
        public struct CHANGEFILTERSTRUCT
        {
            public uint size;
            public MessageFilterInfo info;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct CopyDataStruct
        {
            public IntPtr dwData;
            public int cbData;
            /// <summary>
            /// Read as a null-terminated ANSI string, so the sender must put ANSI text in the
            /// buffer; cbData is not checked when reading.
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        public enum ChangeWindowMessageFilterExAction : uint
        {
            Reset = 0,
            Allow = 1,
            DisAllow = 2,
        }

        public enum MessageFilterInfo : uint
        {
            None = 0,
            AlreadyAllowed = 1,
            AlreadyDisAllowed = 2,
            AllowedHigher = 3
        }
        #endregion Win32 API

        /// <summary>
        /// Scale factors relative to a 1366 x 768 design. For example, at 1920 x 1080 sw is about
        /// 1.405 and sh about 1.406.
        /// </summary>
        private static double sw = SystemParameters.PrimaryScreenWidth / 1366;
        private static double sh = SystemParameters.PrimaryScreenHeight / 768;
        /// <summary>
        /// 1049088 is 1366 * 768, so this is the ratio of the screen area to the design area.
        /// </summary>
        private static double fh = SystemParameters.PrimaryScreenWidth * SystemParameters.PrimaryScreenHeight / 1049088;
        
        /// <summary>
        /// Last seen primary screen size; only the width is compared when system parameters change.
        /// </summary>
        private double ScreenWidth = SystemParameters.PrimaryScreenWidth;
        private double ScreenHeight = SystemParameters.PrimaryScreenHeight;
        public DeleteWindow()
        {
            InitializeComponent();
            initStrings();
            
            SystemParameters.StaticPropertyChanged += SystemParameters_StaticPropertyChanged;
            // Centres using the Width and Height set in XAML.
            Left = SystemParameters.PrimaryScreenWidth / 2 - Width / 2;
            Top = SystemParameters.PrimaryScreenHeight / 2 - Height / 2;
            IsVisibleChanged += DeleteWindow_IsVisibleChanged;
            SourceInitialized += DeleteWindow_SourceInitialized;
        }

        private void DeleteWindow_SourceInitialized(object sender, EventArgs e)
        {
            // The hook needs the window handle, which exists only from SourceInitialized on.
            IntPtr windowHandle = new WindowInteropHelper(this).Handle;
            RegistryAdminWindowMessage(windowHandle, WM_COPYDATA);
            HwndSource.FromHwnd(windowHandle).AddHook(WndProc);
        }

        private void DeleteWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (Visibility == Visibility.Visible)
            {
                Left = SystemParameters.PrimaryScreenWidth / 2 - Width / 2;
                Top = SystemParameters.PrimaryScreenHeight / 2 - Height / 2;
            }
            
        }

        private void SystemParameters_StaticPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Reacts only to width changes; a change in height alone leaves the layout as it was.
            if (ScreenWidth != SystemParameters.PrimaryScreenWidth)
            {
                if (SystemParameters.PrimaryScreenWidth > SystemParameters.PrimaryScreenHeight)
                {
                    sw = SystemParameters.PrimaryScreenWidth / 1366;
                    sh = SystemParameters.PrimaryScreenHeight / 768;
                    this.Width = 500 * sw;
                    this.Height = 250 * sh;
                }
                else
                {
                    // When the screen is portrait, the height is divided by 1366 and the width by
                    // 768, so a 768 x 1366 screen gives sw = sh = 1 and a 500 x 250 window.
                    sw = SystemParameters.PrimaryScreenHeight / 1366;
                    sh = SystemParameters.PrimaryScreenWidth / 768;
                    this.Width = 500 * sw;
                    this.Height = 250 * sh;
                }
                // Margins and sizes use the same design-pixel numbers scaled by sw and sh, keeping
                // the buttons' relative positions.
                TTitle.Margin = new Thickness(0, 0, 0, 40 * sh);

                BOk.Margin = new Thickness(355 * sw, 166 * sh, 0, 0);
                BOk.Width = 109 * sw;
                BOk.Height = 34 * sh;
                BCancel.Margin = new Thickness(227 * sw, 166 * sh, 0, 0);
                BCancel.Width = 109 * sw;
                BCancel.Height = 34 * sh;
                    ScreenWidth = SystemParameters.PrimaryScreenWidth;
                    ScreenHeight = SystemParameters.PrimaryScreenHeight;
                // Hidden after rescaling; IsVisibleChanged centres it again the next time it is
                // shown.
                this.Hide();
            }
        }

        /// <summary>
        /// Both setup methods are run here because the language table is static and may not have
        /// been filled yet.
        /// </summary>
        private void initStrings()
        {
            // Read Multi-Language
            Multi_Language.setLanguageIndex();
            Multi_Language.setLanguageStrings();
            int index = Multi_Language.languageIndex;
            TTitle.Text = Multi_Language.DeleteWindowMessage[index];
            BCancel.Content = Multi_Language.LCancel[index];
            BOk.Content = Multi_Language.LOk[index];
        }

        private void BOk_Click(object sender, RoutedEventArgs e)
        {
            Send_Message.SendMessage("BRIVERIA_Reading_Mode", "DeleteApp");
            this.Hide();
        }

        private void BCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Hide();
        }

        /// <summary>
        /// Any failure is swallowed and the return value is ignored. In that case, WM_COPYDATA from
        /// lower-integrity senders is still blocked.
        /// </summary>
        public void RegistryAdminWindowMessage(IntPtr handle, uint message)
        {
            try
            {
                CHANGEFILTERSTRUCT change_info = new CHANGEFILTERSTRUCT();
                change_info.size = (uint)Marshal.SizeOf(change_info);
                change_info.info = MessageFilterInfo.None;
                ChangeWindowMessageFilterEx(handle, message,
                    ChangeWindowMessageFilterExAction.Allow,
                    ref change_info);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Never sets handled, so WPF keeps processing every message; it always returns zero.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam,
              IntPtr lParam, ref bool handled)
        {
            try
            {
                if (msg == WM_COPYDATA)
                {
                    // Copies the COPYDATASTRUCT that lParam points to, including the string it
                    // references.
                    CopyDataStruct cds = (CopyDataStruct)Marshal.PtrToStructure(lParam, typeof(CopyDataStruct));

                    // The comparison is exact and case-sensitive. A null lpData throws here, and
                    // the catch below shows that exception.
                    if (cds.lpData.Equals("reSize"))
                    {
                        Left = SystemParameters.PrimaryScreenWidth / 2 - Width / 2;
                        Top = SystemParameters.PrimaryScreenHeight / 2 - Height / 2;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in the hook is shown to the user in a message box and then
                // swallowed.
                MessageBox.Show(ex.ToString());
            }
            return IntPtr.Zero;
        }
    }
}
