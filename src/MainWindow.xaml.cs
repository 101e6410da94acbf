/*
 * Drives a window where the user picks installed apps, keeps those picks in two XML files and lays
 * itself out for the primary screen in landscape or portrait. Three list pages (main, add, edit)
 * are filled by worker threads. Each worker reads the XML and the app list from MetroAppsSearcher,
 * then posts one row at a time to the UI thread through the Dispatcher. The add and edit pages
 * keep each row's button, check image and app entry in static lists that share one index, and the
 * OK and delete handlers read those lists back. The static rotation and scale factors, set on
 * resize, are shared by the layout and row code. Another process can send WM_COPYDATA text that
 * triggers a delete or brings this window forward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Resources;
using System.IO;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Diagnostics;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Threading;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Core;
using System.Runtime.InteropServices;
using System.IO.Compression;
using Windows.Storage.Streams;
using System.Windows.Threading;

namespace ReadingMode
{
    public partial class MainWindow : Window
    {
        #region member

        /// <summary>
        /// Win32 WM_COPYDATA, 0x4A. MainWindow_SourceInitialized lets this same value through the
        /// message filter and WndProc matches it, so both uses must change together.
        /// </summary>
        public const int WM_COPYDATA = 74;
        /// <summary>
        /// The folder the executable sits in, whatever directory the process was started from.
        /// XmlPath lies there.
        /// </summary>
        public static string ProgramDataPath = Path.GetDirectoryName(AppContext.BaseDirectory);
        /// <summary>
        /// XmlPath is the shared settings file. The add flow and DoDelete read and write it with
        /// readXML and writeXML. The add flow also appends its choices to the per-user file
        /// CurrentUserXmlPath, which the main and edit pages read.
        /// </summary>
        public static string XmlPath = ProgramDataPath + "/setting.xml";
        /// <summary>
        /// Per-user settings file under the roaming application data folder. The constructor
        /// creates its folder and file when they are absent. The code below reads it through
        /// XMLControler for the enable flag, the mode, the chosen /setting/metro and
        /// /setting/desktop entries and the /setting/recommand entries used by the edit page.
        /// </summary>
        private string CurrentUserXmlPath = Environment.GetFolderPath(
                Environment.SpecialFolder.ApplicationData) +
                "\\ReadingModeUISetting" + "\\" + "setting.xml";
        /// <summary>
        /// Add-page row state. Entry i of each Recommand list (button, check image, app) describes
        /// the same row, and so does entry i of each ALL list, because SetAddAppList appends all
        /// three inside one UI-thread action. RB_Click, AB_Click and BOk_AddGrid_Click depend on
        /// that index match.
        /// </summary>
        public static List<Button> ListRecommandAppButton = new List<Button>();
        public static List<Image> ListRecommandAppCheckImage = new List<Image>();
        public static List<Button> ListALLAppButton = new List<Button>();
        public static List<Image> ListALLAppCheckImage = new List<Image>();
        public static List<MetroAppsElement> ListRecommandAppElement = new List<MetroAppsElement>();
        public static List<MetroAppsElement> ListALLAppElement = new List<MetroAppsElement>();
        /// <summary>
        /// Edit-page versions of the lists above, plus each row's highlight grid as a fourth list
        /// at the same index. SetEditAppList fills them, and EditRB_Click, EditAB_Click,
        /// BEditDelete_Grid_Click and DoDelete read them by index.
        /// </summary>
        public static List<Button> ListEditRecommandAppButton = new List<Button>();
        public static List<Image> ListEditRecommandAppCheckImage = new List<Image>();
        public static List<Grid> ListEditRecommandAppBackgroundGrid = new List<Grid>();
        public static List<Button> ListEditALLAppButton = new List<Button>();
        public static List<Image> ListEditALLAppCheckImage = new List<Image>();
        public static List<Grid> ListEditALLAppBackgroundGrid = new List<Grid>();
        public static List<MetroAppsElement> ListEditRecommandAppElement = new List<MetroAppsElement>();
        public static List<MetroAppsElement> ListEditALLAppElement = new List<MetroAppsElement>();
        /// <summary>
        /// The single image object that marks a row as checked. Click handlers set a row's Source
        /// to this instance or to null, and every save path tests Source == BitmapCheckImage by
        /// reference. A newly loaded copy of the same picture would therefore read as unchecked.
        /// </summary>
        private BitmapImage BitmapCheckImage = new BitmapImage(new Uri("pack://application:,,,/images/briveria_check.png", UriKind.Absolute));
        private Brush CheckButtonBrushes = (Brush)(new BrushConverter().ConvertFrom("#FFFFFFFF"));

        private DeleteWindow DW;
        /// <summary>
        /// Index used for every Multi_Language array. initStrings sets it to 0 and nothing in this
        /// class changes it.
        /// </summary>
        private int myLanguage;
        /// <summary>
        /// Width and height ratios of the primary screen to the 1366 by 768 design size. For
        /// example, 1920×1080 gives sw ≈ 1.4056 and sh = 1.40625. Both are static and reInit
        /// refreshes them on resize.
        /// </summary>
        private static double sw = SystemParameters.PrimaryScreenWidth / 1366;
        private static double sh = SystemParameters.PrimaryScreenHeight / 768;
        /// <summary>
        /// fh scales font sizes by the square root of the screen area relative to the design size,
        /// since 1366 × 768 = 1049088, so fonts grow as the boxes do. On a 1920×1080 screen, fh =
        /// √(2073600/1049088) ≈ 1.406, so a 16-unit font becomes about 22.5.
        /// </summary>
        private static double fh = Math.Sqrt(SystemParameters.PrimaryScreenWidth * SystemParameters.PrimaryScreenHeight / 1049088.000);
        /// <summary>
        /// Milliseconds a list-building thread sleeps after posting a row, so rows reach the screen
        /// one by one. Forty rows cost at least 1.2 s of build time.
        /// </summary>
        private int sleeptime = 30;
        /// <summary>
        /// Lowercased UI culture name, so en-US becomes en-us.
        /// </summary>
        private string language = CultureInfo.CurrentUICulture.ToString().ToLower();

        /// <summary>
        /// These fields hold the comma-joined lists read from XmlPath by SetAddAppList.
        /// BOk_AddGrid_Click starts from them, so they reflect the file only as of the last
        /// SetAddAppList run. DoDelete reads the file itself.
        /// </summary>
        private static string MetroAppIDsString = "";
        private static string DesktopAppExesString = "";
        private static string MetroAppNamesString = "";
        private static string DesktopAppNamesString = "";
        /// <summary>
        /// Hides the scroll bars of the main and edit lists one second after the last mouse move
        /// over either list. The MouseMove handlers restart it.
        /// </summary>
        private DispatcherTimer EditScrollTimer;
        /// <summary>
        /// Static, so worker threads and the actions they post see the value set by the latest
        /// MainWindow_SizeChanged. It stays 0 until that handler first runs.
        /// </summary>
        private static int rotation;// 0 為水平 ,1 是垂直 
        /// <summary>
        /// Busy flags, 1 while SetMainSelectedAppList or SetEditAppList is building. A second call
        /// that arrives then returns at once instead of clearing and refilling the same panel.
        /// </summary>
        int isMainListSetting;
        int isEditListSetting;

        #endregion

        #region DLL Import

        /// <summary>
        /// A null class name matches any window class, so only the title decides the match.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        public static extern uint GetMessageExtraInfo();

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern uint RegisterWindowMessage(string lpString);

        /// <summary>
        /// Lets one message number past User Interface Privilege Isolation for a single window.
        /// RegistryAdminWindowMessage calls it.
        /// </summary>
        [DllImport("user32")]
        public static extern bool ChangeWindowMessageFilterEx(IntPtr hWnd, uint msg, ChangeWindowMessageFilterExAction action, ref CHANGEFILTERSTRUCT changeInfo);
        #endregion

        #region MainWindow

        /// <summary>
        /// Order matters here. The single-instance check runs before any setup, and the settings
        /// folder and file exist before the first LoadXmlSetting. Strings load before the sort box
        /// is filled. SelectedIndex is set before the sort handler is attached, so construction
        /// does not start a list build.
        /// </summary>
        public MainWindow()
	    {
		    InitializeComponent();

            TSettingEnable.Visibility = Visibility.Hidden;
            TSettingSettingEnable.Visibility = Visibility.Hidden;

            //防止多開
            IntPtr hd = FindWindow(null, "BRIVERIA_Reading_Mode");

            // A window already holding this title counts as a running copy. It is sent "Start",
            // the text WndProc answers with RaiseToTop, and this process asks to shut down.
            // Shutdown does not end this constructor, so the setup below still runs.
            if (hd != (IntPtr)0)
            {
                Send_Message.SendMessage("BRIVERIA_Reading_Mode", "Start");
                Application.Current.Shutdown();
            }

            // The bottom bar and second divider appear only on the edit and settings pages.
            // BMain_edit_Click and BSetting_Click show them, and the back, cancel and OK handlers
            // hide them again.
            GBot.Visibility = Visibility.Hidden;
            motherLine2.Visibility = Visibility.Hidden;
            // SourceInitialized is the first point at which the window has an HWND, which the
            // message filter and hook need.
            this.SourceInitialized += this.MainWindow_SourceInitialized;
            this.Loaded += this.MainWindow_Loaded;
            

            // The folder must exist before CreateXml can write the file inside it. Both steps run
            // only when the target is absent, so later starts keep the user's stored choices.
            string CommonAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            CommonAppDataPath = CommonAppDataPath + "\\ReadingModeUISetting\\";
            if (!Directory.Exists(CommonAppDataPath))
            {
                Directory.CreateDirectory(CommonAppDataPath);
            }
            if (!File.Exists(CurrentUserXmlPath))
            {
                XMLControler.CreateXml(CurrentUserXmlPath);
            }

            initStrings();

            // Index 0 holds the SortName label and index 1 the SortDate label. SortMode 0 selects
            // index 1 and any other SortMode selects index 0, the reverse of the mapping in
            // CBSort_SelectionChanged.
            this.CBSort.Items.Add(Multi_Language.SortName[0]);
            this.CBSort.Items.Add(Multi_Language.SortDate[0]);
            if (MetroAppsSearcher.SortMode == 0)
            {
                this.CBSort.SelectedIndex = 1;
            }
            else
            {
                this.CBSort.SelectedIndex = 0;
            }

            // Attached only after SelectedIndex is set, so the selection above does not start a
            // rebuild during construction.
            CBSort.SelectionChanged += this.CBSort_SelectionChanged;

            // All four scroll viewers share one wheel handler and one boundary handler, so wheel
            // steps and edge behaviour are the same on every page.
            this.AllSV.PreviewMouseWheel += this.AllSV_PreviewMouseWheel;
            this.RecommandSV.PreviewMouseWheel += this.AllSV_PreviewMouseWheel;
            this.MainSelectedAppSV.PreviewMouseWheel += this.AllSV_PreviewMouseWheel;
            this.EditAppSV.PreviewMouseWheel += this.AllSV_PreviewMouseWheel;
            this.AllSV.ManipulationBoundaryFeedback += this.AllSV_ManipulationBoundaryFeedback;
            this.RecommandSV.ManipulationBoundaryFeedback += this.AllSV_ManipulationBoundaryFeedback;
            this.MainSelectedAppSV.ManipulationBoundaryFeedback += this.AllSV_ManipulationBoundaryFeedback;
            this.EditAppSV.ManipulationBoundaryFeedback += this.AllSV_ManipulationBoundaryFeedback;
            // SizeChanged does the first real layout. It picks the orientation and calls
            // initHorizontalUI or initVerticalUI, which the constructor never calls itself.
            SizeChanged += this.MainWindow_SizeChanged;

            // Any stored value other than the exact text "false" is treated as enabled.
            var EnableContent = XMLControler.LoadXmlSetting(CurrentUserXmlPath, "enable");
            if (EnableContent.Equals("false"))
            {
                SBmother.StatusOn = false;
                // The header button's Style carries its on or off look. BEnable_Click later
                // compares the Style to decide which way to toggle.
                BEnable.Style = FindResource("BackEnableStyle") as Style;
                TSettingEnable.Text = Multi_Language.off[0];
            }
            else
            {
                SBmother.StatusOn = true;
                BEnable.Style = FindResource("BackEnable_on_Style") as Style;
                TSettingEnable.Text = Multi_Language.on[0];
            }
            // Both switches write the same "enable" key, so the header switch and the
            // settings-page switch change one shared setting.
            SBmother.StatusChangeEvent += this.SBmother_StatusChangeEvent;
            SBsetting.StatusChangeEvent += this.SBsetting_StatusChangeEvent;

            // Mouse movement shows the horizontal scroll bar and touch hides it. The shared timer
            // hides it again after one second without mouse movement.
            this.MainSelectedAppSV.MouseMove += new MouseEventHandler(MainSelectedAppSV_MouseMove);
            this.EditAppSV.MouseMove += new MouseEventHandler(EditAppSV_MouseMove);
            this.MainSelectedAppSV.TouchDown += new EventHandler<System.Windows.Input.TouchEventArgs>(MainSelectedAppSV_TouchDown);
            this.MainSelectedAppSV.TouchEnter += new EventHandler<System.Windows.Input.TouchEventArgs>(MainSelectedAppSV_TouchEnter);
            this.EditAppSV.TouchDown += new EventHandler<System.Windows.Input.TouchEventArgs>(EditAppSV_TouchDown);
            this.EditAppSV.TouchEnter += new EventHandler<System.Windows.Input.TouchEventArgs>(EditAppSV_TouchEnter);

            // The one-second interval is restarted only by the two MouseMove handlers.
            EditScrollTimer = new System.Windows.Threading.DispatcherTimer();
            EditScrollTimer.Tick += new EventHandler(EditScrollTimer_Tick);
            EditScrollTimer.Interval = TimeSpan.FromMilliseconds(1000);

        }

        /// <summary>
        /// A touch entering or pressing the edit list hides its scroll bar at once, without waiting
        /// for the timer.
        /// </summary>
        private void EditAppSV_TouchEnter(object sender, TouchEventArgs e)
        {
            this.EditAppSV.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
        }

        private void EditAppSV_TouchDown(object sender, TouchEventArgs e)
        {
            this.EditAppSV.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
        }

        /// <summary>
        /// In either orientation, touch hides the main list's horizontal scroll bar straight away.
        /// </summary>
        private void MainSelectedAppSV_TouchEnter(object sender, System.Windows.Input.TouchEventArgs e)
        {
            if (rotation == 0)
            {
                this.MainSelectedAppSV.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
            }
            else
            {
                this.MainSelectedAppSV.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
            }
        }

        private void MainSelectedAppSV_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            if (rotation == 0)
            {
                this.MainSelectedAppSV.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
            }
            else
            {
                this.MainSelectedAppSV.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
            }
        }

        /// <summary>
        /// Hides the horizontal bars of both lists. The timer is not stopped here, so it keeps
        /// ticking every second until the next mouse move restarts it.
        /// </summary>
        private void EditScrollTimer_Tick(object sender, EventArgs e)
        {
            this.EditAppSV.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;

            if (rotation == 0)
            {
                this.MainSelectedAppSV.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
            }
            else
            {
                this.MainSelectedAppSV.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
            }
        }

        /// <summary>
        /// Touch and pen input raise promoted mouse events that carry a StylusDevice, so a null one
        /// means a real mouse. Stopping and restarting the timer pushes the hide back to one second
        /// after the latest move.
        /// </summary>
        private void EditAppSV_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.StylusDevice == null)
            {
                EditScrollTimer.Stop();
                this.EditAppSV.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                EditScrollTimer.Start();
            }


        }

        /// <summary>
        /// Same pattern as the edit list, with the same timer. A move over either list restarts the
        /// one-second countdown for both.
        /// </summary>
        private void MainSelectedAppSV_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.StylusDevice == null)
            {
                EditScrollTimer.Stop();
                if (rotation == 0)
                {
                    this.MainSelectedAppSV.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                }
                else
                {
                    this.MainSelectedAppSV.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                }
                EditScrollTimer.Start();
            }

        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Settings-page switch. Off dims both radio buttons and their descriptions to half opacity
        /// and disables them; on restores them. Either way the value is written to the per-user
        /// file at once, so it stays even if the page is left by Cancel.
        /// </summary>
        private void SBsetting_StatusChangeEvent()
        {
            if (SBsetting.StatusOn == false)
            {
                RBSetting1.Opacity = 0.5;
                TRBSetting1.Opacity = 0.5;
                RBSetting2.Opacity = 0.5;
                TRBSetting2.Opacity = 0.5;
                XMLControler.SaveXmlSetting(CurrentUserXmlPath, "enable", "false");
                RBSetting1.IsEnabled = false;
                RBSetting2.IsEnabled = false;
                TSettingSettingEnable.Text = Multi_Language.off[0];
            }
            else
            {
                RBSetting1.Opacity = 1;
                TRBSetting1.Opacity = 1;
                RBSetting2.Opacity = 1;
                TRBSetting2.Opacity = 1;
                XMLControler.SaveXmlSetting(CurrentUserXmlPath, "enable", "true");
                RBSetting1.IsEnabled = true;
                RBSetting2.IsEnabled = true;
                TSettingSettingEnable.Text = Multi_Language.on[0];
            }

        }

        /// <summary>
        /// Main-page header switch. It saves the same key as the settings switch and enables or
        /// disables the radio buttons, without changing their opacity.
        /// </summary>
        private void SBmother_StatusChangeEvent()
        {
            if (SBmother.StatusOn == false)
            {
                XMLControler.SaveXmlSetting(CurrentUserXmlPath, "enable", "false");
                RBSetting1.IsEnabled = false;
                RBSetting2.IsEnabled = false;
                TSettingEnable.Text = Multi_Language.off[0];
            }
            else
            {
                XMLControler.SaveXmlSetting(CurrentUserXmlPath, "enable", "true");
                RBSetting1.IsEnabled = true;
                RBSetting2.IsEnabled = true;
                TSettingEnable.Text = Multi_Language.on[0];
            }
        }

        /// <summary>
        /// Recomputes the static scale factors with the same formulas as their initializers, so
        /// later layout and font sizes follow a resolution or rotation change.
        /// </summary>
        private void reInit()
        {
            sw = SystemParameters.PrimaryScreenWidth / 1366;
            sh = SystemParameters.PrimaryScreenHeight / 768;
            fh = Math.Sqrt(SystemParameters.PrimaryScreenWidth * SystemParameters.PrimaryScreenHeight / 1049088.000);
        }

        /// <summary>
        /// Runs on the UI thread, so the one-second sleep blocks input and rendering before the
        /// screen metrics are read again. SetUI and this class then both refresh their factors, the
        /// layout is rebuilt for the new shape, and the visible list is rebuilt.
        /// </summary>
        private void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Thread.Sleep(1000);
            SetUI.reInit();
            this.reInit();

            // Orientation comes from the primary screen, not from this window's size. A square
            // screen takes the portrait branch.
            if (SystemParameters.PrimaryScreenWidth > SystemParameters.PrimaryScreenHeight)
            {
                rotation = 0;
                this.initHorizontalUI();
            }
            else
            {
                rotation = 1;
                this.initVerticalUI();
            }


            // SetMainSelectedAppList, started below through CBSort_SelectionChanged when the main
            // page shows, posts its own scroll-bar settings. Those run after this handler returns
            // and replace the values set here.
            this.EditAppSV.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;

            if (rotation == 0)
            {
                this.MainSelectedAppSV.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            }
            else
            {
                this.MainSelectedAppSV.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;

            }
            // Called with null arguments only to rebuild the visible page's list at the new size.
            // It also recomputes SortMode from the current selection, which gives the same value.
            this.CBSort_SelectionChanged(null, null);

        }

        /// <summary>
        /// Multi_Language is prepared by the two calls at the top before any lookup. Every lookup
        /// below then reads index 0.
        /// </summary>
        private void initStrings()
        {
            Multi_Language.setLanguageIndex();
            Multi_Language.setLanguageStrings();

            this.myLanguage = 0;
            BMain_edit.Content = Multi_Language.edit[this.myLanguage];
            this.Tmain.Text = Multi_Language.TReading_mode[this.myLanguage];
            this.TBMain_title.Text = Multi_Language.TApplication[this.myLanguage];
            this.TBMain_empty.Text = Multi_Language.TEmpty[this.myLanguage];
            this.TBAdd1.Text = Multi_Language.addTitle1[this.myLanguage];
            this.TBAdd2.Text = Multi_Language.addTitle2[this.myLanguage];
            this.BCancel_AddGrid.Content = Multi_Language.LCancel[this.myLanguage];
            this.BOk_AddGrid.Content = Multi_Language.LOk[this.myLanguage];
            this.TBEdit1.Text = Multi_Language.addTitle1[this.myLanguage];
            this.TBEdit2.Text = Multi_Language.addTitle2[this.myLanguage];
            this.BEditCancel_Grid.Content = Multi_Language.LCancel[this.myLanguage];
            this.BEditDelete_Grid.Content = Multi_Language.LDelete[this.myLanguage];
            this.TSetting_Title.Text = Multi_Language.TReading_mode[this.myLanguage];
            this.TSetting_SubTitle.Text = Multi_Language.TSetting_SubTitle[this.myLanguage];
            this.TSetting_ModeTitle.Text = Multi_Language.TMode[this.myLanguage];
            this.RBSetting1.Content = Multi_Language.RBSetting1String[this.myLanguage];
            this.RBSetting2.Content = Multi_Language.RBSetting2String[this.myLanguage];
            this.TRBSetting1.Text = Multi_Language.TRBSetting1[this.myLanguage];
            this.TRBSetting2.Text = Multi_Language.TRBSetting2[this.myLanguage];
            this.BSettingCancel_Grid.Content = Multi_Language.LCancel[this.myLanguage];
            this.BSettingOk_Grid.Content = Multi_Language.LOk[this.myLanguage];
        }

        #region SetAppList
        /// <summary>
        /// Sort index 0 sets SortMode to 1 and any other index sets it to 0. Then the list of the
        /// visible page is rebuilt on a new thread, checking main, add and edit in that order. If
        /// the settings page is showing, only SortMode changes.
        /// </summary>
        private void CBSort_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            if (CBSort.SelectedIndex == 0)
            {
                MetroAppsSearcher.SortMode = 1;
            }
            else
            {
                MetroAppsSearcher.SortMode = 0;
            }

            if (this.MainGrid.Visibility == Visibility.Visible)
            {

                // SetApartmentState must come before Start, because a thread's apartment cannot
                // change once it runs. The builder sends all of its UI work back through
                // Dispatcher.BeginInvoke.
                Thread th = new Thread(this.SetMainSelectedAppList);
                th.SetApartmentState(ApartmentState.STA);
                th.Start();

            }
            else if (this.AddGrid.Visibility == Visibility.Visible)
            {

                Thread th = new Thread(this.SetAddAppList);
                th.SetApartmentState(ApartmentState.STA);
                th.Start();

            }
            else if(this.EditGrid.Visibility == Visibility.Visible)
            {
                Thread th = new Thread(this.SetEditAppList);
                th.SetApartmentState(ApartmentState.STA);
                th.Start();
            }
        }
        #endregion

        #region handle Process Message
        /// <summary>
        /// Runs once the HWND exists. Both the filter change and the hook must be in place for
        /// WndProc to receive WM_COPYDATA sent from another process.
        /// </summary>
        private void MainWindow_SourceInitialized(object sender, EventArgs e)
        {
            //Get this window's handle
            IntPtr windowHandle = new WindowInteropHelper(this).Handle;
            //Add MessageReceiver to window
            //privileges - If this message is received from a sending process whose integrity level is lower than this process’s integrity level, the system allows the message through without filtering it. 
            RegistryAdminWindowMessage(windowHandle, WM_COPYDATA);
            // The hook sees every message for this window before WPF handles it.
            HwndSource source = HwndSource.FromHwnd(windowHandle);
            source.AddHook(WndProc);
        }

        #endregion

        /// <summary>
        /// The radio buttons follow this check box, and nothing is written to the settings file.
        /// </summary>
        private void CBSetting_Unchecked(object sender, RoutedEventArgs e)
        {
            this.RBSetting1.IsEnabled = false;
            this.RBSetting2.IsEnabled = false;
        }

        private void CBSetting_Checked(object sender, RoutedEventArgs e)
        {
            this.RBSetting1.IsEnabled = true;
            this.RBSetting2.IsEnabled = true;
        }

        /// <summary>
        /// Marking the event handled stops WPF from shifting the whole window when a touch pan runs
        /// past the end of the content.
        /// </summary>
        private void AllSV_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
        #endregion

        #region BRIVERIA UI Method

        /// <summary>
        /// Lays out every page for a landscape screen. The numbers are in the 1366 by 768 design
        /// space that sw, sh and fh scale from, and SetUI.setCustomUIElement decides how each slot
        /// is applied.
        /// </summary>
        public void initHorizontalUI()
        {
            // The window fills the primary screen, the same screen the scale factors come from.
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.Height = SystemParameters.PrimaryScreenHeight;
            SetUI.setCustomUIElement(Imain, 39, 48, 35, 50, 0, 0, -1);
            SetUI.setCustomUIElement(Tmain, -1, -1, 101, 38, 0, 0, 54);
            // Close, minimise and settings sit 40 design units apart near the right end of the
            // 1366-unit width.
            SetUI.setCustomUIElement(BClose, 20, 20, 1315, 15, 0, 0, -1);
            SetUI.setCustomUIElement(BMin, 20, 20, 1275, 15, 0, 0, -1);
            SetUI.setCustomUIElement(BSetting, 20, 20, 1235, 15, 0, 0, -1);
            SetUI.setCustomUIElement(CBSort, 39, 260, 0, 167, 33, 0, 20);
            SetUI.setCustomUIElement(BBack, 40, 40, 45, 51, 0, 0, -1);
            // Full-width divider, since 1366 is the whole design width. The portrait layout uses
            // 768 for the same line.
            SetUI.setCustomUIElement(motherLine1, 2, 1366, 0, 140, 0, 0, -1);
            SetUI.setCustomUIElement(motherLine2, 2, 1366, 0, 662, 0, 0, -1);
            SetUI.setCustomUIElement(SBmother, 31, 106, 511, 60, 0, 0, -1);
            SetUI.setCustomUIElement(TSettingEnable, -1, -1, 632, 60, 0, 0, 24);
            SetUI.setCustomUIElement(BEnable, 33, 115, 456, 46, 0, 0, -1);
            SetUI.setCustomUIElement(GBot, 107, -1, 0, 661, 0, 0, -1);
            // Copies the scaled width into the height, so the back button stays square even if its
            // two sides were scaled by different factors.
            this.BBack.Height = BBack.Width;
            SetUI.setCustomUIElement(TBMain_title, -1, -1, 35, 167, 0, 0, 36);
            SetUI.setCustomUIElement(BMain_edit, 39, 86, 0, 167, 307, 0, 20);
            SetUI.setCustomUIElement(BMain_add, 39, 39, 0, 167, 403, 0, 20);
            // The main list's viewer takes the area under the 167-unit header row, 1308 units wide
            // starting 35 units in.
            SetUI.setCustomUIElement(MainSelectedAppSV, 483, 1308, 35, 250, 0, 0, -1);
            SetUI.setCustomUIElement(MainSelectedAppList, -1, -1, 10, 10, 10, 10, -1);
            SetUI.setCustomUIElement(TBMain_empty, -1, -1, 78, 409, 0, 0, 28);
            SetUI.setCustomUIElement(LineAdd1, 2, 440, 31, 117, 0, 0, -1);
            SetUI.setCustomUIElement(LineAdd2, 2, 828, 502, 117, 0, 0, -1);
            SetUI.setCustomUIElement(TBAdd1, -1, -1, 31, 89, 0, 0, 20);
            SetUI.setCustomUIElement(TBAdd2, -1, -1, 502, 89, 0, 0, 20);
            SetUI.setCustomUIElement(RecommandSV, 522, 440, 31, 139, 0, 0, -1);
            SetUI.setCustomUIElement(RecommandList, -1, -1, 10, 10, 10, 10, -1);
            SetUI.setCustomUIElement(AllSV, 522, 828, 502, 139, 0, 0, -1);
            SetUI.setCustomUIElement(AllList, -1, -1, 10, 10, 10, 10, -1);
            SetUI.setCustomUIElement(BCancel_AddGrid, 45, 165, 0, 0, 220, 26, 16);
            SetUI.setCustomUIElement(BOk_AddGrid, 45, 165, 0, 0, 36, 26, 16);
            SetUI.setCustomUIElement(LineEdit1, 2, 440, 31, 153, 0, 0, -1);
            SetUI.setCustomUIElement(LineEdit2, 2, 836, 502, 153, 0, 0, -1);
            // The edit page's viewer spans the full design width. EditAppGrid inside it is widened
            // later by SetEditAppList to fit the app count.
            SetUI.setCustomUIElement(EditAppSV, 441, 1366, 0, 220, 0, 0, -1);
            SetUI.setCustomUIElement(EditAppGrid, 466, -1, 0, 0, 0, 0, -1);
            SetUI.setCustomUIElement(TBEdit1, -1, -1, 45, 0, 0, 0, 36);
            SetUI.setCustomUIElement(TBEdit2, -1, -1, 629, 0, 0, 0, 36);
            SetUI.setCustomUIElement(EditRecommandList, 300, 535, 45, 100, 0, 0, -1);
            SetUI.setCustomUIElement(EditAllList, 300, -1, 626, 100, 0, 0, -1);
            SetUI.setCustomUIElement(BEditCancel_Grid, 45, 165, 0, 0, 220, 9, 16);
            SetUI.setCustomUIElement(BEditDelete_Grid, 39, 125, 0, 0, 36, 30, 20);
            SetUI.setCustomUIElement(TSetting_Title, -1, -1, 57, 171, 0, 0, 36);
            SetUI.setCustomUIElement(BSettingEnable, 33, 115, 430, 178, 0, 0, -1);

            SetUI.setCustomUIElement(TSetting_SubTitle, -1, 1080, 58, 230, 0, 0, 18);
            SetUI.setCustomUIElement(TSetting_ModeTitle, -1, 530, 58, 320, 0, 0, 22);
            SetUI.setCustomUIElement(LineSetting1, 2, 1248, 58, 353, 60, 0, 16);

            SetUI.setCustomUIElement(SBsetting, 31, 106, 346, 181, 0, 0, -1);

            SetUI.setCustomUIElement(RBSetting1, -1, 329, 59, 387, 0, 0, -1);

            SetUI.setCustomUIElement(RBSetting2, -1, 329, 59, 477, 0, 0, -1);

            SetUI.setCustomUIElement(TRBSetting1, -1, 1000, 90, 420, 0, 0, 18);

            SetUI.setCustomUIElement(TRBSetting2, -1, 1000, 90, 518, 0, 0, 18);

            SetUI.setCustomUIElement(TSettingSettingEnable, -1, -1, 468, 181, 0, 0, 24);

            SetUI.setCustomUIElement(BSettingCancel_Grid, 45, 165, 0, 0, 220, 7, 16);

            SetUI.setCustomUIElement(BSettingOk_Grid, 39, 125, 0, 0, 36, 30, 20);

            // One shared transform is applied to both radio buttons. For example, with fh ≈ 1.406
            // on a 1920×1080 screen, the scale is about 1.97.
            ScaleTransform myST = new ScaleTransform(1.4*fh, 1.4*fh, 0, 0);
            RBSetting1.LayoutTransform = myST;
            RBSetting2.LayoutTransform = myST;

        }

        /// <summary>
        /// Portrait version of initHorizontalUI, used when the primary screen is at least as tall
        /// as it is wide. Right-side buttons move left by 1366 − 768 = 598 units, so BClose goes
        /// from 1315 to 717, and the list areas are taller (MainSelectedAppSV is 940 high instead
        /// of 483).
        /// </summary>
        public void initVerticalUI()
        {
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.Height = SystemParameters.PrimaryScreenHeight;

            SetUI.setCustomUIElement(Imain, 39, 48, 35, 50, 0, 0, -1);
            SetUI.setCustomUIElement(Tmain, -1, -1, 101, 38, 0, 0, 54);
            SetUI.setCustomUIElement(BClose, 20, 20, 717, 15, 0, 0, -1);
            SetUI.setCustomUIElement(BMin, 20, 20, 677, 15, 0, 0, -1);
            SetUI.setCustomUIElement(BSetting, 20, 20, 637, 15, 0, 0, -1);
            SetUI.setCustomUIElement(CBSort, 39, 260, 0, 207, 33, 0, 20);
            SetUI.setCustomUIElement(BBack, 40, 40, 45, 51, 0, 0, -1);
            SetUI.setCustomUIElement(motherLine1, 2, 768, 0, 140, 0, 0, -1);
            // The second divider and bottom bar move from 662 to 1260 so they sit near the bottom
            // of the taller screen.
            SetUI.setCustomUIElement(motherLine2, 2, 768, 0, 1260, 0, 0, -1);
            SetUI.setCustomUIElement(SBmother, 31, 106, 511, 60, 0, 0, -1);
            SetUI.setCustomUIElement(TSettingEnable, -1, -1, 632, 60, 0, 0, 24);
            SetUI.setCustomUIElement(BEnable, 33, 115, 456, 46, 0, 0, -1);
            SetUI.setCustomUIElement(GBot, 107, -1, 0, 1259, 0, 0, -1);

            SetUI.setCustomUIElement(BMain_edit, 39, 86, 0, 207, 307, 0, 20);
            SetUI.setCustomUIElement(BMain_add, 39, 39, 0, 207, 403, 0, 20);
            this.BBack.Height = BBack.Width;
            SetUI.setCustomUIElement(TBMain_title, -1, -1, 35, 207, 0, 0, 28);
            SetUI.setCustomUIElement(MainSelectedAppSV, 940, 708, 31, 335, 0, 0, -1);
            SetUI.setCustomUIElement(MainSelectedAppList, -1, -1, 10, 10, 10, 10, -1);
            SetUI.setCustomUIElement(TBMain_empty, -1, 500, 78, 409, 0, 0, 28);
            SetUI.setCustomUIElement(LineAdd1, 2, 440, 31, 117, 0, 0, -1);
            SetUI.setCustomUIElement(LineAdd2, 2, 828, 502, 117, 0, 0, -1);
            SetUI.setCustomUIElement(TBAdd1, -1, -1, 31, 89, 0, 0, 20);
            SetUI.setCustomUIElement(TBAdd2, -1, -1, 502, 89, 0, 0, 20);
            SetUI.setCustomUIElement(RecommandSV, 522, 440, 31, 139, 0, 0, -1);
            SetUI.setCustomUIElement(RecommandList, -1, -1, 10, 10, 10, 10, -1);
            SetUI.setCustomUIElement(AllSV, 522, 828, 502, 139, 0, 0, -1);
            SetUI.setCustomUIElement(AllList, -1, -1, 10, 10, 10, 10, -1);
            SetUI.setCustomUIElement(BCancel_AddGrid, 45, 165, 0, 0, 220, 26, 16);
            SetUI.setCustomUIElement(BOk_AddGrid, 45, 165, 0, 0, 36, 26, 16);
            SetUI.setCustomUIElement(LineEdit1, 2, 708, 31, 153, 0, 0, -1);
            SetUI.setCustomUIElement(LineEdit2, 2, 836, 31, 736, 0, 0, -1);
            SetUI.setCustomUIElement(BEditCancel_Grid, 45, 165, 0, 0, 220, 30, 16);
            SetUI.setCustomUIElement(BEditDelete_Grid, 45, 165, 0, 0, 36, 30, 16);
            SetUI.setCustomUIElement(EditAppSV, 925, 768, 0, 335, 0, 0, -1);
            SetUI.setCustomUIElement(EditAppGrid, 790, -1, 0, 0, 0, 0, -1);
            SetUI.setCustomUIElement(TBEdit1, -1, -1, 45, 0, 0, 0, 36);
            SetUI.setCustomUIElement(TBEdit2, -1, -1, 629, 0, 0, 0, 36);
            SetUI.setCustomUIElement(EditRecommandList, 790, 535, 45, 100, 0, 0, -1);
            SetUI.setCustomUIElement(EditAllList, 790, -1, 626, 100, 0, 0, -1);

            SetUI.setCustomUIElement(TSetting_Title, -1, -1, 57, 196, 0, 0, 36);
            SetUI.setCustomUIElement(BSettingEnable, 33, 115, 430, 178, 0, 0, -1);

            SetUI.setCustomUIElement(TSetting_SubTitle, -1, 1080, 58, 265, 0, 0, 18);
            SetUI.setCustomUIElement(TSetting_ModeTitle, -1, 530, 58, 365, 0, 0, 22);
            SetUI.setCustomUIElement(LineSetting1, 2, 1248, 58, 398, 60, 0, 16);

            SetUI.setCustomUIElement(SBsetting, 31, 106, 346, 206, 0, 0, -1);

            SetUI.setCustomUIElement(RBSetting1, -1, 329, 59, 462, 0, 0, -1);

            SetUI.setCustomUIElement(RBSetting2, -1, 329, 59, 572, 0, 0, -1);

            SetUI.setCustomUIElement(TRBSetting1, 60, 600, 90, 485, 0, 0, 20);

            SetUI.setCustomUIElement(TRBSetting2, -1, 600, 90, 593, 0, 0, 20);

            SetUI.setCustomUIElement(TSettingSettingEnable, -1, -1, 468, 206, 0, 0, 24);

            SetUI.setCustomUIElement(BSettingCancel_Grid, 45, 165, 0, 0, 220, 30, 16);

            SetUI.setCustomUIElement(BSettingOk_Grid, 45, 165, 0, 0, 37, 30, 16);


            // Radio buttons are scaled more than in landscape. On a 1080×1920 screen fh ≈ 1.406,
            // so 1.6 × 1.406 ≈ 2.25.
            ScaleTransform myST = new ScaleTransform(1.6 * fh, 1.6 * fh, 0, 0);
            RBSetting1.LayoutTransform = myST;
            RBSetting2.LayoutTransform = myST;

        }

        /// <summary>
        /// Sizes the window to the primary screen and passes each listed element to
        /// SetUI.setUIElement, with no position numbers of its own.
        /// </summary>
        public void initUI()
        {
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.Height = SystemParameters.PrimaryScreenHeight;
            SetUI.setUIElement(this.Tmain);
            SetUI.setUIElement(this.BClose);
            SetUI.setUIElement(this.BMin);
            SetUI.setUIElement(this.BSetting);
            SetUI.setUIElement(this.CBSort);
            SetUI.setUIElement(this.BMain_edit);
            SetUI.setUIElement(this.MainSelectedAppSV);
            SetUI.setUIElement(this.MainSelectedAppList);
            SetUI.setUIElement(this.LineAdd1);
            SetUI.setUIElement(this.LineAdd2);
            SetUI.setUIElement(this.TBAdd1);
            SetUI.setUIElement(this.TBAdd2);
            SetUI.setUIElement(this.RecommandSV);
            SetUI.setUIElement(this.RecommandList);
            SetUI.setUIElement(this.AllSV);
            SetUI.setUIElement(this.AllList);
            SetUI.setUIElement(this.BCancel_AddGrid);
            SetUI.setUIElement(this.BOk_AddGrid);
            SetUI.setUIElement(this.RecommandList);
            SetUI.setUIElement(this.LineEdit1);
            SetUI.setUIElement(this.LineEdit2);
            SetUI.setUIElement(this.TBEdit1);
            SetUI.setUIElement(this.TBEdit2);
            SetUI.setUIElement(this.EditRecommandList);
            SetUI.setUIElement(this.EditAllList);
            SetUI.setUIElement(this.BEditCancel_Grid);
            SetUI.setUIElement(this.BEditDelete_Grid);

            SetUI.setUIElement(this.LineSetting1);
            SetUI.setUIElement(this.RBSetting1);
            SetUI.setUIElement(this.RBSetting2);
            SetUI.setUIElement(this.BSettingCancel_Grid);
            SetUI.setUIElement(this.BSettingOk_Grid);
            SetUI.setUIElement(this.BBack);
        }
        #endregion

        /// <summary>
        /// Each wheel notch moves three lines left or right, or up or down in portrait. The Delta
        /// sign picks the direction.
        /// </summary>
        private void AllSV_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer s = sender as ScrollViewer;
            // A positive Delta moves left in landscape or up in portrait. Zero or a negative Delta
            // moves right or down.
            if (e.Delta > 0)
            {
                if (rotation == 0)
                {
                    s.LineLeft();
                    s.LineLeft();
                    s.LineLeft();
                }
                else
                    if (rotation == 1)
                    {
                        s.LineUp();
                        s.LineUp();
                        s.LineUp();
                    }
            }
            else
            {
                if (rotation == 0)
                {
                    s.LineRight();
                    s.LineRight();
                    s.LineRight();
                }
                else
                    if (rotation == 1)
                    {
                        s.LineDown();
                        s.LineDown();
                        s.LineDown();
                    }
            }
            // Handled stops the ScrollViewer's own wheel scrolling, so only these three-line steps
            // apply.
            e.Handled = true;
        }

        #region SetApplist
        /// <summary>
        /// Runs on a worker thread. It reads the chosen IDs and exe paths from the per-user file,
        /// takes the installed-app list from MetroAppsSearcher and posts one tile for each chosen
        /// app, in the searcher's order. Same-priority Dispatcher posts run in the order they were
        /// made, so the clear runs before the first tile and the empty-text check runs after the
        /// last.
        /// </summary>
        public void SetMainSelectedAppList()
        {
            try
            {
                // A build already under way keeps its result and this call leaves the UI alone. A
                // resize can still reach here through CBSort_SelectionChanged while the sort box
                // is disabled.
                if (isMainListSetting == 1)
                {
                    return;
                }

              
                    // The sort box is disabled during the build so a change of order cannot start
                    // another one. The final post enables it again.
                    this.Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        this.CBSort.IsEnabled = false;
                    }));
                

                isMainListSetting = 1;
                
                    this.Dispatcher.BeginInvoke(new System.Action(() =>
                    {

                        this.MainSelectedAppList.Children.Clear();

                    }));
                


                // This reads the selected app IDs and desktop exe paths from the per-user file.
                String[] AppIDs = XMLControler.LoadXmlNodes(CurrentUserXmlPath, "/setting/metro");
                String[] AppExes = XMLControler.LoadXmlNodes(CurrentUserXmlPath, "/setting/desktop");
                
                    this.Dispatcher.BeginInvoke(new System.Action(() =>
                    {

                        // Both orientations get the same settings: items stacked vertically,
                        // panning limited to horizontal, the horizontal bar hidden and the
                        // vertical bar disabled.
                        if (rotation == 0)
                        {
                            this.MainSelectedAppList.Orientation = Orientation.Vertical;
                            this.MainSelectedAppSV.PanningMode = PanningMode.HorizontalOnly;
                            this.MainSelectedAppSV.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                            this.MainSelectedAppSV.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
                        }
                        else
                        {
                            this.MainSelectedAppList.Orientation = Orientation.Vertical;
                            this.MainSelectedAppSV.PanningMode = PanningMode.HorizontalOnly;
                            this.MainSelectedAppSV.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                            this.MainSelectedAppSV.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
                        }

                    }));


                // A new searcher is made for each build. SortMode, a static on MetroAppsSearcher,
                // was set by CBSort_SelectionChanged before this build started.
                MetroAppsSearcher searcher = new MetroAppsSearcher();
                List<MetroAppsElement> appList = searcher.GetMetroAppList();

                foreach (MetroAppsElement app in appList)
                {
                    // An app counts as chosen when its IDorExePath equals a stored metro ID or,
                    // failing that, a stored desktop exe path. string.Equals compares ordinally,
                    // so the case must match exactly.
                    bool isAdded = false;

                    for (int i = 0; i < AppIDs.Length; i++)
                    {
                        if (app.IDorExePath.Equals(AppIDs[i]))
                        {
                            isAdded = true;
                            break;
                        }
                    }

                    for (int i = 0; i < AppExes.Length; i++)
                    {
                        if (isAdded)
                            break;
                        if (app.IDorExePath.Equals(AppExes[i]))
                        {
                            isAdded = true;
                        }
                    }

                    if (isAdded)
                    {

                        // foreach gives each iteration its own app variable, so each posted action
                        // uses the app it was posted for even though it runs later.
                        this.Dispatcher.BeginInvoke(new System.Action(() =>
                        {
                            // In portrait the screen sides are swapped, so tiles keep their
                            // landscape size. On 1080×1920, swx = 1920/1366 ≈ 1.406 and shx =
                            // 1080/768 ≈ 1.406, the same as on 1920×1080.
                            double swx = SystemParameters.PrimaryScreenWidth / 1366;
                            double shx = SystemParameters.PrimaryScreenHeight / 768;
                            if (rotation == 0)
                            {
                                swx = SystemParameters.PrimaryScreenWidth / 1366;
                                shx = SystemParameters.PrimaryScreenHeight / 768;
                            }
                            else
                            {
                                swx = SystemParameters.PrimaryScreenHeight / 1366;
                                shx = SystemParameters.PrimaryScreenWidth / 768;
                            }
                            // Tile of 205 by 213 design units, with a 173-unit square on top for
                            // the icon and 40 units below it for the name.
                            Grid grid = new Grid();
                            grid.Width = 205 * swx;
                            grid.Height = 213 * shx;

                            Grid iconGrid = new Grid();
                            iconGrid.Height = 173 * shx;
                            iconGrid.Width = 173 * swx;
                            iconGrid.HorizontalAlignment = HorizontalAlignment.Center;
                            iconGrid.VerticalAlignment = VerticalAlignment.Top;
                            iconGrid.Margin = new Thickness(0 * swx, 0 * shx, 0, 0);
                            // BrushConverter parses BackgroundColor, so it must be a colour string
                            // WPF accepts. With no colour the square is black.
                            if (app.BackgroundColor != null)
                            {
                                iconGrid.Background = (Brush)(new BrushConverter().ConvertFromString(app.BackgroundColor));
                            }
                            else
                            {
                                iconGrid.Background = Brushes.Black;
                            }


                            Image icon = new Image();
                            // Metro thumbnails fill the square. Desktop icons take 1/2.5 of it,
                            // 173 / 2.5 = 69.2 units, centred.
                            if (app.isMetro == true)
                            {
                                icon.Width = iconGrid.Height;
                                icon.Height = iconGrid.Height;
                            }
                            else
                            {
                                icon.Width = iconGrid.Height / 2.5;
                                icon.Height = iconGrid.Height / 2.5;

                            }

                            icon.VerticalAlignment = VerticalAlignment.Center;
                            icon.HorizontalAlignment = HorizontalAlignment.Center;
                            icon.Source = app.Thumbnail;
                            iconGrid.Children.Add(icon);
                            grid.Children.Add(iconGrid);

                            TextBlock text = new TextBlock();

                            text.TextWrapping = TextWrapping.Wrap;
                            text.Text = app.Name;
                            text.FontFamily = new FontFamily("/ReadingMode;component/font/#DFP Sc Sans Heue30_103");
                            text.FontSize = 16 * fh;
                            text.MaxWidth = iconGrid.Width - 4 * swx;
                            text.Foreground = Brushes.White;
                            text.HorizontalAlignment = HorizontalAlignment.Left;
                            text.VerticalAlignment = VerticalAlignment.Top;

                            // The left margin centres the name's column under the square and adds
                            // 2 units: (205 − 173) / 2 + 2 = 18 at scale 1. The top margin places
                            // the name 4 units below the 173-unit square.
                            text.Margin = new Thickness((grid.Width - iconGrid.Width) / 2 + 2 * shx, iconGrid.Height + 4 * shx, 0, 0);
                            grid.Children.Add(text);

                            MainSelectedAppList.Children.Add(grid);

                        }));

                        // The sleep applies only to chosen apps, so 10 chosen apps add 0.3 s
                        // however many apps are installed.
                        Thread.Sleep(sleeptime);
                    }

                }

                
                // Queued after every tile, so the count here includes all of them. With no chosen
                // app, the empty-page text shows.
                this.Dispatcher.BeginInvoke(new System.Action(() =>
                {

                    if (MainSelectedAppList.Children.Count == 0)
                        TBMain_empty.Visibility = System.Windows.Visibility.Visible;
                    else
                        TBMain_empty.Visibility = System.Windows.Visibility.Hidden;

                }));
                // Cleared on the worker before the re-enable post runs, so a new build can start
                // as soon as this line has run.
                isMainListSetting = 0;
                this.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    this.CBSort.IsEnabled = true;
                }));
            }
            catch (Exception ex)
            {
                // Any exception is shown in a message box, opened from this worker thread.
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Builds the add page on a worker thread. Apps already chosen in the per-user file are
        /// left out. Of the rest, apps named in the shared file's recommand entry go to
        /// RecommandList with RB_Click and all others go to AllList with AB_Click, every row
        /// starting unchecked. It also refreshes the cached comma-joined strings that
        /// BOk_AddGrid_Click extends.
        /// </summary>
        private void SetAddAppList()
        {
            try
            {
                // The panels and all six lists are emptied in one action, so row indexes restart
                // at 0 together before any new row is posted.
                this.Dispatcher.BeginInvoke(new System.Action(() =>
                {

                    RecommandList.Children.Clear();
                    AllList.Children.Clear();

                    // The parallel lists are cleared on the UI thread with the rows, as they are
                    // filled and read there.
                    ListALLAppButton.Clear();
                    ListALLAppCheckImage.Clear();
                    ListRecommandAppButton.Clear();
                    ListRecommandAppCheckImage.Clear();
                    ListRecommandAppElement.Clear();
                    ListALLAppElement.Clear();
                }));


                // These four reads refresh the cached strings from the shared file.
                // BOk_AddGrid_Click later appends to these values, not to the per-user file's, and
                // writes them back.
                MetroAppIDsString = XMLControler.readXML(MainWindow.XmlPath, "//metro", "id");
                DesktopAppExesString = XMLControler.readXML(MainWindow.XmlPath, "//desktop", "exe");
                MetroAppNamesString = XMLControler.readXML(MainWindow.XmlPath, "//metro", "name");
                DesktopAppNamesString = XMLControler.readXML(MainWindow.XmlPath, "//desktop", "name");

                // The apps already chosen are the per-user file's entries, as on the main and
                // edit pages.
                String[] AppIDs = XMLControler.LoadXmlNodes(CurrentUserXmlPath, "/setting/metro");
                String[] AppExes = XMLControler.LoadXmlNodes(CurrentUserXmlPath, "/setting/desktop");
                // The shared file stores recommended IDs and exe paths as comma-joined attributes,
                // which are split here into arrays, so "a,b" gives two entries.
                String[] RecommandAppIDs = XMLControler.readXML(MainWindow.XmlPath, "//recommand", "metro").Split(',');
                String[] RecommandAppExes = XMLControler.readXML(MainWindow.XmlPath, "//recommand", "desktop").Split(',');


                this.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                RecommandList.TouchDown += new EventHandler<System.Windows.Input.TouchEventArgs>(RecommandList_TouchDown);

                // In landscape, both lists lay out horizontally and scroll vertically. In
                // portrait, the recommended list stacks vertically and scrolls horizontally, while
                // the full list keeps its landscape settings.
                if (rotation == 0)
                {
                    this.RecommandList.Orientation = Orientation.Horizontal;
                    this.RecommandSV.PanningMode = PanningMode.VerticalOnly;
                    this.RecommandSV.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                    this.RecommandSV.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                    this.AllList.Orientation = Orientation.Horizontal;
                    this.AllSV.PanningMode = PanningMode.VerticalOnly;
                    this.AllSV.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                    this.AllSV.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                }
                else
                {
                    this.RecommandList.Orientation = Orientation.Vertical;
                    this.RecommandSV.PanningMode = PanningMode.HorizontalOnly;
                    this.RecommandSV.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                    this.RecommandSV.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
                    this.AllList.Orientation = Orientation.Horizontal;
                    this.AllSV.PanningMode = PanningMode.VerticalOnly;
                    this.AllSV.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                    this.AllSV.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                }
                }));

                MetroAppsSearcher searcher = new MetroAppsSearcher();
                List<MetroAppsElement> appList = searcher.GetMetroAppList();

                // Each app lands in one place at most: it is skipped if already chosen, otherwise
                // it goes to the recommended list if named there, otherwise to the full list.
                foreach (MetroAppsElement app in appList)
                {


                    bool isRecommandApp = false;
                    bool isAdded = false;

                    for (int i = 0; i < AppIDs.Length; i++)
                    {
                        if (app.IDorExePath.Equals(AppIDs[i]))
                        {
                            isAdded = true;
                            break;
                        }
                    }

                    for (int i = 0; i < AppExes.Length; i++)
                    {
                        if (isAdded)
                            break;

                        if (app.IDorExePath.Equals(AppExes[i]))
                        {
                            isAdded = true;
                        }
                    }

                    // Recommended matching uses the same exact ordinal comparison, metro IDs first
                    // and desktop exe paths second.
                    if (!isAdded)
                    {
                        for (int i = 0; i < RecommandAppIDs.Length; i++)
                        {
                            if (app.IDorExePath.Equals(RecommandAppIDs[i]))
                            {
                                isRecommandApp = true;
                                break;
                            }
                        }

                        for (int i = 0; i < RecommandAppExes.Length; i++)
                        {
                            if (isRecommandApp)
                                break;
                            if (app.IDorExePath.Equals(RecommandAppExes[i]))
                            {
                                isRecommandApp = true;
                            }
                        }

                        if (isRecommandApp)
                        {

                            this.Dispatcher.BeginInvoke(new System.Action(() =>
                            {
                                double swx = SystemParameters.PrimaryScreenWidth / 1366;
                                double shx = SystemParameters.PrimaryScreenHeight / 768;
                                if (rotation == 0)
                                {
                                    swx = SystemParameters.PrimaryScreenWidth / 1366;
                                    shx = SystemParameters.PrimaryScreenHeight / 768;
                                }
                                else
                                {
                                    swx = SystemParameters.PrimaryScreenHeight / 1366;
                                    shx = SystemParameters.PrimaryScreenWidth / 768;
                                }
                                // Row of 420 by 115 units. The icon square is 0.85 × 115 = 97.75
                                // units on both sides, since both sides come from the row height.
                                Grid grid = new Grid();

                                grid.Width = 420 * swx;
                                grid.Height = 115 * shx;

                                Grid iconGrid = new Grid();
                                iconGrid.Height = grid.Height * 0.85;
                                iconGrid.Width = grid.Height * 0.85;
                                iconGrid.HorizontalAlignment = HorizontalAlignment.Left;
                                iconGrid.VerticalAlignment = VerticalAlignment.Center;
                                iconGrid.Margin = new Thickness(10 * swx, 0, 0, 0);
                                if (app.BackgroundColor != null)
                                {
                                    iconGrid.Background = (Brush)(new BrushConverter().ConvertFromString(app.BackgroundColor));
                                }
                                else
                                {
                                    iconGrid.Background = Brushes.Black;
                                }
                                grid.Children.Add(iconGrid);

                                Image icon = new Image();

                                if (app.isMetro == true)
                                {
                                    icon.Width = iconGrid.Height;
                                    icon.Height = iconGrid.Height;
                                }
                                else
                                {
                                    icon.Width = iconGrid.Height / 2.5;
                                    icon.Height = iconGrid.Height / 2.5;

                                }

                                icon.VerticalAlignment = VerticalAlignment.Center;
                                icon.HorizontalAlignment = HorizontalAlignment.Center;
                                icon.Source = app.Thumbnail;
                                iconGrid.Children.Add(icon);

                                // Name column 250 units wide, starting 20 units past the icon
                                // square's width.
                                TextBlock text = new TextBlock();
                                text.TextWrapping = TextWrapping.Wrap;
                                text.Text = app.Name;
                                text.FontSize = 20 * fh;
                                text.Width = 250 * swx;
                                text.Foreground = Brushes.Black;
                                text.HorizontalAlignment = HorizontalAlignment.Left;
                                text.VerticalAlignment = VerticalAlignment.Center;
                                text.Margin = new Thickness(iconGrid.Width + 20 * swx, 0, 0, 0);
                                grid.Children.Add(text);

                                // Check image, 30 units square at the right edge. A null Source
                                // means unchecked, the state every row starts in.
                                Image check = new Image();
                                check.Width = 30 * swx;
                                check.Height = 30 * swx;
                                check.Margin = new Thickness(0, 0, 10 * swx, 0);
                                check.VerticalAlignment = VerticalAlignment.Center;
                                check.HorizontalAlignment = HorizontalAlignment.Right;
                                check.Source = null;
                                grid.Children.Add(check);

                                // Added last, so the transparent button lies over the whole row
                                // and takes its clicks. RB_Click finds the row from this button's
                                // position in ListRecommandAppButton.
                                Button RB = new Button();
                                RB.Click += new RoutedEventHandler(this.RB_Click);
                                RB.Style = FindResource("MyItemButtonStyle") as Style;
                                RB.Width = grid.Width;
                                RB.Height = grid.Height;
                                RB.Background = Brushes.Transparent;

                                grid.Children.Add(RB);

                                RecommandList.Children.Add(grid);


                                // The three lists grow together inside this one action, so entry i
                                // of each stays on the same row.
                                ListRecommandAppButton.Add(RB);
                                ListRecommandAppCheckImage.Add(check);
                                ListRecommandAppElement.Add(app);

                            }));

                            // The sleep follows every listed row in both branches. Only
                            // already-chosen apps are passed over without a pause.
                            Thread.Sleep(sleeptime);

                        }
                        else
                        {
                            // Full-list row, built like the recommended one but wired to AB_Click
                            // and stored in the ALL lists.
                            this.Dispatcher.BeginInvoke(new System.Action(() =>
                            {
                                double swx = SystemParameters.PrimaryScreenWidth / 1366;
                                double shx = SystemParameters.PrimaryScreenHeight / 768;
                                if (rotation == 0)
                                {
                                    swx = SystemParameters.PrimaryScreenWidth / 1366;
                                    shx = SystemParameters.PrimaryScreenHeight / 768;
                                }
                                else
                                {
                                    swx = SystemParameters.PrimaryScreenHeight / 1366;
                                    shx = SystemParameters.PrimaryScreenWidth / 768;
                                }
                                Grid grid = new Grid();

                                grid.Width = 420 * swx;
                                grid.Height = 115 * shx;

                                Grid iconGrid = new Grid();
                                iconGrid.Height = grid.Height * 0.85;
                                iconGrid.Width = grid.Height * 0.85;
                                iconGrid.HorizontalAlignment = HorizontalAlignment.Left;
                                iconGrid.Margin = new Thickness(10 * swx, 0, 0, 0);
                                if (app.BackgroundColor != null)
                                {
                                    iconGrid.Background = (Brush)(new BrushConverter().ConvertFromString(app.BackgroundColor));
                                }
                                else
                                {
                                    iconGrid.Background = Brushes.Black;
                                }
                                grid.Children.Add(iconGrid);

                                Image icon = new Image();

                                if (app.isMetro == true)
                                {
                                    icon.Width = iconGrid.Height;
                                    icon.Height = iconGrid.Height;
                                }
                                else
                                {
                                    icon.Width = iconGrid.Height / 2.5;
                                    icon.Height = iconGrid.Height / 2.5;

                                }

                                icon.VerticalAlignment = VerticalAlignment.Center;
                                icon.HorizontalAlignment = HorizontalAlignment.Center;
                                icon.Source = app.Thumbnail;
                                iconGrid.Children.Add(icon);

                                TextBlock text = new TextBlock();
                                text.TextWrapping = TextWrapping.Wrap;
                                text.Text = app.Name;
                                text.FontSize = 20 * fh;
                                text.Width = 250 * swx;
                                text.Foreground = Brushes.Black;
                                text.HorizontalAlignment = HorizontalAlignment.Left;
                                text.VerticalAlignment = VerticalAlignment.Center;
                                text.Margin = new Thickness(iconGrid.Width + 20 * swx, 0, 0, 0);
                                grid.Children.Add(text);

                                Image check = new Image();
                                check.Width = 30 * swx;
                                check.Height = 30 * swx;
                                check.Margin = new Thickness(0, 0, 10 * swx, 0);
                                check.VerticalAlignment = VerticalAlignment.Center;
                                check.HorizontalAlignment = HorizontalAlignment.Right;
                                check.Source = null;
                                grid.Children.Add(check);

                                Button RB = new Button();
                                // AB_Click searches ListALLAppButton, so this button must be
                                // stored there and not in the recommended list.
                                RB.Click += new RoutedEventHandler(this.AB_Click);
                                RB.Style = FindResource("MyItemButtonStyle") as Style;
                                RB.Width = grid.Width;
                                RB.Height = grid.Height;
                                RB.Background = Brushes.Transparent;
                                grid.Children.Add(RB);

                                AllList.Children.Add(grid);

                                ListALLAppButton.Add(RB);
                                ListALLAppCheckImage.Add(check);
                                ListALLAppElement.Add(app);

                            }));

                            Thread.Sleep(sleeptime);
                        }

                    }

                }


            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Builds the edit page on a worker thread. Every installed app gets a row: apps named in
        /// the per-user file's recommand nodes go to EditRecommandList, the rest to EditAllList.
        /// Rows for apps already chosen start checked and highlighted, so the page shows the
        /// current choice and lets the user uncheck or add. The busy flag and the disabled sort box
        /// and BEditDelete_Grid keep this to one build at a time.
        /// </summary>
        private void SetEditAppList()

        {
            try
            {

                // A build already running keeps its rows. A resize can still reach here through
                // CBSort_SelectionChanged while the sort box is disabled.
                if (isEditListSetting == 1)
                {
                    return;
                }

                // OK saves exactly the rows in the lists, so it waits until every row is in.
                this.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    this.CBSort.IsEnabled = false;
                    this.BEditDelete_Grid.IsEnabled = false;
                }));

                isEditListSetting = 1;
                this.Dispatcher.BeginInvoke(new System.Action(() =>
                {

                    EditRecommandList.Children.Clear();
                    EditAllList.Children.Clear();

                    ListEditALLAppButton.Clear();
                    ListEditALLAppCheckImage.Clear();
                    ListEditRecommandAppButton.Clear();
                    ListEditRecommandAppCheckImage.Clear();
                    ListEditRecommandAppElement.Clear();
                    ListEditALLAppElement.Clear();
                    ListEditRecommandAppBackgroundGrid.Clear();
                    ListEditALLAppBackgroundGrid.Clear();
                }));

                // All four arrays come from the per-user file. The add page, by contrast, takes
                // its recommended list from the shared file.
                String[] AppIDs = XMLControler.LoadXmlNodes(CurrentUserXmlPath, "/setting/metro");
                String[] AppExes = XMLControler.LoadXmlNodes(CurrentUserXmlPath, "/setting/desktop");
                String[] RecommandAppIDs = XMLControler.LoadXmlNodes(CurrentUserXmlPath, "/setting/recommand/metro");
                String[] RecommandAppExes = XMLControler.LoadXmlNodes(CurrentUserXmlPath, "/setting/recommand/desktop");
                // Both edit lists stack vertically in either orientation.
                this.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    if (rotation == 0)
                    {
                        this.EditRecommandList.Orientation = Orientation.Vertical;
                        this.EditAllList.Orientation = Orientation.Vertical;
                    }
                    else
                    {
                        this.EditRecommandList.Orientation = Orientation.Vertical;
                        this.EditAllList.Orientation = Orientation.Vertical;
                    }

                }));

                MetroAppsSearcher searcher = new MetroAppsSearcher();
                List<MetroAppsElement> appList = searcher.GetMetroAppList();

                // Unlike the other builders, no app is skipped here. isAdded only decides the
                // starting check and highlight.
                foreach (MetroAppsElement app in appList)
                {
                    bool isRecommandApp = false;
                    bool isAdded = false;

                    for (int i = 0; i < AppIDs.Length; i++)
                    {
                        if (app.IDorExePath.Equals(AppIDs[i]))
                        {
                            isAdded = true;
                            break;
                        }
                    }

                    for (int i = 0; i < AppExes.Length; i++)
                    {
                        if (isAdded)
                            break;

                        if (app.IDorExePath.Equals(AppExes[i]))
                        {
                            isAdded = true;
                        }
                    }

                    // Widths grow with the app count using integer division. In landscape, 50 apps
                    // give 50 / 4 = 12, so EditAllList is 12 × 260 = 3120 wide and EditAppGrid
                    // adds 595 × sw. In portrait, 50 / 12 + 2 = 6, so EditAllList is 1560 wide.
                    // This is posted once per app with the same values, and each post scrolls back
                    // to the left end.
                    this.Dispatcher.BeginInvoke(new System.Action(() =>
                                {
                                    if (rotation == 0)
                                    {
                                        EditAppSV.ScrollToLeftEnd();
                                        EditAppGrid.Width = (595 * sw )+ ((appList.Count) / 4) * 260;
                                        EditAllList.Width = (appList.Count / 4) * 260;
                                    }
                                    else
                                    {
                                        EditAppSV.ScrollToLeftEnd();
                                        EditAppGrid.Width = (595 * sw) + ((appList.Count) / 12 + 2) * 260;
                                        EditAllList.Width = (appList.Count / 12 + 2) * 260;
                                    }
                                }));

                    for (int i = 0; i < RecommandAppIDs.Length; i++)
                    {
                        if (app.IDorExePath.Equals(RecommandAppIDs[i]))
                        {
                            isRecommandApp = true;
                            break;
                        }
                    }

                    for (int i = 0; i < RecommandAppExes.Length; i++)
                    {
                        if (isRecommandApp)
                            break;

                        if (app.IDorExePath.Equals(RecommandAppExes[i]))
                        {
                            isRecommandApp = true;
                        }
                    }

                    // Recommended rows go to EditRecommandList with EditRB_Click. All other rows
                    // go to EditAllList with EditAB_Click.
                    if (isRecommandApp)
                    {
                        this.Dispatcher.BeginInvoke(new System.Action(() =>
                        {

                            double swx = SystemParameters.PrimaryScreenWidth / 1366;
                            double shx = SystemParameters.PrimaryScreenHeight / 768;
                            if (rotation == 0)
                            {
                                swx = SystemParameters.PrimaryScreenWidth / 1366;
                                shx = SystemParameters.PrimaryScreenHeight / 768;
                            }
                            else
                            {
                                swx = SystemParameters.PrimaryScreenHeight / 1366;
                                shx = SystemParameters.PrimaryScreenWidth / 768;
                            }
                            // Edit row of 260 by 58 units. The highlight grid behind it is 60
                            // units narrower and 6 units shorter, 200 by 52, matching the 200-unit
                            // button laid over it.
                            Grid grid = new Grid();
                            grid.Focusable = false;
                            if (rotation == 0)
                            {
                                grid.Width = 260 * swx;
                            }
                            else
                            {
                                grid.Width = 260 * swx;
                            }
                            grid.Height = 58 * shx;

                            Grid backgroundGrid = new Grid();
                            backgroundGrid.Focusable = false;
                            backgroundGrid.HorizontalAlignment = HorizontalAlignment.Left;
                            backgroundGrid.Height = grid.Height - 6 * shx;
                            backgroundGrid.Width = grid.Width - 60 * swx;
                            // Chosen apps start highlighted to match the check image set below.
                            // EditRB_Click later swaps both together.
                            if (isAdded)
                                backgroundGrid.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/images/briveria_check_bg_n.png", UriKind.Absolute)));
                            else
                                backgroundGrid.Background = Brushes.Transparent;
                            backgroundGrid.VerticalAlignment = VerticalAlignment.Center;
                            grid.Children.Add(backgroundGrid);

                            Grid iconGrid = new Grid();
                            iconGrid.Height = 40 * shx;
                            iconGrid.Width = 40 * shx;
                            iconGrid.HorizontalAlignment = HorizontalAlignment.Left;
                            iconGrid.VerticalAlignment = VerticalAlignment.Center;
                            iconGrid.Margin = new Thickness(10 * swx, 0, 0, 0);
                            if (app.BackgroundColor != null)
                            {
                                iconGrid.Background = (Brush)(new BrushConverter().ConvertFromString(app.BackgroundColor));
                            }
                            else
                            {
                                iconGrid.Background = Brushes.Black;
                            }
                            grid.Children.Add(iconGrid);

                            Image icon = new Image();
                            if (app.isMetro == true)
                            {
                                icon.Width = iconGrid.Height;
                                icon.Height = iconGrid.Height;

                            }
                            else
                            {
                                icon.Width = iconGrid.Height / 2.5;
                                icon.Height = iconGrid.Height / 2.5;
                            }

                            icon.VerticalAlignment = VerticalAlignment.Center;
                            icon.HorizontalAlignment = HorizontalAlignment.Center;
                            icon.Source = app.Thumbnail;
                            iconGrid.Children.Add(icon);

                            // At scale 1 the name starts at 40 + 20 = 60 units and is 115 wide, so
                            // it ends at 175, next to the check that starts at 174.
                            TextBlock text = new TextBlock();
                            text.TextWrapping = TextWrapping.Wrap;
                            text.Text = app.Name;
                            text.FontSize = 16 * fh;
                            text.Width = 115 * swx;
                            text.FontFamily = new FontFamily("/ReadingMode;component/font/#DFP Sc Sans Heue30_103");
                            text.Foreground = Brushes.White;
                            text.HorizontalAlignment = HorizontalAlignment.Left;
                            text.VerticalAlignment = VerticalAlignment.Center;
                            text.Margin = new Thickness(iconGrid.Width + 20 * swx, 0, 0, 0);
                            grid.Children.Add(text);

                            // The check starts 174 units from the left and is 20 wide, so it ends
                            // at 194, inside the 200-unit highlight.
                            Image check = new Image();
                            check.Width = 20 * shx;
                            check.Height = 20 * shx;
                            check.Margin = new Thickness(174 * swx, 6 * shx, 0, 0);
                            check.VerticalAlignment = VerticalAlignment.Top;
                            check.HorizontalAlignment = HorizontalAlignment.Left;
                            if (isAdded)
                            {
                                check.Source = BitmapCheckImage;
                            }
                            else
                            {
                                check.Source = null;
                            }
                            grid.Children.Add(check);

                            // Left-aligned and 200 units wide at 0.1 opacity. It covers the
                            // highlight area but not the 60 units to its right, and because it is
                            // added last it takes the clicks for that area.
                            Button RB = new Button();
                            RB.HorizontalAlignment = HorizontalAlignment.Left;
                            RB.Click += new RoutedEventHandler(this.EditRB_Click);
                            RB.Style = FindResource("MyItemButtonStyle") as Style;
                            RB.Width = 200 * swx;
                            RB.Height = grid.Height;
                            RB.Opacity = 0.1;

                            if (isAdded)
                            {
                                RB.Background = Brushes.Transparent;
                            }
                            else
                            {
                                RB.Background = Brushes.Transparent;
                            }
                            grid.Children.Add(RB);

                            if (rotation == 1)
                            {
                                EditRecommandList.Children.Add(grid);
                            }
                            else
                            {
                                EditRecommandList.Children.Add(grid);
                            }

                            // The four edit lists grow together in this one action, so index i
                            // names the same row in each.
                            ListEditRecommandAppButton.Add(RB);
                            ListEditRecommandAppCheckImage.Add(check);
                            ListEditRecommandAppElement.Add(app);
                            ListEditRecommandAppBackgroundGrid.Add(backgroundGrid);

                        }));

                        // Every installed app is shown on this page, so the sleeps add up: 100
                        // apps cost at least 3 s.
                        Thread.Sleep(sleeptime);
                    }
                    else
                    {
                        // Non-recommended row with the same layout, wired to EditAB_Click and
                        // stored in the ALL edit lists.
                        this.Dispatcher.BeginInvoke(new System.Action(() =>
                        {

                            double swx = SystemParameters.PrimaryScreenWidth / 1366;
                            double shx = SystemParameters.PrimaryScreenHeight / 768;
                            if (rotation == 0)
                            {
                                swx = SystemParameters.PrimaryScreenWidth / 1366;
                                shx = SystemParameters.PrimaryScreenHeight / 768;
                            }
                            else
                            {
                                swx = SystemParameters.PrimaryScreenHeight / 1366;
                                shx = SystemParameters.PrimaryScreenWidth / 768;
                            }
                            Grid grid = new Grid();
                            if (rotation == 0)
                            {
                                grid.Width = 260 * swx;
                            }
                            else
                            {
                                grid.Width = 260 * swx;
                            }
                            grid.Height = 58 * shx;

                            Grid backgroundGrid = new Grid();
                            backgroundGrid.HorizontalAlignment = HorizontalAlignment.Left;
                            backgroundGrid.Height = grid.Height - 6 * shx;
                            backgroundGrid.Width = grid.Width - 60 * swx;
                            if (isAdded)
                                backgroundGrid.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/images/briveria_check_bg_n.png", UriKind.Absolute)));
                            else
                                backgroundGrid.Background = Brushes.Transparent;
                            backgroundGrid.VerticalAlignment = VerticalAlignment.Center;
                            grid.Children.Add(backgroundGrid);

                            Grid iconGrid = new Grid();
                            iconGrid.Height = 40 * shx;
                            iconGrid.Width = 40 * shx;
                            iconGrid.HorizontalAlignment = HorizontalAlignment.Left;
                            iconGrid.Margin = new Thickness(10 * swx, 0, 0, 0);
                            if (app.BackgroundColor != null)
                            {
                                iconGrid.Background = (Brush)(new BrushConverter().ConvertFromString(app.BackgroundColor));
                            }
                            else
                            {
                                iconGrid.Background = Brushes.Black;
                            }
                            grid.Children.Add(iconGrid);

                            Image icon = new Image();
                            if (app.isMetro == true)
                            {
                                icon.Width = iconGrid.Height;
                                icon.Height = iconGrid.Height;
                            }
                            else
                            {
                                icon.Width = iconGrid.Height / 2.5;
                                icon.Height = iconGrid.Height / 2.5;

                            }

                            icon.VerticalAlignment = VerticalAlignment.Center;
                            icon.HorizontalAlignment = HorizontalAlignment.Center;
                            icon.Source = app.Thumbnail;
                            iconGrid.Children.Add(icon);

                            TextBlock text = new TextBlock();
                            text.TextWrapping = TextWrapping.Wrap;
                            text.FontFamily = new FontFamily("/ReadingMode;component/font/#DFP Sc Sans Heue30_103");
                            text.Text = app.Name;
                            text.FontSize = 16 * fh;
                            text.Width = 115 * swx;
                            text.Foreground = Brushes.White;
                            text.HorizontalAlignment = HorizontalAlignment.Left;
                            text.VerticalAlignment = VerticalAlignment.Center;
                            text.Margin = new Thickness(iconGrid.Width + 20 * swx, 0, 0, 0);
                            grid.Children.Add(text);

                            Image check = new Image();
                            check.Width = 20 * swx;
                            check.Height = 20 * swx;
                            check.Margin = new Thickness(174 * swx, 6 * shx, 0, 0);
                            check.VerticalAlignment = VerticalAlignment.Top;
                            check.HorizontalAlignment = HorizontalAlignment.Left;
                            if (isAdded)
                            {
                                check.Source = BitmapCheckImage;
                            }
                            else
                            {
                                check.Source = null;
                            }
                            grid.Children.Add(check);

                            Button RB = new Button();
                            RB.HorizontalAlignment = HorizontalAlignment.Left;
                            RB.Click += new RoutedEventHandler(this.EditAB_Click);
                            RB.Style = FindResource("MyItemButtonStyle") as Style;
                            RB.HorizontalAlignment = HorizontalAlignment.Left;
                            RB.Width = 200 * swx;
                            RB.Height = grid.Height;
                            RB.Opacity = 0.1;

                            if (isAdded)
                            {
                                RB.Background = Brushes.Transparent;
                            }
                            else
                            {
                                RB.Background = Brushes.Transparent;
                            }
                            grid.Children.Add(RB);

                            if (rotation == 1)
                            {
                                EditAllList.Children.Add(grid);
                            }
                            else
                            {
                                EditAllList.Children.Add(grid);
                            }

                            ListEditALLAppButton.Add(RB);
                            ListEditALLAppCheckImage.Add(check);
                            ListEditALLAppElement.Add(app);
                            ListEditALLAppBackgroundGrid.Add(backgroundGrid);
                        }));

                        Thread.Sleep(sleeptime);
                    }
                }
                // Cleared before the re-enable post, as in SetMainSelectedAppList.
                isEditListSetting = 0;
                this.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    this.CBSort.IsEnabled = true;
                    this.BEditDelete_Grid.IsEnabled = true;
                }));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }
        #endregion

        private void RecommandList_TouchDown(object sender, TouchEventArgs e)
        {
        }

        /// <summary>
        /// Finds the clicked row by reference equality on its button and flips the row's check
        /// image between BitmapCheckImage and null. The scan continues past the match, but each
        /// button is stored once, so only one row changes.
        /// </summary>
        private void RB_Click(object sender, RoutedEventArgs e)
        {

            for (int i = 0; i < ListRecommandAppButton.Count; i++)
            {
                if (sender == ListRecommandAppButton[i])
                {
                    if (ListRecommandAppCheckImage[i].Source == null)
                    {
                        ListRecommandAppCheckImage[i].Source = BitmapCheckImage;
                    }
                    else
                    {
                        ListRecommandAppCheckImage[i].Source = null;
                    }
                }
            }
        }

        /// <summary>
        /// Same toggle for the full add list, using the shared index of the ALL lists.
        /// </summary>
        private void AB_Click(object sender, RoutedEventArgs e)
        {

            for (int i = 0; i < ListALLAppButton.Count; i++)
            {
                if (sender == ListALLAppButton[i])
                {
                    if (ListALLAppCheckImage[i].Source == null)
                    {
                        ListALLAppCheckImage[i].Source = BitmapCheckImage;
                    }
                    else
                    {
                        ListALLAppCheckImage[i].Source = null;
                    }
                }
            }
        }

        /// <summary>
        /// Toggles an edit row. The check image and the highlight change together, so a row's look
        /// always matches the Source the save paths test.
        /// </summary>
        private void EditRB_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < ListEditRecommandAppButton.Count; i++)
            {
                if (sender == ListEditRecommandAppButton[i])
                {
                    if (ListEditRecommandAppCheckImage[i].Source == null)
                    {
                        ListEditRecommandAppCheckImage[i].Source = BitmapCheckImage;
                        ListEditRecommandAppBackgroundGrid[i].Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/images/briveria_check_bg_n.png", UriKind.Absolute)));
                    }
                    else
                    {
                        ListEditRecommandAppCheckImage[i].Source = null;
                        ListEditRecommandAppBackgroundGrid[i].Background = Brushes.Transparent;
                    }
                }
            }
        }

        /// <summary>
        /// Full-list version of EditRB_Click, working over the ALL edit lists.
        /// </summary>
        private void EditAB_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < ListEditALLAppButton.Count; i++)
            {
                if (sender == ListEditALLAppButton[i])
                {
                    if (ListEditALLAppCheckImage[i].Source == null)
                    {
                        ListEditALLAppCheckImage[i].Source = BitmapCheckImage;
                        ListEditALLAppBackgroundGrid[i].Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/images/briveria_check_bg_n.png", UriKind.Absolute)));
                    }
                    else
                    {
                        ListEditALLAppCheckImage[i].Source = null;
                        ListEditALLAppBackgroundGrid[i].Background = Brushes.Transparent;
                    }
                }
            }
        }

        #region Click Method
        /// <summary>
        /// Saves the add page. Checked rows, recommended first and then the full list, are appended
        /// to the cached shared-file strings and to the per-user node lists, and both are written
        /// back. Then the main list is rebuilt on a worker thread and the main page is shown. With
        /// no row checked, the same values are written back unchanged.
        /// </summary>
        private void BOk_AddGrid_Click(object sender, RoutedEventArgs e)
        {
            //加下來要修改資料

            String NewMetroAppNameString = MetroAppNamesString;
            String NewMetroAppIDsString = MetroAppIDsString;
            String NewDesktopAppNameString = DesktopAppNamesString;
            String NewDesktopAppExesString = DesktopAppExesString;
            // Names and IDs are loaded into separate lists that must stay the same length. Each
            // checked app adds one item to each list at the same position.
            List<String> metroListID = new List<String>(XMLControler.LoadXmlNodes(CurrentUserXmlPath, "/setting/metro"));
            List<String> metroListName = new List<String>(XMLControler.LoadXmlNodesNames(CurrentUserXmlPath, "/setting/metro"));
            List<String> desktopListExe = new List<String>(XMLControler.LoadXmlNodes(CurrentUserXmlPath, "/setting/desktop"));
            List<String> desktopListName = new List<String>(XMLControler.LoadXmlNodesNames(CurrentUserXmlPath, "/setting/desktop"));

            // Newly checked apps are appended to the existing strings and to the per-user lists.
            // Apps that are already stored cannot appear in these lists, because SetAddAppList
            // leaves them out.
            for (int i = 0; i < ListRecommandAppCheckImage.Count; i++)
            {
                // The reference test against BitmapCheckImage is the only record of whether a row
                // is checked.
                if (ListRecommandAppCheckImage[i].Source == BitmapCheckImage)
                {
                    if (ListRecommandAppElement[i].isMetro)
                    {
                        metroListName.Add(ListRecommandAppElement[i].Name);
                        metroListID.Add(ListRecommandAppElement[i].IDorExePath);
                        // setAppStringValue joins with a comma, so "a" followed by "b" gives
                        // "a,b". The name string and the ID string each get one entry per app, so
                        // their positions line up.
                        NewMetroAppNameString = setAppStringValue(NewMetroAppNameString, ListRecommandAppElement[i].Name);
                        NewMetroAppIDsString = setAppStringValue(NewMetroAppIDsString, ListRecommandAppElement[i].IDorExePath);
                    }
                    else
                    {
                        desktopListName.Add(ListRecommandAppElement[i].Name);
                        desktopListExe.Add(ListRecommandAppElement[i].IDorExePath);
                        NewDesktopAppNameString = setAppStringValue(NewDesktopAppNameString, ListRecommandAppElement[i].Name);
                        NewDesktopAppExesString = setAppStringValue(NewDesktopAppExesString, ListRecommandAppElement[i].IDorExePath);
                    }
                }
            }

            for (int i = 0; i < ListALLAppCheckImage.Count; i++)
            {
                if (ListALLAppCheckImage[i].Source == BitmapCheckImage)
                {
                    if (ListALLAppElement[i].isMetro)
                    {
                        metroListName.Add(ListALLAppElement[i].Name);
                        metroListID.Add(ListALLAppElement[i].IDorExePath);
                        NewMetroAppNameString = setAppStringValue(NewMetroAppNameString, ListALLAppElement[i].Name);
                        NewMetroAppIDsString = setAppStringValue(NewMetroAppIDsString, ListALLAppElement[i].IDorExePath);
                    }
                    else
                    {
                        desktopListName.Add(ListALLAppElement[i].Name);
                        desktopListExe.Add(ListALLAppElement[i].IDorExePath);
                        NewDesktopAppNameString = setAppStringValue(NewDesktopAppNameString, ListALLAppElement[i].Name);
                        NewDesktopAppExesString = setAppStringValue(NewDesktopAppExesString, ListALLAppElement[i].IDorExePath);
                    }
                }
            }

            // The shared file is written first, then the per-user file. SetMainSelectedAppList
            // reads only the per-user file, so the new tiles come from the last two writes.
            XMLControler.writeXML(MainWindow.XmlPath, "//metro", "name", NewMetroAppNameString);
            XMLControler.writeXML(MainWindow.XmlPath, "//metro", "id", NewMetroAppIDsString);
            XMLControler.writeXML(MainWindow.XmlPath, "//desktop", "name", NewDesktopAppNameString);
            XMLControler.writeXML(MainWindow.XmlPath, "//desktop", "exe", NewDesktopAppExesString);
            XMLControler.SaveXmlNodes(CurrentUserXmlPath, "/setting/metro", metroListName, metroListID);
            XMLControler.SaveXmlNodes(CurrentUserXmlPath, "/setting/desktop", desktopListName, desktopListExe);

            // The build starts before the page switch. Its UI work is posted and runs after this
            // handler returns.
            Thread th = new Thread(this.SetMainSelectedAppList);
            th.SetApartmentState(ApartmentState.STA);
            th.Start();

            this.MainGrid.Visibility = Visibility.Visible;
            this.AddGrid.Visibility = Visibility.Hidden;
            this.BBack.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// This removes one whole entry from a comma-joined list. A first entry is removed with
        /// the comma after it. Otherwise the entry is removed with its leading comma. For example,
        /// "a,b,c" with "b" gives "a,c", and "ab,b" with "a" stays as it is.
        /// </summary>
        private String DeleteAppStringValue(String S, String input)
        {
            // Handles the first entry. When S equals input, input.Length + 1 is past the end of S
            // and Math.Min keeps Substring in range, so "a" with "a" gives "".
            if (S.Equals(input) || S.StartsWith(input + ",", StringComparison.Ordinal))
            {
                S = S.Substring(Math.Min(input.Length + 1, S.Length));
            }
            else
            {
                // The comma added to S lets the last entry match too. "a,b" with "b" searches
                // "a,b," for ",b,", finds index 1 and removes 2 characters, leaving "a". Only the
                // first match is removed.
                int index = (S + ",").IndexOf("," + input + ",", StringComparison.Ordinal);
                if (index >= 0)
                {
                    S = S.Remove(index, input.Length + 1);
                }
            }
            return S;
        }

        /// <summary>
        /// Appends one entry to a comma-joined list. An empty list takes the entry alone, so ""
        /// with "x" gives "x", and "x" with "y" gives "x,y".
        /// </summary>
        private String setAppStringValue(String S, String input)
        {
            if (S.Equals(""))
            {
                S = input;
            }
            else
            {
                S = S + "," + input;
            }
            return S;
        }

        /// <summary>
        /// Leaves the add page without saving. The next SetAddAppList clears any checked rows.
        /// </summary>
        private void BCancel_AddGrid_Click(object sender, RoutedEventArgs e)
        {
            this.MainGrid.Visibility = Visibility.Visible;
            this.AddGrid.Visibility = Visibility.Hidden;
            this.BBack.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Setting Topmost and then clearing it lifts the window above other windows without
        /// leaving it always on top.
        /// </summary>
        public void RaiseToTop()
        {
            this.Topmost = true;
            this.Topmost = false;
        }

        /// <summary>
        /// The build starts first. Its clear is posted, so it runs after this handler has already
        /// shown the add page.
        /// </summary>
        private void BMain_add_Click(object sender, RoutedEventArgs e)
        {
            Thread th = new Thread(this.SetAddAppList);
            th.SetApartmentState(ApartmentState.STA);
            th.Start();

            this.MainGrid.Visibility = Visibility.Hidden;
            this.AddGrid.Visibility = Visibility.Visible;
            this.BBack.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Switches to the edit page: hides the settings button, header switch and icon, shows the
        /// bottom bar and divider, and starts SetEditAppList.
        /// </summary>
        private void BMain_edit_Click(object sender, RoutedEventArgs e)
        {
            BSetting.Visibility = Visibility.Hidden;
            GBot.Visibility = Visibility.Visible;
            motherLine2.Visibility = Visibility.Visible;

            Thread th = new Thread(this.SetEditAppList);
            th.SetApartmentState(ApartmentState.STA);
            th.Start();
            Tmain.Text = Multi_Language.TEdit_Reading_mode[this.myLanguage];
            Imain.Visibility = Visibility.Hidden;
            MainGrid.Visibility = Visibility.Hidden;
            EditGrid.Visibility = Visibility.Visible;
            this.BBack.Visibility = Visibility.Visible;
            SBmother.Visibility = Visibility.Hidden;
            TSettingEnable.Visibility = Visibility.Hidden;

        }

        /// <summary>
        /// Shared way back to the main page from the add, edit or settings page. It re-reads the
        /// enable flag so the header switch shows any change made on the settings page, then
        /// rebuilds the main list.
        /// </summary>
        private void BBack_Click(object sender, RoutedEventArgs e)
        {
            BSetting.Visibility = Visibility.Visible;
            GBot.Visibility = Visibility.Hidden;
            motherLine2.Visibility = Visibility.Hidden;
            BSetting.Visibility = Visibility.Visible;
            MainGrid.Visibility = Visibility.Visible;
            AddGrid.Visibility = Visibility.Hidden;
            EditGrid.Visibility = Visibility.Hidden;
            SettingGrid.Visibility = Visibility.Hidden;
            Tmain.Text = Multi_Language.TReading_mode[this.myLanguage];
            BBack.Visibility = Visibility.Hidden;
            CBSort.Visibility = System.Windows.Visibility.Visible;
            Imain.Visibility = System.Windows.Visibility.Visible;
            SBmother.Visibility = Visibility.Visible;
            TSettingEnable.Visibility = Visibility.Hidden;
            var EnableContent = XMLControler.LoadXmlSetting(CurrentUserXmlPath, "enable");
            if (EnableContent.Equals("false"))
            {
                SBmother.StatusOn = false;
                TSettingEnable.Text = Multi_Language.off[0];
                BEnable.Style = FindResource("BackEnableStyle") as Style;
            }
            else
            {
                SBmother.StatusOn = true;
                TSettingEnable.Text = Multi_Language.on[0];
                BEnable.Style = FindResource("BackEnable_on_Style") as Style;
            }

            Thread th = new Thread(this.SetMainSelectedAppList);
            th.SetApartmentState(ApartmentState.STA);
            th.Start();
        }
        /// <summary>
        /// Ends the whole application, not just this window.
        /// </summary>
        private void BClose_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        private void BMin_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Opens the settings page and loads its controls from the per-user file. Only the exact
        /// values "false" and "true" for enable, and "0" and "1" for mode, change the controls. Any
        /// other value leaves them as they were.
        /// </summary>
        private void BSetting_Click(object sender, RoutedEventArgs e)
        {
            GBot.Visibility = Visibility.Visible;
            motherLine2.Visibility = Visibility.Visible;
            BSetting.Visibility = Visibility.Hidden;
            Tmain.Text = Multi_Language.TReading_mode_setting[this.myLanguage];
            Imain.Visibility = Visibility.Hidden;
            MainGrid.Visibility = Visibility.Hidden;
            AddGrid.Visibility = Visibility.Hidden;
            EditGrid.Visibility = Visibility.Hidden;
            CBSort.Visibility = Visibility.Hidden;
            SettingGrid.Visibility = Visibility.Visible;
            BBack.Visibility = Visibility.Visible;
            SBmother.Visibility = Visibility.Hidden;
            TSettingEnable.Visibility = Visibility.Hidden;


            var EnableContent = XMLControler.LoadXmlSetting(CurrentUserXmlPath, "enable");
            if (EnableContent.Equals("false"))
            {
                RBSetting1.Opacity = 0.5;
                TRBSetting1.Opacity = 0.5;
                RBSetting2.Opacity = 0.5;
                TRBSetting2.Opacity = 0.5;
                RBSetting1.IsEnabled = false;
                RBSetting2.IsEnabled = false;

                BSettingEnable.Style = FindResource("BackEnableStyle") as Style;
                SBsetting.StatusOn = false;
                TSettingSettingEnable.Text = Multi_Language.off[0];

            }
            else if (EnableContent.Equals("true"))
            {
                RBSetting1.Opacity = 1;
                TRBSetting1.Opacity = 1;
                RBSetting2.Opacity = 1;
                TRBSetting2.Opacity = 1;
                BSettingEnable.Style = FindResource("BackEnable_on_Style") as Style;
                RBSetting1.IsEnabled = true;
                RBSetting2.IsEnabled = true;
                SBsetting.StatusOn = true;
                TSettingSettingEnable.Text = Multi_Language.on[0];
            }

            // Mode "0" selects RBSetting1 and "1" selects RBSetting2, the same pair
            // BSettingOk_Grid_Click writes.
            var Mode = XMLControler.LoadXmlSetting(CurrentUserXmlPath, "mode");
            if (Mode.Equals("0"))
            {
                this.RBSetting1.IsChecked = true;
                this.RBSetting2.IsChecked = false;
            }
            else if (Mode.Equals("1"))
            {
                this.RBSetting1.IsChecked = false;
                this.RBSetting2.IsChecked = true;
            }
        }

        /// <summary>
        /// The button's Style doubles as its state. If it equals the resource found under the on
        /// key, the button turns off and saves "false"; otherwise it turns on and saves "true".
        /// </summary>
        private void BEnable_Click(object sender, RoutedEventArgs e)
        {
            if (BEnable.Style == FindResource("BackEnable_on_Style") as Style)
            {
                BEnable.Style = FindResource("BackEnableStyle") as Style;
                XMLControler.SaveXmlSetting(CurrentUserXmlPath, "enable", "false");
                RBSetting1.IsEnabled = false;
                RBSetting2.IsEnabled = false;
            }
            else
            {
                BEnable.Style = FindResource("BackEnable_on_Style") as Style;
                XMLControler.SaveXmlSetting(CurrentUserXmlPath, "enable", "true");
                RBSetting1.IsEnabled = true;
                RBSetting2.IsEnabled = true;
            }
        }
        /// <summary>
        /// Same toggle for the settings page's button, writing the same enable key.
        /// </summary>
        private void BSettingEnable_Click(object sender, RoutedEventArgs e)
        {
            if (BSettingEnable.Style == FindResource("BackEnable_on_Style") as Style)
            {
                BSettingEnable.Style = FindResource("BackEnableStyle") as Style;
                XMLControler.SaveXmlSetting(CurrentUserXmlPath, "enable", "false");
                RBSetting1.IsEnabled = false;
                RBSetting2.IsEnabled = false;
            }
            else
            {
                BSettingEnable.Style = FindResource("BackEnable_on_Style") as Style;
                XMLControler.SaveXmlSetting(CurrentUserXmlPath, "enable", "true");
                RBSetting1.IsEnabled = true;
                RBSetting2.IsEnabled = true;
            }
        }

        /// <summary>
        /// Leaves the edit page without saving. It re-reads enable for the header and rebuilds the
        /// main list from the per-user file as it stands.
        /// </summary>
        private void BEditCancel_Grid_Click(object sender, RoutedEventArgs e)
        {
            BSetting.Visibility = Visibility.Visible;
            GBot.Visibility = Visibility.Hidden;
            motherLine2.Visibility = Visibility.Hidden;
            Imain.Visibility = Visibility.Visible;
            SBmother.Visibility = Visibility.Visible;
            TSettingEnable.Visibility = Visibility.Hidden;
            Tmain.Text = Multi_Language.TReading_mode[this.myLanguage];
            var EnableContent = XMLControler.LoadXmlSetting(CurrentUserXmlPath, "enable");
            if (EnableContent.Equals("false"))
            {
                SBmother.StatusOn = false;
                TSettingEnable.Text = Multi_Language.off[0];
                BEnable.Style = FindResource("BackEnableStyle") as Style;
            }
            else
            {
                SBmother.StatusOn = true;
                TSettingEnable.Text = Multi_Language.on[0];
                BEnable.Style = FindResource("BackEnable_on_Style") as Style;
            }
            Thread th = new Thread(this.SetMainSelectedAppList);
            th.SetApartmentState(ApartmentState.STA);
            th.Start();

            this.MainGrid.Visibility = Visibility.Visible;
            this.EditGrid.Visibility = Visibility.Hidden;
            this.BBack.Visibility = Visibility.Hidden;
            CBSort.Visibility = System.Windows.Visibility.Visible;
            Imain.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Saves the edit page. The per-user metro and desktop node lists are replaced by exactly
        /// the checked rows, recommended list first, so an app whose row is unchecked is no longer
        /// chosen. The lists start empty, so nothing from the earlier file survives unless its row
        /// is checked.
        /// </summary>
        private void BEditDelete_Grid_Click(object sender, RoutedEventArgs e)
        {
            BSetting.Visibility = Visibility.Visible;
            GBot.Visibility = Visibility.Hidden;
            motherLine2.Visibility = Visibility.Hidden;
            Imain.Visibility = Visibility.Visible;
            SBmother.Visibility = Visibility.Visible;
            TSettingEnable.Visibility = Visibility.Hidden;
            Tmain.Text = Multi_Language.TReading_mode[this.myLanguage];
            var EnableContent = XMLControler.LoadXmlSetting(CurrentUserXmlPath, "enable");
            if (EnableContent.Equals("false"))
            {
                SBmother.StatusOn = false;
                TSettingEnable.Text = Multi_Language.off[0];
                BEnable.Style = FindResource("BackEnableStyle") as Style;
            }
            else
            {
                SBmother.StatusOn = true;
                TSettingEnable.Text = Multi_Language.on[0];
                BEnable.Style = FindResource("BackEnable_on_Style") as Style;
            }

            String NewMetroAppNameString = "";
            String NewMetroAppIDsString = "";
            String NewDesktopAppNameString = "";
            String NewDesktopAppExesString = "";

            List<String> metroListID = new List<String>();
            List<String> metroListName = new List<String>();
            List<String> desktopListExe = new List<String>();
            List<String> desktopListName = new List<String>();


            // Each checked row adds its name and its ID at matching positions. isMetro decides
            // whether they go to the metro or the desktop lists.
            for (int i = 0; i < ListEditRecommandAppCheckImage.Count; i++)
            {
                if (ListEditRecommandAppCheckImage[i].Source == BitmapCheckImage)
                {
                    if (ListEditRecommandAppElement[i].isMetro)
                    {
                        metroListName.Add(ListEditRecommandAppElement[i].Name);
                        metroListID.Add(ListEditRecommandAppElement[i].IDorExePath);
                        NewMetroAppNameString = setAppStringValue(NewMetroAppNameString, ListEditRecommandAppElement[i].Name);
                        NewMetroAppIDsString = setAppStringValue(NewMetroAppIDsString, ListEditRecommandAppElement[i].IDorExePath);
                    }
                    else
                    {
                        desktopListName.Add(ListEditRecommandAppElement[i].Name);
                        desktopListExe.Add(ListEditRecommandAppElement[i].IDorExePath);
                        NewDesktopAppNameString = setAppStringValue(NewDesktopAppNameString, ListEditRecommandAppElement[i].Name);
                        NewDesktopAppExesString = setAppStringValue(NewDesktopAppExesString, ListEditRecommandAppElement[i].IDorExePath);
                    }
                }
            }

            for (int i = 0; i < ListEditALLAppCheckImage.Count; i++)
            {
                if (ListEditALLAppCheckImage[i].Source == BitmapCheckImage)
                {
                    if (ListEditALLAppElement[i].isMetro)
                    {
                        metroListName.Add(ListEditALLAppElement[i].Name);
                        metroListID.Add(ListEditALLAppElement[i].IDorExePath);
                        NewMetroAppNameString = setAppStringValue(NewMetroAppNameString, ListEditALLAppElement[i].Name);
                        NewMetroAppIDsString = setAppStringValue(NewMetroAppIDsString, ListEditALLAppElement[i].IDorExePath);
                    }
                    else
                    {
                        desktopListName.Add(ListEditALLAppElement[i].Name);
                        desktopListExe.Add(ListEditALLAppElement[i].IDorExePath);
                        NewDesktopAppNameString = setAppStringValue(NewDesktopAppNameString, ListEditALLAppElement[i].Name);
                        NewDesktopAppExesString = setAppStringValue(NewDesktopAppExesString, ListEditALLAppElement[i].IDorExePath);
                    }
                }
            }
            // SaveXmlNodes gets names and IDs as two lists of equal length, one item per checked
            // app.
            XMLControler.SaveXmlNodes(CurrentUserXmlPath, "/setting/metro", metroListName, metroListID);
            XMLControler.SaveXmlNodes(CurrentUserXmlPath, "/setting/desktop", desktopListName, desktopListExe);
            Thread th = new Thread(this.SetMainSelectedAppList);
            th.SetApartmentState(ApartmentState.STA);
            th.Start();

            this.MainGrid.Visibility = Visibility.Visible;
            this.EditGrid.Visibility = Visibility.Hidden;
            this.BBack.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Runs when another process sends "DeleteApp". It reads the shared file's comma-joined
        /// name and ID strings afresh, removes each checked edit row's name and ID with
        /// DeleteAppStringValue and writes the strings back. Then it rebuilds the main list and
        /// shows the main page. It leaves the per-user file as it is.
        /// </summary>
        public void DoDelete()
        {
            String NewMetroAppNameString = XMLControler.readXML(MainWindow.XmlPath, "//metro", "name");
            String NewMetroAppIDsString = XMLControler.readXML(MainWindow.XmlPath, "//metro", "id");
            String NewDesktopAppNameString = XMLControler.readXML(MainWindow.XmlPath, "//desktop", "name");
            String NewDesktopAppExesString = XMLControler.readXML(MainWindow.XmlPath, "//desktop", "exe");

            // The edit lists' current check state decides what is removed. If the edit page has
            // never been built the lists are empty, and the strings are written back unchanged.
            for (int i = 0; i < ListEditRecommandAppCheckImage.Count; i++)
            {
                if (ListEditRecommandAppCheckImage[i].Source == BitmapCheckImage)
                {
                    if (ListEditRecommandAppElement[i].isMetro)
                    {
                        // Names and IDs are removed separately, each time the first whole entry
                        // that matches. If two apps share a name, one call removes only the first
                        // occurrence.
                        NewMetroAppNameString = DeleteAppStringValue(NewMetroAppNameString, ListEditRecommandAppElement[i].Name);
                        NewMetroAppIDsString = DeleteAppStringValue(NewMetroAppIDsString, ListEditRecommandAppElement[i].IDorExePath);
                    }
                    else
                    {
                        NewDesktopAppNameString = DeleteAppStringValue(NewDesktopAppNameString, ListEditRecommandAppElement[i].Name);
                        NewDesktopAppExesString = DeleteAppStringValue(NewDesktopAppExesString, ListEditRecommandAppElement[i].IDorExePath);
                    }
                }
            }

            for (int i = 0; i < ListEditALLAppCheckImage.Count; i++)
            {
                if (ListEditALLAppCheckImage[i].Source == BitmapCheckImage)
                {
                    if (ListEditALLAppElement[i].isMetro)
                    {
                        NewMetroAppNameString = DeleteAppStringValue(NewMetroAppNameString, ListEditALLAppElement[i].Name);
                        NewMetroAppIDsString = DeleteAppStringValue(NewMetroAppIDsString, ListEditALLAppElement[i].IDorExePath);
                    }
                    else
                    {
                        NewDesktopAppNameString = DeleteAppStringValue(NewDesktopAppNameString, ListEditALLAppElement[i].Name);
                        NewDesktopAppExesString = DeleteAppStringValue(NewDesktopAppExesString, ListEditALLAppElement[i].IDorExePath);
                    }
                }
            }

            XMLControler.writeXML(MainWindow.XmlPath, "//metro", "name", NewMetroAppNameString);
            XMLControler.writeXML(MainWindow.XmlPath, "//metro", "id", NewMetroAppIDsString);
            XMLControler.writeXML(MainWindow.XmlPath, "//desktop", "name", NewDesktopAppNameString);
            XMLControler.writeXML(MainWindow.XmlPath, "//desktop", "exe", NewDesktopAppExesString);
            Thread th = new Thread(this.SetMainSelectedAppList);
            th.SetApartmentState(ApartmentState.STA);
            th.Start();

            this.MainGrid.Visibility = Visibility.Visible;
            this.EditGrid.Visibility = Visibility.Hidden;
            this.BBack.Visibility = Visibility.Hidden;
            CBSort.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Leaves settings without saving the mode. Enable changes were already saved by the
        /// switch, so the header switch is reloaded from the file.
        /// </summary>
        private void BSettingCancel_Grid_Click(object sender, RoutedEventArgs e)
        {
            GBot.Visibility = Visibility.Hidden;
            motherLine2.Visibility = Visibility.Hidden;
            CBSort.Visibility = System.Windows.Visibility.Visible;
            this.BSetting.Visibility = Visibility.Visible;
            Tmain.Text = Multi_Language.TReading_mode[this.myLanguage];
            this.MainGrid.Visibility = Visibility.Visible;
            this.SettingGrid.Visibility = Visibility.Hidden;
            this.BBack.Visibility = Visibility.Hidden;

            Imain.Visibility = Visibility.Visible;
            SBmother.Visibility = Visibility.Visible;
            TSettingEnable.Visibility = Visibility.Hidden;

            var EnableContent = XMLControler.LoadXmlSetting(CurrentUserXmlPath, "enable");
            if (EnableContent.Equals("false"))
            {
                SBmother.StatusOn = false;
                TSettingEnable.Text = Multi_Language.off[0];
                BEnable.Style = FindResource("BackEnableStyle") as Style;
            }
            else
            {
                SBmother.StatusOn = true;
                TSettingEnable.Text = Multi_Language.on[0];
                BEnable.Style = FindResource("BackEnable_on_Style") as Style;
            }

        }

        /// <summary>
        /// Saves the mode. A checked RBSetting1 stores "0"; anything else, including neither button
        /// checked, stores "1". Enable was already saved by the switch, and the header is refreshed
        /// from the file below.
        /// </summary>
        private void BSettingOk_Grid_Click(object sender, RoutedEventArgs e)
        {
            GBot.Visibility = Visibility.Hidden;
            motherLine2.Visibility = Visibility.Hidden;

            CBSort.Visibility = System.Windows.Visibility.Visible;
            this.BSetting.Visibility = Visibility.Visible;



            if (RBSetting1.IsChecked == true)
            {
                XMLControler.SaveXmlSetting(CurrentUserXmlPath, "mode", "0");
            }
            else
            {
                XMLControler.SaveXmlSetting(CurrentUserXmlPath, "mode", "1");
            }
            this.MainGrid.Visibility = Visibility.Visible;
            this.SettingGrid.Visibility = Visibility.Hidden;
            this.BBack.Visibility = Visibility.Hidden;

            Imain.Visibility = Visibility.Visible;
            SBmother.Visibility = Visibility.Visible;
            TSettingEnable.Visibility = Visibility.Hidden;
            Tmain.Text = Multi_Language.TReading_mode[this.myLanguage];
            var EnableContent = XMLControler.LoadXmlSetting(CurrentUserXmlPath, "enable");
            if (EnableContent.Equals("false"))
            {
                SBmother.StatusOn = false;
                TSettingEnable.Text = Multi_Language.off[0];
                BEnable.Style = FindResource("BackEnableStyle") as Style;
            }
            else
            {
                SBmother.StatusOn = true;
                TSettingEnable.Text = Multi_Language.on[0];
                BEnable.Style = FindResource("BackEnable_on_Style") as Style;
            }
        }
        #endregion

        #region RegistryAdminWindowMessage
        /// <summary>
        /// Lets the given message through the User Interface Privilege Isolation filter for this
        /// window only. cbSize must carry the structure's size, which is 8 bytes here. The returned
        /// bool is ignored, and any exception, such as a missing entry point on an older Windows,
        /// is swallowed so startup continues.
        /// </summary>
        public void RegistryAdminWindowMessage(IntPtr handle, uint message)
        {
            try
            {
                CHANGEFILTERSTRUCT changeData = new CHANGEFILTERSTRUCT();
                changeData.size = (UInt32)Marshal.SizeOf(changeData);
                changeData.info = MessageFilterInfo.None;
                ChangeWindowMessageFilterEx(handle, message, ChangeWindowMessageFilterExAction.Allow, ref changeData);

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// WndProc
        /// </summary>
        /// <param name="hwnd">IntPtr</param>
        /// <param name="msg">int</param>
        /// <param name="wParam">IntPtr</param>
        /// <param name="lParam">IntPtr</param>
        /// <param name="handled">bool</param>
        /// <returns>IntPtr</returns>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam,
            ref bool handled)
        {
            // WndProc runs on the UI thread, so DoDelete and RaiseToTop may touch controls
            // directly. The text must equal "DeleteApp" or "Start" exactly, and any other text is
            // ignored. handled stays false and Zero is returned, so WPF still processes every
            // message.
            try
            {
                if (msg == WM_COPYDATA)
                {
                    // PtrToStructure copies the COPYDATASTRUCT that lParam points to. The sender's
                    // data is valid only while this message is being handled.
                    CopyDataStruct ReceivedMessage = (CopyDataStruct)Marshal.PtrToStructure(lParam, typeof(CopyDataStruct));
                    if (ReceivedMessage.lpData.Equals("DeleteApp"))
                    {
                        DoDelete();

                    }
                    else if (ReceivedMessage.lpData.Equals("Start"))
                    {
                        RaiseToTop();
                    }
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            return IntPtr.Zero;
        }
        #endregion

        #region Interop Types
        /// <summary>
        /// Mirrors the Win32 CHANGEFILTERSTRUCT: cbSize, then ExtStatus, both 32-bit and in
        /// declaration order.
        /// </summary>
        public struct CHANGEFILTERSTRUCT
        {
            public uint size;
            public MessageFilterInfo info;
        }

        /// <summary>
        /// Values match MSGFLT_RESET, MSGFLT_ALLOW and MSGFLT_DISALLOW.
        /// </summary>
        public enum ChangeWindowMessageFilterExAction : uint
        {
            Reset = 0,
            Allow = 1,
            DisAllow = 2
        }

        /// <summary>
        /// Mirrors COPYDATASTRUCT. dwData is pointer-sized, so the layout differs between 32-bit
        /// and 64-bit processes. LPStr marshalling reads lpData as an ANSI string up to its first
        /// zero byte and does not use cbData.
        /// </summary>
        public struct CopyDataStruct
        {
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        /// <summary>
        /// Values match the MSGFLTINFO codes the API reports back in ExtStatus.
        /// </summary>
        public enum MessageFilterInfo : uint
        {
            None = 0,
            AlreadyAllowed = 1,
            AlreadyDisAllowed = 2,
            AllowedHigher = 3
        }
        #endregion
    }

}
