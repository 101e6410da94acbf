/*
 * Sends a text string to another top-level window, found by its exact title, through the Win32
 * WM_COPYDATA message. The string is marshalled as an ANSI C string, and the byte count sent is
 * computed from the same ANSI encoding plus one byte for the terminator. A null message, or no
 * window with that title, returns without sending anything.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace ReadingMode
{
    class Send_Message
    {
        [DllImport("user32.dll")]
        static extern IntPtr FindWindow(string lpClassName, string lpWindowName);//用来寻找目的窗口
        
        [DllImport("User32.dll")]
        private static extern int SendMessage(IntPtr hWnd, uint msg, int wParam, ref CopyDataStruct lParam);//用来发送消息

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern uint RegisterWindowMessage(string lpString);//用来注册信息，我没用到

        /// <summary>
        /// Field order and types follow the native COPYDATASTRUCT layout, because the struct is
        /// passed by reference straight to SendMessage.
        /// </summary>
        public struct CopyDataStruct
        {
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }
        public const int WM_COPYDATA = 0x004A;//WM_COPYDATA表示：传递数据；
        //下面这个方法是我有助于快速发送消息自己写的，你MFC只要构建自己的消息类型和消息体发出去就行了。

        public static void SendMessage(String windowName, String strMsg)
        {
            //寻找目标窗口
            IntPtr ptrWnd;
            if (strMsg == null)
                return;
            ptrWnd = FindWindow(null, windowName);

            if (ptrWnd == IntPtr.Zero)
            {
                return;
            }
            CopyDataStruct cdData;//定义传输数据结构体
            cdData.dwData = IntPtr.Zero;
            cdData.lpData = strMsg;   //致命错误！不要使用：cdData.lpData = Marshal.StringToHGlobalAnsi(cdData.lpData);这会导致不可预知错误！牢记！
            // The +1 counts the terminating zero of the ANSI string. For "abc", 3 bytes plus 1
            // gives cbData = 4.
            cdData.cbData = Encoding.Default.GetBytes(strMsg).Length + 1;//确切要传输的长度！
            // SendMessage waits until the target window has handled the message, and its return
            // value is not checked.
            SendMessage(ptrWnd, WM_COPYDATA, 0, ref cdData);
            return;
        }
    }
}
