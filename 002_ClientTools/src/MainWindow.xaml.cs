/*
 * Runs a floating classroom toolbar. A small logo window expands into this button strip, and a
 * separate presentation control panel can be shown beside it; both are kept above other windows.
 * Buttons open tool windows in a native library, and some of those calls get the strip's position
 * and which half of the work area it sits in. After the window loads, a polling thread checks pen
 * state, running presentation processes, the foreground window and a login status code about every
 * 500 ms, and it changes the UI through the dispatcher; static flags such as loginState, islogin,
 * isleft and ishbuser are shared between that thread and the UI handlers. The coordinate 10000 is
 * used throughout as the off-screen spot meaning parked or collapsed, while a watchdog thread and
 * a one-shot clock-setting thread run beside the poller.
 */
using Microsoft.Win32;
using System;
using System.Runtime.InteropServices;
using System.Timers;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using System.Windows.Threading;
using System.Net.NetworkInformation;
using System.Net;



namespace ClientTools
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// True when the clientType value read from ClientInfo.xml contains "pad" or "pd" in any
        /// letter case; the constructor clears it otherwise. The tablet button reacts to hover and
        /// clicks only while this is true and loginState is -2.
        /// </summary>
        public static bool ispad = true;

        /*
         * loginState：班班通状态，0：未登录，1：互动教学，-2：平板教学
         * 状态码：30000-40000：互动教学，40000-50000：平板教学，10000-20000：断开连接，20000-30000：收起工具条
         * -3：隐藏工具条，-4：显示工具条，-6：禁用画笔，-7：启用画笔
        */
        public static int loginState = 0;
        /// <summary>
        /// Last raw value returned by GetLoginStatus, stored before the 30000–50000 codes are
        /// mapped to 1 or -2. LoginState acts only when a new value differs from it, so a code
        /// repeated on every poll is handled once.
        /// </summary>
        public static int getState = 0;
        /// <summary>
        /// Set under thisLock as the last step of a successful constructor; Timetick stops waiting
        /// as soon as it reads true.
        /// </summary>
        public static bool isInit = false;
        /// <summary>
        /// Which end of the strip the logo image sits on, chosen by showTools from the logo's
        /// screen half. It selects the margin table and where the logo reappears when the strip
        /// collapses.
        /// </summary>
        public static bool isleft = false;
        /// <summary>
        /// Set by maingrid_MouseMove while the left button is held and cleared on each logo-image
        /// mouse-down, so a press that became a drag does not collapse the strip on release.
        /// </summary>
        public static bool isDrag = false;
        /// <summary>
        /// Pen state seen on the previous poll; LoginState compares GetPenStatus against it so the
        /// pen image is swapped only when the state changes.
        /// </summary>
        public static bool ishb = false;
        /// <summary>
        /// Cleared by status code -6 and set again by -7. While false, the pen button keeps its
        /// disabled image and ignores hover and clicks.
        /// </summary>
        public static bool ishbuser = true;
        /// <summary>
        /// True from Login until Signout; showTools and ChangeButtonState read it to decide whether
        /// the wider 883 strip with the extra button may be used.
        /// </summary>
        public static bool islogin = false;
        /// <summary>
        /// Strip position saved by status code -3 before the strip is parked and restored by -4. A
        /// saved value of 10000 means the strip was already collapsed to the logo when it was
        /// hidden.
        /// </summary>
        public static double z_left = 0;
        public static double z_top = 0;
        /// <summary>
        /// False when the OS version is below 6.1. SetWhiteList is then never created, which is why
        /// every use of sw is guarded by this flag.
        /// </summary>
        public static bool isHeighVersion = true;
        /// <summary>
        /// When true, LoginState moves the visible window out of the topmost band at its next
        /// z-order update.
        /// </summary>
        public static bool elabook = false;
        /// <summary>
        /// Four ints in left, top, right, bottom order, as GetWindowRect fills them; width is Right
        /// - Left and height is Bottom - Top.
        /// </summary>
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }
        /// <summary>
        /// Message that ShutDown sends to the detected presentation window to ask it to close.
        /// </summary>
        public const int WM_CLOSE = 0x0010;
        /// <summary>
        /// Exists only when isHeighVersion is true. LoginState calls it to fetch or remove the
        /// whitelist as the login status changes, and its ChangeButtonStateEvent reaches
        /// ChangeButtonState.
        /// </summary>
        private SetWhiteList sw;
        /// <summary>
        /// Small floating window shown in place of the strip while collapsed; its showToolsEvent
        /// expands the strip through showTools.
        /// </summary>
        Winlogo logo;
        /// <summary>
        /// Presentation control panel. When collapsed, its plogo window is shown and the panel body
        /// is parked at 10000.
        /// </summary>
        CtrlPPT ppt;
        /// <summary>
        /// Main window handle of the presentation process found on the latest poll. ShutDown reads
        /// it from another thread, and a change in it is what ends ShutDown's wait.
        /// </summary>
        IntPtr ptr;
        /// <summary>
        /// Scratch copy of each candidate process's main window handle during the search.
        /// </summary>
        IntPtr npty;
        /// <summary>
        /// Explorer-owned foreground window already counted, so the longer z-order delay starts
        /// once per new such window instead of restarting on every poll.
        /// </summary>
        IntPtr sysptr;
        /// <summary>
        /// Handle of whichever of the logo or the strip is visible. LoginState passes it to
        /// SetWindowPos, so every expand or collapse must refresh it, or the z-order update hits
        /// the hidden window.
        /// </summary>
        IntPtr thishandle;
        /// <summary>
        /// Receives every logged failure and status line in this window.
        /// </summary>
        Common common = new Common();
        /// <summary>
        /// Number of polls between z-order updates: 1 normally, 20 (about ten seconds at 500 ms per
        /// poll) after an explorer window comes to the front.
        /// </summary>
        int tim = 1;
        /// <summary>
        /// One-shot thread that sets the system clock; it ends itself by aborting through this
        /// field.
        /// </summary>
        private System.Threading.Thread settimethread;
        private delegate void CALLBACKLogin(IntPtr logflag);
        /// <summary>
        /// Called with -1 or -2 as the insert-after handle, which moves a window into or out of the
        /// topmost band.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowPos", CharSet = CharSet.Auto)]
        private static extern bool SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y, int Width, int Height, int flags);
        /// <summary>
        /// Read on every poll to decide the z-order timing and whether a full-screen window is in
        /// front.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr GetForegroundWindow();
        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);
        [DllImport("User32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd); //调用api设定焦点
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        public static extern int GetWindowThreadProcessId(IntPtr hwnd, out int ID);
        /// <summary>
        /// Synchronous send: the call returns only after the target window has handled the message.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessageA")]
        public static extern int SendMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);
        /// <summary>
        /// Entry points of the native client library. A missing library or entry point shows up as
        /// an exception at the first call, which every caller here catches.
        /// </summary>
        [DllImport("ClientDll.dll", EntryPoint = "InitClientWindows")]
        private static extern void InitClientWindows();
        [DllImport("ClientDll.dll", EntryPoint = "OpenPraiseWindows")]
        private static extern int OpenPraiseWindows();
        [DllImport("ClientDll.dll", EntryPoint = "OpenResoursePackage")]
        private static extern int OpenResoursePackage();
        /// <summary>
        /// nmode, nleft and ntop receive the half-of-screen code and rounded strip position worked
        /// out in hbimage_MouseDown; the pen button passes 1 for ntype.
        /// </summary>
        [DllImport("ClientDll.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int OpenPenWindows(int nmode, int nleft, int ntop,int ntype);
        [DllImport("ClientDll.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int OpenEraserWindow(int nmode, int nleft, int ntop, int ntype,int nlocation);
        [DllImport("ClientDll.dll")]
        private static extern int OpenBlackBoardWindows();
        [DllImport("ClientDll.dll")]
        private static extern int OpenTeachAssistantWindows();//打开助手模式
        [DllImport("ClientDll.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int OpenSelectWindows(int nmode, int nleft, int ntop);
        [DllImport("ClientDll.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int OpenSystemWindows(int nmode, int nleft, int ntop);
        /// <summary>
        /// hbimage_MouseDown passes ntype 1 for the answer card button and 2 for the tablet button,
        /// so one entry serves both.
        /// </summary>
        [DllImport("ClientDll.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int OpenCardPadWindows(int nmode, int nleft, int ntop,int ntype);
        [DllImport("ClientDll.dll")]
        private static extern int OpenMainShiftWindows();
        [DllImport("ClientDll.dll", EntryPoint = "OpenResourceWindows")]
        private static extern int OpenResourceWindows();
        [DllImport("ClientDll.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        private static extern void WPFCallBack(CALLBACKLogin Func);
        /// <summary>
        /// Returns the login and command codes listed in the comment on loginState; LoginState
        /// calls it once per poll.
        /// </summary>
        [DllImport("ClientDll.dll")]
        private static extern int GetLoginStatus();
        [DllImport("ClientDll.dll")]
        private static extern int GetSystemStatus();//获取系统状态，0:正常，1:屏保
        [DllImport("ClientDll.dll")]
        private static extern int InitWriting();
        /// <summary>
        /// Polled by LoginState to keep the pen image in step, and read by the pen handlers to
        /// choose between a plain re-open and the hide, open and wait sequence.
        /// </summary>
        [DllImport("ClientDll.dll")]
        private static extern bool GetPenStatus();
        [DllImport("ClientDll.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int OpenEnglishWindows(int nmode, int nleft, int ntop);
        /// <summary>
        /// Sets the clock from local time fields; SetLocalDateTime fills the struct from the
        /// fetched time.
        /// </summary>
        [DllImport("Kernel32.dll")]
        private static extern bool SetLocalTime(ref Systemtime time);
        /// <summary>
        /// Field order and 16-bit sizes follow the Win32 SYSTEMTIME layout that SetLocalTime reads,
        /// so the fields must keep this order and type.
        /// </summary>
        struct Systemtime
        {
            public short year;
            public short month;
            public short dayOfWeek; //0 for sunday
            public short day;
            public short hour;
            public short minute;
            public short second;
            public short milliseconds;
        }

        /// <summary>
        /// Guards the write of isInit at the end of the constructor.
        /// </summary>
        private readonly object thisLock = new object();
        /// <summary>
        /// Builds everything in a fixed order: exception hooks, single-instance check, watchdog
        /// thread, native and whitelist setup, client type, then the parked strip, the hidden panel
        /// and finally the visible logo. A failure outside the inner try ends in a log entry and a
        /// start-failure message box, and isInit then stays false, so the watchdog later launches
        /// the client executable.
        /// </summary>
        public MainWindow()
        {
            try
            {
                // Hooks come first so exceptions escaping later, on the UI thread or on the worker
                // threads, are written to the log.
                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
                Application.Current.DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(Current_DispatcherUnhandledException);
                // The count from GetProcessesByName includes this process, so more than one match
                // means another copy is running and this one exits at once.
                string strappname = System.Windows.Forms.Application.ProductName;
                Process[] myProcessArray = System.Diagnostics.Process.GetProcessesByName(strappname);
                if (myProcessArray.Length > 1)
                {
                    System.Environment.Exit(0);
                    Thread.Sleep(1000);
                }
                InitializeComponent();
                Thread t;
                try
                {
                    // The watchdog starts before anything that could hang or throw, so it runs
                    // even if construction stops before isInit is set.
                    t = new Thread(new ThreadStart(Timetick));
                    t.Start();
                    common.DeleLog();
                    // Version 6.1 or later counts as high: 5.1 and 6.0 give false, 6.1 and 10.0
                    // give true.
                    int major = Environment.OSVersion.Version.Major;
                    int minor = Environment.OSVersion.Version.Minor;
                    if (major < 6 || (major == 6 && minor < 1))
                    {
                        isHeighVersion = false;
                    }
                    if (isHeighVersion)
                    {
                        // getBeforeWhiteList runs before the handler is attached and EntryFun
                        // after it, so any event EntryFun raises already reaches
                        // ChangeButtonState.
                        sw = new SetWhiteList();
                        sw.getBeforeWhiteList();
                        sw.ChangeButtonStateEvent += new SetWhiteList.ChangeButtonStateDelegate(ChangeButtonState);
                        sw.EntryFun();
                    }
                    // A failure here, including a missing native library, is only logged;
                    // construction goes on to build the windows.
                    InitClientWindows();
                }
                catch (Exception ex)
                {
                    common.WriteLog(ex);
                }
                // The client type is matched as a lower-cased substring, so any value containing
                // pad or pd keeps ispad true, while an empty result from a missing file or node
                // clears it.
                if (!ReadXmlNode().ToLower().Contains("pad") && !ReadXmlNode().ToLower().Contains("pd"))
                {
                    ispad = false;
                }
                // The strip stays topmost and out of the taskbar but starts parked at 10000, 10000
                // until showTools places it.
                Topmost = true;
                ShowInTaskbar = false;
                mainwindows.Top = 10000;
                mainwindows.Left = 10000;
                //ppt窗体
                ppt = new CtrlPPT();
                // The panel starts 150 pixels in from the right screen edge and two 62-pixel rows
                // above the work-area bottom, and stays hidden until LoginState finds a
                // presentation window.
                ppt.Left = System.Windows.SystemParameters.PrimaryScreenWidth - ppt.Width - 150d;
                ppt.Top = SystemParameters.WorkArea.Height - 62 - 62;
                ppt.Topmost = true;
                ppt.ShowInTaskbar = false;
                // Close requests from the panel run ShutDownPPT, which does the closing on its own
                // thread.
                ppt.ShutDownPPTEvent += new ShutDownPPTDelegate(ShutDownPPT);
                ppt.Hide();
                //悬浮窗
                logo = new Winlogo();
                // The logo starts near the bottom centre: with a 1920-wide screen and a strip
                // width of 815, Left = (1920 + 815) / 2 - 70 = 1297.5, and Top puts it one
                // 62-pixel row above the work-area bottom.
                logo.Left = (SystemParameters.PrimaryScreenWidth + mainwindows.Width) / 2d - 70;
                logo.Top = SystemParameters.WorkArea.Height - 62;
                logo.Topmost = true;
                logo.ShowInTaskbar = false;
                logo.Show();
                // The logo's showToolsEvent expands the strip through showTools.
                logo.showToolsEvent += new ShowToolsDelegate(showTools);
                // Read after logo.Show(), since WindowInteropHelper.Handle is zero until the
                // window has been created by showing it.
                thishandle = new System.Windows.Interop.WindowInteropHelper(logo).Handle;
                // Only here is construction counted as finished; the watchdog stops on its next
                // one-second check.
                lock(thisLock)
               {
                    isInit = true;
               }
            }
            catch (Exception ex)
            {
                // Reaching this catch leaves isInit false, so after 30 seconds the watchdog starts
                // the client executable.
                common.WriteLog(ex);
                System.Windows.MessageBox.Show("启动失败\r" + ex.Message);
            }
        }

        /// <summary>
        /// Marking the exception handled keeps the UI thread and the application running after the
        /// error has been logged.
        /// </summary>
        private void Current_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            common.WriteLog(e.Exception);
            e.Handled = true;
        }

        /// <summary>
        /// Only logs; an exception that reaches this handler still ends the process.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            common.WriteLog(e.ExceptionObject.ToString());
        }
        //显示工具条
        private void showTools()
        {
            // Expands the logo into the strip. The logo's screen half picks the layout: on the
            // left half the logo image is at the strip's left end and the strip grows rightwards
            // from logo.Left; on the right half the layout is mirrored and the strip ends at the
            // logo. The wide 883 layout with the extra button is used only while logged in and
            // SetWhiteList.iszbkt is set.
            try
            {
                double top = logo.Top;
                double left = logo.Left - (mainwindows.Width - logo.Width) / 2d;
                if (logo.Left < ((SystemParameters.PrimaryScreenWidth / 2d)))
                {
                    //logo在左边
                    if(islogin && SetWhiteList.iszbkt)
                    {
                        // Wide layout: neighbouring buttons sit 68 pixels apart, and for a 70-wide
                        // button the two margins add up to the width minus 70, e.g. hbimage 777 +
                        // 36 = 813 = 883 - 70. These numbers must stay in step with the 883
                        // background image and the same table in Login.
                        mainwindows.Width = 883d;
                        mainwindows.MinWidth = 883d;
                        mainwindows.MaxWidth = 883d;
                        zbktimage.Width = 58d;
                        zbktimage.Height = 54d;
                        backimage.Source = new BitmapImage(new Uri("\\image\\toolbg_first883.png", UriKind.Relative));
                        hbimage.Margin = new System.Windows.Thickness(777d, 0, 36d, 0);
                        xhbimage.Margin = new System.Windows.Thickness(709d, 0, 104d, 0);
                        xrimage.Margin = new System.Windows.Thickness(641d, 0, 172d, 0);
                        byimage.Margin = new System.Windows.Thickness(573d, 0, 240d, 0);
                        skbimage.Margin = new System.Windows.Thickness(505d, 0, 308d, 0);
                        gdimage.Margin = new System.Windows.Thickness(437d, 0, 376d, 0);
                        lineimage.Margin = new System.Windows.Thickness(416d, 0, 444d, 0);
                        dtkimage.Margin = new System.Windows.Thickness(348d, 0, 465d, 0);
                        zbktimage.Margin = new System.Windows.Thickness(280d, 0, 533d, 0);
                        pbktimage.Margin = new System.Windows.Thickness(212d, 0, 601d, 0);
                        skzsimage.Margin = new System.Windows.Thickness(144d, 0, 669d, 0);
                        qhskimage.Margin = new System.Windows.Thickness(76d, 0, 737d, 0);
                        logoimage.Margin = new System.Windows.Thickness(0d, 0, 813d, 0);
                    }
                    else
                    {
                        // Narrow layout: the extra button gets zero size, and every button that
                        // sat to the right of it moves 68 pixels left, e.g. hbimage from 777 to
                        // 709, with 709 + 36 = 745 = 815 - 70.
                        mainwindows.Width = 815d;
                        mainwindows.MinWidth = 815d;
                        mainwindows.MaxWidth = 815d;
                        zbktimage.Width = 0d;
                        zbktimage.Height = 0d;
                        backimage.Source = new BitmapImage(new Uri("\\image\\toolbg_first.png", UriKind.Relative));
                        hbimage.Margin = new System.Windows.Thickness(709d, 0, 36d, 0);
                        xhbimage.Margin = new System.Windows.Thickness(641d, 0, 104d, 0);
                        xrimage.Margin = new System.Windows.Thickness(573d, 0, 172d, 0);
                        byimage.Margin = new System.Windows.Thickness(505d, 0, 240d, 0);
                        skbimage.Margin = new System.Windows.Thickness(437d, 0, 308d, 0);
                        gdimage.Margin = new System.Windows.Thickness(369d, 0, 376d, 0);
                        lineimage.Margin = new System.Windows.Thickness(348d, 0, 444d, 0);
                        dtkimage.Margin = new System.Windows.Thickness(280d, 0, 465d, 0);
                        pbktimage.Margin = new System.Windows.Thickness(212d, 0, 533d, 0);
                        skzsimage.Margin = new System.Windows.Thickness(144d, 0, 601d, 0);
                        qhskimage.Margin = new System.Windows.Thickness(76d, 0, 669d, 0);
                        logoimage.Margin = new System.Windows.Thickness(0d, 0, 745d, 0);
                    }
                    // On the left half the strip starts where the logo was, so the logo image
                    // takes the logo's place on screen.
                    left = logo.Left;
                    isleft = true;
                }
                else
                {
                    //logo在右边
                    if (islogin && SetWhiteList.iszbkt)
                    {
                        // Mirror of the left-half table: each element swaps its left and right
                        // margins, so the logo image ends up at the right end of the strip.
                        mainwindows.Width = 883d;
                        mainwindows.MinWidth = 883d;
                        mainwindows.MaxWidth = 883d;
                        zbktimage.Width = 58d;
                        zbktimage.Height = 54d;
                        backimage.Source = new BitmapImage(new Uri("\\image\\toolbg_first883.png", UriKind.Relative));
                        hbimage.Margin = new System.Windows.Thickness(36d, 0, 777d, 0);
                        xhbimage.Margin = new System.Windows.Thickness(104d, 0, 709d, 0);
                        xrimage.Margin = new System.Windows.Thickness(172d, 0, 641d, 0);
                        byimage.Margin = new System.Windows.Thickness(240d, 0, 573d, 0);
                        skbimage.Margin = new System.Windows.Thickness(308d, 0, 505d, 0);
                        gdimage.Margin = new System.Windows.Thickness(376d, 0, 437d, 0);
                        lineimage.Margin = new System.Windows.Thickness(444d, 0, 416d, 0);
                        dtkimage.Margin = new System.Windows.Thickness(465d, 0, 348d, 0);
                        zbktimage.Margin = new System.Windows.Thickness(533d, 0, 280d, 0);
                        pbktimage.Margin = new System.Windows.Thickness(601d, 0, 212d, 0);
                        skzsimage.Margin = new System.Windows.Thickness(669d, 0, 144d, 0);
                        qhskimage.Margin = new System.Windows.Thickness(737d, 0, 76d, 0);
                        logoimage.Margin = new System.Windows.Thickness(813d, 0, 0d, 0);
                    }
                    else
                    {
                        mainwindows.Width = 815d;
                        mainwindows.MinWidth = 815d;
                        mainwindows.MaxWidth = 815d;
                        zbktimage.Width = 0d;
                        zbktimage.Height = 0d;
                        backimage.Source = new BitmapImage(new Uri("\\image\\toolbg_first.png", UriKind.Relative));
                        hbimage.Margin = new System.Windows.Thickness(36d, 0, 709d, 0);
                        xhbimage.Margin = new System.Windows.Thickness(104d, 0, 641d, 0);
                        xrimage.Margin = new System.Windows.Thickness(172d, 0, 573d, 0);
                        byimage.Margin = new System.Windows.Thickness(240d, 0, 505d, 0);
                        skbimage.Margin = new System.Windows.Thickness(308d, 0, 437d, 0);
                        gdimage.Margin = new System.Windows.Thickness(376d, 0, 369d, 0);
                        lineimage.Margin = new System.Windows.Thickness(444d, 0, 348d, 0);
                        dtkimage.Margin = new System.Windows.Thickness(465d, 0, 280d, 0);
                        pbktimage.Margin = new System.Windows.Thickness(533d, 0, 212d, 0);
                        skzsimage.Margin = new System.Windows.Thickness(601d, 0, 144d, 0);
                        qhskimage.Margin = new System.Windows.Thickness(669d, 0, 76d, 0);
                        logoimage.Margin = new System.Windows.Thickness(745d, 0, 0d, 0);
                    }
                    // Placed so that the right-end logo image lands on the logo: logo.Left 1500
                    // with width 815 gives 1500 - 815 + 70 = 755.
                    left = logo.Left - mainwindows.Width + 70d;
                    isleft = false;
                }
                //判断能否移动
                if (left < 0)
                {
                    // Clamped inside the primary screen: on a 1920-wide screen an 883 strip
                    // starting at 1100 moves to 1920 - 883 = 1037, and a negative start moves to
                    // 0.
                    left = 0;
                }
                else if (left > (System.Windows.SystemParameters.PrimaryScreenWidth - mainwindows.Width))
                {
                    left = (System.Windows.SystemParameters.PrimaryScreenWidth - mainwindows.Width);
                }
                //移动窗体
                mainwindows.Top = top;
                mainwindows.Left = left;
                // The strip is now the visible window, so the topmost updates must target its
                // handle before the logo hides.
                thishandle = new System.Windows.Interop.WindowInteropHelper(mainwindows).Handle;
                logo.Hide();
            }
            catch(Exception ex)
            {
                common.WriteLog(ex);
            }
        }
        //设置工具条位置
        private void maingrid_MouseMove(object sender, MouseEventArgs e)
        {
            // DragMove holds until the button is released; isDrag marks the press as a drag so the
            // logo image's mouse-up handler leaves the strip expanded.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                isDrag = true;
                this.DragMove();
            }
            //判断能否移动
            if (Left < 0)
            {
                // After any mouse move, pressed or not, the strip is pulled back inside the
                // primary screen horizontally and kept no lower than one 62-pixel row above the
                // work-area bottom.
                Left = 0;
            }
            else if (Left > (System.Windows.SystemParameters.PrimaryScreenWidth - mainwindows.Width))
            {
                Left = (System.Windows.SystemParameters.PrimaryScreenWidth - mainwindows.Width);
            }
            if (Top > SystemParameters.WorkArea.Height - 62)
            {
                Top = SystemParameters.WorkArea.Height - 62;
            }
        }

        /// <summary>
        /// A new press starts out as a click; only a drag through maingrid_MouseMove sets isDrag
        /// again before release.
        /// </summary>
        private void logoimage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            isDrag = false;
        }
        //显示工具条
        private void logoimage_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Collapses the strip back into the logo at the logo image's spot: the strip's Left in
            // the left layout, its right end in the right layout. The strip is then parked at
            // 10000 and thishandle points at the logo again.
            if (!isDrag)
            {
                if (isleft)
                {
                    logo.Top = Top;
                    logo.Left = Left;
                    logo.Show();
                    thishandle = new System.Windows.Interop.WindowInteropHelper(logo).Handle;
                    mainwindows.Top = 10000;
                    mainwindows.Left = 10000;
                }
                else
                {
                    logo.Top = Top;
                    // Right layout: the logo image sits at the strip's right end, so a strip at
                    // Left 755 with width 815 puts the logo at 755 + 815 - 70 = 1500.
                    logo.Left = Left + mainwindows.Width - 70d;
                    logo.Show();
                    thishandle = new System.Windows.Interop.WindowInteropHelper(logo).Handle;
                    mainwindows.Top = 10000;
                    mainwindows.Left = 10000;
                }
            }
        }

        /// <summary>
        /// Shared hover handler for all buttons: the image name picks the button, and buttons tied
        /// to a lesson light up only while loginState is 1 or -2, so their disabled images stay as
        /// they are otherwise.
        /// </summary>
        private void hbimage_MouseEnter(object sender, MouseEventArgs e)
        {
            Image img = sender as Image;
            string imgname = img.Name;
            switch (imgname)
            {
                case "hbimage":
                    // A disabled pen, ishbuser false, keeps its disabled image on hover.
                    if(ishbuser)
                        hbimage.Source = new BitmapImage(new Uri("\\image\\tool_huabi_hover.jpg", UriKind.Relative));
                    break;
                case "xhbimage":
                    xhbimage.Source = new BitmapImage(new Uri("\\image\\tool_heiban_hover.jpg", UriKind.Relative));
                    break;
                case "xrimage":
                    if (loginState == 1 || loginState == -2)
                        xrimage.Source = new BitmapImage(new Uri("\\image\\tool_xuanren_hover.jpg", UriKind.Relative));
                    break;
                case "byimage":
                    if (loginState == 1 || loginState == -2)
                        byimage.Source = new BitmapImage(new Uri("\\image\\tool_biaoyang_hover.jpg", UriKind.Relative));
                    break;
                case "skbimage":
                    if (loginState == 1 || loginState == -2)
                        skbimage.Source = new BitmapImage(new Uri("\\image\\tool_shoukebao_hover.jpg", UriKind.Relative));
                    break;
                case "gdimage":
                    gdimage.Source = new BitmapImage(new Uri("\\image\\tool_more_hover.jpg", UriKind.Relative));
                    break;
                case "dtkimage":
                    dtkimage.Source = new BitmapImage(new Uri("\\image\\tool_datika_hover.jpg", UriKind.Relative));
                    break;
                case "pbktimage":
                    // The tablet button lights only in tablet teaching (-2) on a pad client, the
                    // same gate as its click.
                    if (loginState == -2 && ispad)
                        pbktimage.Source = new BitmapImage(new Uri("\\image\\tool_pingban_hover.jpg", UriKind.Relative));
                    break;
                case "skzsimage":
                    skzsimage.Source = new BitmapImage(new Uri("\\image\\tool_zhushou_hover.jpg", UriKind.Relative));
                    break;
                case "qhskimage":
                    qhskimage.Source = new BitmapImage(new Uri("\\image\\tool_qiehuan_hover.jpg", UriKind.Relative));
                    break;
                case "zbktimage":
                    // The extra button needs both a lesson and SetWhiteList.iszbkt, the same
                    // condition under which the layouts give it a non-zero size.
                    if (loginState == 1 || loginState == -2)
                    {
                        if(SetWhiteList.iszbkt)
                            zbktimage.Source = new BitmapImage(new Uri("\\image\\tool_zbkt_hover.jpg", UriKind.Relative));
                    }
                    break;
            }
        }

        /// <summary>
        /// Restores normal images with the same gates as the hover handler, except the pen, which
        /// keeps its hover image while GetPenStatus reports it active.
        /// </summary>
        private void hbimage_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                Image img = sender as Image;
                string imgname = img.Name;
                switch (imgname)
                {
                    case "hbimage":
                        // GetPenStatus is a native call; if it throws, the outer catch logs it and
                        // the image is left as it was.
                        if (ishbuser && !GetPenStatus())
                            hbimage.Source = new BitmapImage(new Uri("\\image\\tool_huabi_normal.jpg", UriKind.Relative));
                        break;
                    case "xhbimage":
                        xhbimage.Source = new BitmapImage(new Uri("\\image\\tool_heiban_normal.jpg", UriKind.Relative));
                        break;
                    case "xrimage":
                        if (loginState == 1 || loginState == -2)
                            xrimage.Source = new BitmapImage(new Uri("\\image\\tool_xuanren_normal.jpg", UriKind.Relative));
                        break;
                    case "byimage":
                        if (loginState == 1 || loginState == -2)
                            byimage.Source = new BitmapImage(new Uri("\\image\\tool_biaoyang_normal.jpg", UriKind.Relative));
                        break;
                    case "skbimage":
                        if (loginState == 1 || loginState == -2)
                            skbimage.Source = new BitmapImage(new Uri("\\image\\tool_shoukebao_normal.jpg", UriKind.Relative));
                        break;
                    case "gdimage":
                        gdimage.Source = new BitmapImage(new Uri("\\image\\tool_more_normal.jpg", UriKind.Relative));
                        break;
                    case "dtkimage":
                        dtkimage.Source = new BitmapImage(new Uri("\\image\\tool_datika_normal.jpg", UriKind.Relative));
                        break;
                    case "pbktimage":
                        if (loginState == -2 && ispad)
                            pbktimage.Source = new BitmapImage(new Uri("\\image\\tool_pingban_normal.jpg", UriKind.Relative));
                        break;
                    case "skzsimage":
                        skzsimage.Source = new BitmapImage(new Uri("\\image\\tool_zhushou_normal.jpg", UriKind.Relative));
                        break;
                    case "qhskimage":
                        qhskimage.Source = new BitmapImage(new Uri("\\image\\tool_qiehuan_normal.jpg", UriKind.Relative));
                        break;
                    case "zbktimage":
                        if (loginState == 1 || loginState == -2)
                        {
                            if (SetWhiteList.iszbkt)
                                zbktimage.Source = new BitmapImage(new Uri("\\image\\tool_zbkt_normal.jpg", UriKind.Relative));
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                common.WriteLog(ex);
            }
        }

        /// <summary>
        /// Click handler for all buttons. Native windows that take coordinates get the strip's
        /// rounded position and a mode telling whether the strip is in the upper half (1) or lower
        /// half (2) of the work area. Each native call has its own catch, which shows a message box
        /// instead of logging.
        /// </summary>
        private void hbimage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                System.Windows.Input.Mouse.SetCursor(System.Windows.Input.Cursors.Wait);  
                Image img = sender as Image;
                string imgname = img.Name;
                int x, y, a;
                a = 2;
                // With a 1040-high work area, Top 400 is below 520 and gives mode 1, while Top 978
                // gives mode 2.
                if (Top < (SystemParameters.WorkArea.Height / 2d))
                {
                    a = 1;
                }
                // Convert.ToInt32 rounds halves to the even integer, so Left 10.5 becomes 10 and
                // 11.5 becomes 12.
                x = Convert.ToInt32(Left);
                y = Convert.ToInt32(Top);
                switch (imgname)
                {
                    case "hbimage":
                        try
                        {
                            // A disabled pen ignores clicks entirely.
                            if (ishbuser)
                            {
                                // Pen already active: the window is opened again without hiding
                                // anything.
                                if (GetPenStatus())
                                {
                                    OpenPenWindows(a, x, y, 1);
                                }
                                else
                                {
                                    // Pen not yet active: the strip and the panel are hidden
                                    // before the pen opens, the UI thread then waits 500 ms, and
                                    // the strip comes back showing the pen as active. The panel
                                    // stays hidden until the next poll finds it hidden and shows
                                    // it again.
                                    mainwindows.Hide();
                                    ppt.Hide();
                                    OpenPenWindows(a, x, y, 1);
                                    Thread.Sleep(500);
                                    hbimage.Source = new BitmapImage(new Uri("\\image\\tool_huabi_hover.jpg", UriKind.Relative));
                                    mainwindows.Show();
                                }
                                // Recorded as active so the next poll swaps the pen image back
                                // only if GetPenStatus says the pen is in fact off.
                                ishb = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Native call failures go to a message box that points at the library
                            // in the plugins folder, not to the log.
                            System.Windows.MessageBox.Show("请检查安装目录plugins文件夹下ClientDll库,是否为最新版本\r" + ex.Message);
                        }
                        break;
                    case "xhbimage":
                        try
                        {
                            OpenBlackBoardWindows();
                        }
                        catch (Exception ex)
                        {
                            System.Windows.MessageBox.Show("请检查安装目录plugins文件夹下ClientDll库,是否为最新版本\r" + ex.Message);
                        }
                        break;
                    case "xrimage":
                        // Select, praise and resource-package clicks do nothing outside a lesson,
                        // that is, unless loginState is 1 or -2.
                        if (loginState == 1 || loginState == -2)
                        {
                            try
                            {
                                OpenSelectWindows(a, x, y);
                            }
                            catch (Exception ex)
                            {
                                System.Windows.MessageBox.Show("请检查安装目录plugins文件夹下ClientDll库,是否为最新版本\r" + ex.Message);
                            }
                        }
                        break;
                    case "byimage":
                        if (loginState == 1 || loginState == -2)
                        {
                            try
                            {
                                OpenPraiseWindows();
                            }
                            catch (Exception ex)
                            {
                                System.Windows.MessageBox.Show("请检查安装目录plugins文件夹下ClientDll库,是否为最新版本\r" + ex.Message);
                            }
                        }
                        break;
                    case "skbimage":
                        if (loginState == 1 || loginState == -2)
                        {
                            try
                            {
                                OpenResoursePackage();
                            }
                            catch (Exception ex)
                            {
                                System.Windows.MessageBox.Show("请检查安装目录plugins文件夹下ClientDll库,是否为最新版本\r" + ex.Message);
                            }
                        }
                        break;
                    case "gdimage":
                        try
                        {
                            // The more-tools window gets the same mode and position arguments as
                            // the select window.
                            OpenSystemWindows(a, x, y);
                        }
                        catch (Exception ex)
                        {
                            System.Windows.MessageBox.Show("请检查安装目录plugins文件夹下ClientDll库,是否为最新版本\r" + ex.Message);
                        }
                        break;
                    case "dtkimage":
                        // Answer card and tablet windows share one native entry, told apart by
                        // ntype 1 or 2.
                        try
                        {
                            OpenCardPadWindows(a, x, y,1);
                        }
                        catch(Exception ex)
                        {
                            System.Windows.MessageBox.Show("请检查安装目录plugins文件夹下ClientDll库,是否为最新版本\r" + ex.Message);
                        }
                        break;
                    case "pbktimage":
                        // Tablet mode needs both loginState -2 and a pad client, matching its
                        // hover gate.
                        if (loginState == -2 && ispad)
                        {
                            try
                            {
                                OpenCardPadWindows(a, x, y, 2);
                            }
                            catch (Exception ex)
                            {
                                System.Windows.MessageBox.Show("请检查安装目录plugins文件夹下ClientDll库,是否为最新版本\r" + ex.Message);
                            }
                        }
                        break;
                    case "skzsimage":
                        try
                        {
                            // The assistant, blackboard and switch windows take no position, so
                            // mode and coordinates are ignored for them.
                            OpenTeachAssistantWindows();
                        }
                        catch (Exception ex)
                        {
                            System.Windows.MessageBox.Show("请检查安装目录plugins文件夹下ClientDll库,是否为最新版本\r" + ex.Message);
                        }
                        break;
                    case "qhskimage":
                        try
                        {
                            OpenMainShiftWindows();
                        }
                        catch (Exception ex)
                        {
                            System.Windows.MessageBox.Show("请检查安装目录plugins文件夹下ClientDll库,是否为最新版本\r" + ex.Message);
                        }
                        break;
                    case "zbktimage":
                        if (loginState == 1 || loginState == -2)
                        {
                            //英语助手
                            if (SetWhiteList.iszbkt)
                            {
                                try
                                {
                                    // The extra button opens its window with the same mode and
                                    // position as the select window, and only under the same two
                                    // conditions as its hover image.
                                    OpenEnglishWindows(a, x, y);
                                }
                                catch (Exception ex)
                                {
                                    System.Windows.MessageBox.Show("请检查安装目录plugins文件夹下ClientDll库,是否为最新版本\r" + ex.Message);
                                }
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                common.WriteLog(ex);
            }
        }
        //读取节点
        public string ReadXmlNode()
        {
            // Reads the clientType child of the first root element in ClientInfo.xml, located by
            // replacing "plugins" in the base directory: C:\App\plugins\ becomes
            // C:\App\ClientInfo.xml\ and the trims remove the trailing slash. A base directory
            // without "plugins" gives a directory path, Load fails, and the result is empty.
            string clientType = "";
            string appPath = AppDomain.CurrentDomain.BaseDirectory.Replace("plugins", "ClientInfo.xml");
            var path = appPath.TrimEnd('\\').TrimEnd('/');

            XmlDocument xDoc = new XmlDocument();
            try
            {
                xDoc.Load(path);
                // No root element gives an empty string; a root without clientType throws on
                // InnerText, and the catch logs it and returns empty as well.
                XmlNode xNode = xDoc.SelectSingleNode("//root");
                if (xNode != null)
                {
                    clientType = xNode.SelectSingleNode("clientType").InnerText;
                }
                else
                {
                    clientType = "";
                }
            }
            catch(Exception ex)
            {
                common.WriteLog(ex);
            }
            return clientType;
        }

        /// <summary>
        /// Polling loop started on its own thread by mainwindows_Loaded and repeated about every
        /// 500 ms. Each pass syncs the pen image, finds a presentation window and shows or hides
        /// the panel, sets the visible window's z-order, then reacts to a changed login status
        /// code. UI objects are touched only through Dispatcher.Invoke, which blocks this thread
        /// until the UI thread has run the change. Any exception escaping a pass is logged and ends
        /// the loop for good.
        /// </summary>
        private void LoginState()
        {
            try
            {
                // num counts passes since the last z-order update; iswindow decides whether that
                // update makes the window topmost and is cleared only by the screensaver or
                // elabook check.
                int num = 0;
                bool iswindow = true;
                while (true)
                {
                    num++;
                    // Only a change in pen state swaps the image, and only while the pen is
                    // enabled, so a disabled pen keeps its disabled image.
                    bool state = GetPenStatus();
                    if (ishb != state)
                    {
                        ishb = state;
                        if (ishbuser)
                        {
                            if (state == false)
                            {
                                this.Dispatcher.Invoke((Action)(() =>
                                {
                                    hbimage.Source = new BitmapImage(new Uri("\\image\\tool_huabi_normal.jpg", UriKind.Relative));
                                }));
                            }
                            else
                            {
                                this.Dispatcher.Invoke((Action)(() =>
                                {
                                    hbimage.Source = new BitmapImage(new Uri("\\image\\tool_huabi_hover.jpg", UriKind.Relative));
                                }));
                            }
                        }
                    }
                    //获取PPT状态
                    Process[] processpaths = System.Diagnostics.Process.GetProcessesByName("POWERPNT");
                    // With only the first process name present, one pass checks it; when either of
                    // the other two names runs, three passes check the lists in turn, and the
                    // third pass needs processes of the second name to exist.
                    Process[] processpaths_wpp = System.Diagnostics.Process.GetProcessesByName("wpp");
                    Process[] processpaths_wps = System.Diagnostics.Process.GetProcessesByName("wps");
                    int number = 1;
                    if(processpaths_wpp.Length>0 || processpaths_wps.Length>0)
                    {
                        number = 3;
                    }
                    bool isshow = false;
                    for (int ii = 0; ii < number; ii++)
                    {
                        if (ii == 1)
                            processpaths = processpaths_wpp;
                        if (ii == 2)
                            processpaths = processpaths_wps;
                        if ((processpaths.Length > 0 && ii < 2) || (ii == 2 && processpaths_wpp.Length > 0))
                        {
                            for (int i = 0; i < processpaths.Length; i++)
                            {
                                // The first process with a main window ends both loops (ii = 3, i
                                // = Length) and becomes ptr, which is the window ShutDown closes.
                                npty = processpaths[i].MainWindowHandle;
                                if (npty.ToString() != "0")
                                {
                                    isshow = true;
                                    ptr = npty;
                                    ii = 3;
                                    // The panel is shown only for a titled window that is not
                                    // still opening while at most one process of the third name
                                    // runs, or, in three-list mode, for any title containing .ppt.
                                    // Otherwise ptr is still updated and the panel keeps whatever
                                    // visibility it had.
                                    if ((!string.IsNullOrEmpty(processpaths[i].MainWindowTitle.Replace(" ", "")) && !processpaths[i].MainWindowTitle.ToLower().Contains("正在打开") && processpaths_wps.Length <= 1) ||  (number == 3 && processpaths[i].MainWindowTitle.ToLower().Contains(".ppt")))
                                    {
                                        System.Drawing.Rectangle rect = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
                                        //ppt
                                        this.Dispatcher.Invoke((Action)(() =>
                                        {
                                            // A hidden panel is brought back away from the strip:
                                            // if it lies within 62 pixels vertically of the strip,
                                            // or of the logo while the strip is parked, it moves
                                            // one 62-pixel row above when the strip is in the
                                            // bottom 120 pixels of the work area, else one row
                                            // below. With a 1040-high work area and the strip at
                                            // 978, 920 < 978, so the panel goes to 916.
                                            if (ppt.Visibility == System.Windows.Visibility.Hidden)
                                            {
                                                ppt.Topmost = true;
                                                double top = mainwindows.Top;
                                                //logo是否可见，不可见时mainwindow是否在10000
                                                if (mainwindows.Top == 10000)
                                                {
                                                    top = logo.Top;
                                                }
                                                // Left 10000 means the panel is collapsed, so its
                                                // small plogo window is placed and shown together
                                                // with the panel.
                                                if (ppt.Left == 10000)
                                                {
                                                    if (ppt.plogo.Top - top < 62d && ppt.plogo.Top - top > -62d)
                                                    {
                                                        //计算下方空余高度
                                                        if ((SystemParameters.WorkArea.Height - 120) < top)
                                                        {
                                                            //上方
                                                            ppt.plogo.Top = top - 62;
                                                        }
                                                        else
                                                        {
                                                            //下方
                                                            ppt.plogo.Top = top + 62;
                                                        }
                                                    }
                                                    ppt.Show();
                                                    ppt.plogo.Show();
                                                }
                                                else
                                                {
                                                    // An expanded panel is itself moved by the same
                                                    // 62-pixel rule.
                                                    if (ppt.Top - top < 62d && ppt.Top - top > -62d)
                                                    {
                                                        if ((SystemParameters.WorkArea.Height - 120) < top)
                                                        {
                                                            //上方
                                                            ppt.Top = top - 62;
                                                        }
                                                        else
                                                        {
                                                            //下方
                                                            ppt.Top = top + 62;
                                                        }
                                                    }
                                                    ppt.Show();
                                                }
                                            }
                                            // The panel receives the window handle on every pass,
                                            // even when it was already visible.
                                            ppt.GetPtr(ptr);
                                        }));
                                        // A window covering the whole primary screen ends the
                                        // search here; in any case the loops end after this
                                        // process.
                                        RECT r;
                                        GetWindowRect(ptr, out r);
                                        if ((r.Right - r.Left >= rect.Width) && (r.Bottom - r.Top >= rect.Height))
                                        {
                                            break;
                                        }
                                    }
                                    i = processpaths.Length;
                                }
                            }
                        }
                    }
                    // No presentation window found in any list: both the panel and its collapsed
                    // logo are hidden.
                    if (!isshow)
                    {
                        this.Dispatcher.Invoke((Action)(() =>
                        {
                            ppt.plogo.Hide();
                            ppt.Hide();
                        }));
                    }
                    //不是系统关机窗口
                    //关机窗口大小
                    System.Drawing.Rectangle rects = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
                    // Z-order timing: an explorer-owned foreground window delays the next update
                    // to 20 passes, about ten seconds, and the delay is restarted once per new
                    // such window; any other foreground window lets updates happen on every pass.
                    IntPtr ptrs = GetForegroundWindow();
                    int pid = 0;
                    GetWindowThreadProcessId(ptrs, out pid);
                    // A foreground process that is gone before its name is read counts as not
                    // explorer, so the loop goes on.
                    string processName = string.Empty;
                    try
                    {
                        processName = Process.GetProcessById(pid).ProcessName.ToLower();
                    }
                    catch (Exception)
                    {
                    }
                    if (processName == "explorer")
                    {
                        // sysptr keeps the same explorer window from resetting num on each pass,
                        // so the 20-pass delay can run out.
                        if (sysptr != ptrs)
                        {
                            num = 0;
                            tim = 20;
                            sysptr = ptrs;
                        }
                    }
                    else
                    {
                        sysptr = IntPtr.Zero;
                        tim = 1;
                    }
                    if (ptrs != ptr)
                    {
                        RECT r;
                        GetWindowRect(ptrs, out r);
                        if ((r.Right - r.Left >= rects.Width) && (r.Bottom - r.Top >= rects.Height))
                        {
                            iswindow = true;
                        }
                    }
                    // A failed status call shows a message box on this thread and leaves 0, the
                    // normal state.
                    int systemstatus = 0;
                    try
                    {
                        systemstatus = GetSystemStatus();
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show("获取屏保状态失败！\r" + ex.Message);
                    }
                    // A screensaver state or elabook drops the window out of the topmost band at
                    // the next update.
                    if (systemstatus != 0 || elabook)
                        iswindow = false;
                    // Flags 3 keep the window's size and position, so only the z-order changes;
                    // iswindow then goes back to true, so each update decides again from fresh
                    // checks.
                    if (num >= tim)
                    {
                        num = 0;
                        sysptr = IntPtr.Zero;
                        if (iswindow)
                        {
                            //浮在所有窗体上
                            SetWindowPos(thishandle, -1, 0, 0, 0, 0, 3);
                        }
                        else
                        {
                            //不浮窗体
                            SetWindowPos(thishandle, -2, 0, 0, 0, 0, 3);
                        }
                        iswindow = true;
                    }
                    // A failed call leaves 0, which is handled as a logout when the previous value
                    // was different.
                    int i_getState = 0;
                    try
                    {
                        i_getState = GetLoginStatus();
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show("获取登录状态失败！\r" + ex.Message);
                    }
                    //0:未登录 1：互动 -2：平板教学
                    if (getState != i_getState)
                    {
                        // The raw code is stored before mapping, so going from 35000 to 35001
                        // counts as a new status even though both map to 1.
                        getState = i_getState;
                        common.WriteLog("loginstate:"+i_getState);
                        // Codes 30001–39999 become 1 and 40001–49999 become -2; these and plain 1
                        // or -2 refresh the whitelist. 35000 then runs Login like 1. 30000 and
                        // 50000 match nothing below, and 40000 refreshes the whitelist but then
                        // matches no branch either.
                        if ((i_getState > 30000 && i_getState < 50000) || i_getState == 1 ||i_getState == -2)
                        {
                            if(i_getState>30000 && i_getState < 40000)
                            {
                                //互动
                                i_getState = 1;
                            }
                            else if (i_getState > 40000 && i_getState < 50000)
                            {
                                //平板
                                i_getState = -2;
                            }
                            //获取外网地址
                            if (isHeighVersion)
                            {
                                sw.getWhiteList();
                            }
                        }
                        // loginState is set after Login has redrawn the buttons, so hover and
                        // click gates see the lesson state only once the images are enabled.
                        if (i_getState == 1)
                        {
                            //登录
                            Login();
                            loginState = i_getState;
                        }
                        else if (i_getState == 0)
                        {
                            //退出登录
                            Signout();
                            loginState = i_getState;
                            //清除外网地址
                            if (isHeighVersion)
                            {
                                // Whitelist removal follows Signout only when sw exists.
                                sw.removeWhiteList();
                            }
                        }
                        else if (i_getState > 10000 && i_getState < 20000)
                        {
                            //断开连接
                            this.Dispatcher.Invoke((Action)(() =>
                            {
                                //不在封屏状态显示logo
                                if (logo.Visibility == System.Windows.Visibility.Hidden)
                                {
                                    // Disconnect: a visible strip, shown by a hidden logo,
                                    // collapses into the logo as in logoimage_MouseUp.
                                    if (isleft)
                                    {
                                        logo.Top = Top;
                                        logo.Left = Left;
                                        logo.Show();
                                        thishandle = new System.Windows.Interop.WindowInteropHelper(logo).Handle;
                                        mainwindows.Top = 10000;
                                        mainwindows.Left = 10000;
                                    }
                                    else
                                    {
                                        logo.Top = Top;
                                        logo.Left = Left + mainwindows.Width - 70d;
                                        logo.Show();
                                        thishandle = new System.Windows.Interop.WindowInteropHelper(logo).Handle;
                                        mainwindows.Top = 10000;
                                        mainwindows.Left = 10000;
                                    }
                                }
                                // Runs whether or not the strip was collapsed, so a disconnect
                                // always returns the logo to its default bottom-centre spot.
                                logo.Left = (SystemParameters.PrimaryScreenWidth + mainwindows.Width) / 2d - 70;
                                logo.Top = SystemParameters.WorkArea.Height - 62;
                            }));
                        }
                        else if (i_getState == -2)
                        {
                            // Tablet teaching: on a pad client the lesson buttons and the tablet
                            // button are enabled without setting islogin or widening the strip; on
                            // other clients it is handled as a normal login.
                            if (ispad)
                            {
                                this.Dispatcher.Invoke((Action)(() =>
                                {
                                    xrimage.Source = new BitmapImage(new Uri("\\image\\tool_xuanren_normal.jpg", UriKind.Relative));
                                    byimage.Source = new BitmapImage(new Uri("\\image\\tool_biaoyang_normal.jpg", UriKind.Relative));
                                    skbimage.Source = new BitmapImage(new Uri("\\image\\tool_shoukebao_normal.jpg", UriKind.Relative));
                                    pbktimage.Source = new BitmapImage(new Uri("\\image\\tool_pingban_normal.jpg", UriKind.Relative));
                                    if (SetWhiteList.iszbkt)
                                        zbktimage.Source = new BitmapImage(new Uri("\\image\\tool_zbkt_normal.jpg", UriKind.Relative));
                                }));
                            }
                            else
                            {
                                Login();
                            }
                            loginState = i_getState;
                        }
                        else if(i_getState == -3)
                        {
                            //隐藏工具条
                            this.Dispatcher.Invoke((Action)(() =>
                            {
                                // Hide: the current strip position is saved, even if it is already
                                // the parked 10000, and the logo is hidden as well.
                                z_left = mainwindows.Left;
                                z_top = mainwindows.Top;
                                mainwindows.Left = 10000;
                                mainwindows.Top = 10000;
                                if(logo.Visibility == System.Windows.Visibility.Visible)
                                {
                                    logo.Hide();
                                }
                            }));
                        }
                        else if(i_getState == -4)
                        {
                            //显示工具条
                            this.Dispatcher.Invoke((Action)(() =>
                            {
                                // Show: the strip returns to the saved spot; if that spot was
                                // 10000 the strip had been collapsed, so the logo is shown
                                // instead.
                                mainwindows.Left = z_left;
                                mainwindows.Top = z_top;
                                if(logo.Visibility == System.Windows.Visibility.Hidden && z_left == 10000 && z_top == 10000)
                                {
                                    logo.Show();
                                }
                            }));
                        }
                        else if(i_getState == -6)
                        {
                            //禁用画笔
                            ishbuser = false;
                            // The disabled image stays because every other pen image change checks
                            // ishbuser first.
                            this.Dispatcher.Invoke((Action)(() =>
                            {
                                hbimage.Source = new BitmapImage(new Uri("\\image\\tool_huabi_disabled.jpg", UriKind.Relative));
                            }));
                        }
                        else if(i_getState == -7)
                        {
                            //启用画笔
                            ishbuser = true;
                            this.Dispatcher.Invoke((Action)(() =>
                            {
                                hbimage.Source = new BitmapImage(new Uri("\\image\\tool_huabi_normal.jpg", UriKind.Relative));
                            }));
                        }
                        else if(i_getState>20000 && i_getState < 30000)
                        {
                            // Collapse: the strip folds into the logo, and a visible, expanded
                            // panel folds into plogo, placed 4 pixels left of the panel on its
                            // left layout or 379 pixels right of its Left otherwise.
                            this.Dispatcher.Invoke((Action)(() =>
                            {
                                if (logo.Visibility != System.Windows.Visibility.Visible)
                                {
                                    if (isleft)
                                    {
                                        logo.Top = mainwindows.Top;
                                        logo.Left = mainwindows.Left;
                                        logo.Show();
                                        thishandle = new System.Windows.Interop.WindowInteropHelper(logo).Handle;
                                        mainwindows.Top = 10000;
                                        mainwindows.Left = 10000;
                                    }
                                    else
                                    {
                                        logo.Top = mainwindows.Top;
                                        logo.Left = mainwindows.Left + mainwindows.Width - 70d;
                                        logo.Show();
                                        thishandle = new System.Windows.Interop.WindowInteropHelper(logo).Handle;
                                        mainwindows.Top = 10000;
                                        mainwindows.Left = 10000;
                                    }
                                }
                                // The panel body is moved to 10000 but stays Visible; elsewhere
                                // Left 10000 is what marks it as collapsed rather than hidden.
                                if (ppt.Visibility == System.Windows.Visibility.Visible)
                                {
                                    if(ppt.Top != 10000 || ppt.Left != 10000)
                                    {
                                        ppt.plogo.Top = ppt.Top;
                                        if (ppt.ispleft)
                                        {
                                            ppt.plogo.Left = ppt.Left - 4;
                                        }
                                        else
                                        {
                                            ppt.plogo.Left = ppt.Left + 379;
                                        }
                                        ppt.plogo.Show();
                                        ppt.Top = 10000;
                                        ppt.Left = 10000;
                                    }
                                }
                            }));
                        }
                    }
                    // The 500 ms pause sets the pace of every check above, including the 20-pass
                    // explorer delay.
                    Thread.Sleep(500);
                }
            }
            catch (Exception ex)
            {
                // An exception that escapes a pass ends the loop; nothing restarts the polling.
                common.WriteLog(ex);
            }
        }

        /// <summary>
        /// Polls once a second until the constructor sets isInit. Once more than 30 seconds have
        /// passed, it starts the client executable from the base directory once and ends.
        /// </summary>
        void Timetick()
        {
            // Measured from the start of this thread, so the 30 seconds include all the
            // constructor work that follows.
            DateTime starttime = System.DateTime.Now;
            while (!isInit)
            {
                Thread.Sleep(1000);
                DateTime endtime = System.DateTime.Now;
                TimeSpan ts = endtime - starttime;
                // Checked once a second, so the launch comes between 30 and 31 seconds after
                // start.
                if (ts.TotalSeconds > 30)
                {
                    //重启登录器
                    try
                    {
                        string appPath = AppDomain.CurrentDomain.BaseDirectory;
                        // The launch is tried once; the loop ends whether it succeeded or was
                        // logged as a failure.
                        System.Diagnostics.Process.Start(appPath + "LanrabexClientTools.exe");
                    }
                    catch (Exception ex)
                    {
                        common.WriteLog(ex);
                    }
                    break;
                }
            }
        }
        //开启线程进行监听状态
        private void mainwindows_Loaded(object sender, RoutedEventArgs e)
        {
            // Both threads start only after the window has loaded, so LoginState's UI calls find
            // the strip, logo and panel already built.
            Thread t = new Thread(new ThreadStart(LoginState));
            t.Start();
            settimethread = new System.Threading.Thread(new ThreadStart(SetSYSTime));
            settimethread.Start();
        }
        /// <summary>
        /// 发送Windows窗口关闭消息（WM_CLOSE）
        /// </summary>
        private void ShutDown()
        {
            // Closes the detected presentation window on its own thread. A window covering the
            // whole primary screen gets WM_CLOSE and the thread then waits in 200 ms steps until
            // LoginState replaces ptr with another window, which gets WM_CLOSE too; a smaller
            // window gets one WM_CLOSE. ptr is read at each call, so it may already hold a newer
            // window.
            try
            {
                System.Drawing.Rectangle rect = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
                RECT r;
                GetWindowRect(ptr, out r);
                // Full-screen test: width and height at least those of the primary screen, the
                // case of a running slide show.
                if ((r.Right - r.Left >= rect.Width) && (r.Bottom - r.Top >= rect.Height))
                {
                    int pid;
                    GetWindowThreadProcessId(ptr, out pid);
                    SendMessage(ptr, WM_CLOSE, 0, 0);
                    // hwnd keeps the handle from the start; LoginState rewrites ptr about every
                    // 500 ms, and a difference means another main window has been found.
                    IntPtr hwnd = ptr;
                    while (true)
                    {
                        if (hwnd != ptr)
                        {
                            SendMessage(ptr, WM_CLOSE, 0, 0);
                            // Abort on the thread stored in threadShu, the one started by the
                            // latest request, ends it; an abort of the current thread passes
                            // through the catch and is logged.
                            threadShu.Abort();
                            break;
                        }
                        // Closing the slide show can end the whole presentation program. ptr then
                        // never changes, and the wait ends when that process is gone.
                        if (!Process.GetProcesses().Any(p => p.Id == pid))
                        {
                            break;
                        }
                        Thread.Sleep(200);
                    }
                }
                else
                {
                    // Not full-screen: one close message, then the stored thread is aborted
                    // without waiting.
                    SendMessage(ptr, WM_CLOSE, 0, 0);
                    threadShu.Abort();
                }
            }
            catch (Exception ex)
            {
                common.WriteLog(ex);
            }
        }
        /// <summary>
        /// Thread started by the most recent close request; each request replaces it, and ShutDown
        /// aborts whatever thread is stored here at that moment.
        /// </summary>
        Thread threadShu;
        /// <summary>
        /// Handler for the panel's close request; the blocking wait runs on a new thread so the UI
        /// thread is not held.
        /// </summary>
        private void ShutDownPPT()
        {
            threadShu = new Thread(new ThreadStart(ShutDown));
            threadShu.Start();
        }
        /// <summary>
        /// Waits five minutes (300000 ms) after load, sets the clock once, then ends its own thread
        /// through Abort in the finally block.
        /// </summary>
        private void SetSYSTime()
        {
            try
            {
                Thread.Sleep(300000);
                SetLocalDateTime();
            }
            catch(Exception ex)
            {
                common.WriteLog(ex);
            }
            finally
            {
                // Abort in finally ends the thread after success and after a logged failure alike.
                settimethread.Abort();
            }
        }
        //设置系统时间
        public static bool SetLocalDateTime()
        {
            // Fetches the time first; each Systemtime field is then a narrowed copy of the
            // DateTime part. If every time source failed, the date is DateTime's default, year 1,
            // and is passed on unchanged.
            System.DateTime date = DataStandardTime();
            Systemtime SystemTimeNow;
            bool returnvalue = false;
            try
            {
                SystemTimeNow.year = (short)date.Year;
                SystemTimeNow.month = (short)date.Month;
                SystemTimeNow.dayOfWeek = (short)date.DayOfWeek;
                SystemTimeNow.day = (short)date.Day;
                SystemTimeNow.hour = (short)date.Hour;
                SystemTimeNow.minute = (short)date.Minute;
                SystemTimeNow.second = (short)date.Second;
                SystemTimeNow.milliseconds = (short)date.Millisecond;
                // SetLocalTime needs the system-time privilege; without it the call returns false,
                // and that is the result returned.
                returnvalue = SetLocalTime(ref SystemTimeNow);
            }
            catch (Exception)
            {
            }
            return returnvalue;
        }

        /// <summary>
        /// Returns time from getWebTime, or else from the first reachable server of a
        /// daytime-protocol list, tried in the sequence given by order. The result is DateTime's
        /// default when nothing could be read or parsed.
        /// </summary>
        public static DateTime DataStandardTime()
        {
            DateTime dateTime;
            if(!getWebTime(out dateTime))
            {
                string[,] sntpServerlist = new string[ 15, 2];
                // order lists the row indices to try, first to last; rows not in it are never
                // contacted.
                int[] order = { 3, 14, 2, 4, 8, 9, 6, 11, 5, 10, 0, 1, 7, 12};
                sntpServerlist[0, 0] = "time-a.nist.gov";
                sntpServerlist[0, 1] = "129.6.15.28";
                sntpServerlist[1, 0] = "time-b.nist.gov";
                sntpServerlist[1, 1] = "129.6.15.29";
                sntpServerlist[2, 0] = "time-a.timefreq.bldrdoc.gov";
                sntpServerlist[2, 1] = "132.163.4.101";
                sntpServerlist[3, 0] = "time-b.timefreq.bldrdoc.gov";
                sntpServerlist[3, 1] = "132.163.4.102";
                sntpServerlist[4, 0] = "time-c.timefreq.bldrdoc.gov";
                sntpServerlist[4, 1] = "132.163.4.103";
                sntpServerlist[5, 0] = "utcnist.colorado.edu";
                sntpServerlist[5, 1] = "128.138.140.44";
                sntpServerlist[6, 0] = "time.nist.gov";
                sntpServerlist[6, 1] = "192.43.244.18";
                sntpServerlist[7, 0] = "time-nw.nist.gov";
                sntpServerlist[7, 1] = "131.107.1.10";
                sntpServerlist[8, 0] = "nist1.symmetricom.com";
                sntpServerlist[8, 1] = "69.25.96.13";
                sntpServerlist[9, 0] = "nist1-dc.glassey.com";
                sntpServerlist[9, 1] = "216.200.93.8";
                sntpServerlist[10, 0] = "nist1-ny.glassey.com";
                sntpServerlist[10, 1] = "208.184.49.9";
                sntpServerlist[11, 0] = "nist1-sj.glassey.com";
                sntpServerlist[11, 1] = "207.126.98.204";
                sntpServerlist[12, 0] = "nist1.aol-ca.truetime.com";
                sntpServerlist[12, 1] = "207.200.81.113";
                sntpServerlist[13, 0] = "nist1.aol-va.truetime.com";
                sntpServerlist[13, 1] = "64.236.96.53";
                sntpServerlist[14, 0] = "www.time.ac.cn";
                sntpServerlist[14, 1] = "210.72.145.44";
                // Port 13 is the daytime protocol: a server answers a connection with one text
                // line and needs no request.
                int port = 13;
                String serverName;
                Byte[] result = new Byte[1024];
                int dataLength = 0;
                // One client is reused until a connect fails; after a successful read it is closed
                // and the loop stops.
                System.Net.Sockets.TcpClient tcpClient = new System.Net.Sockets.TcpClient();
                // i ends as the index of the last server tried, which after a success is the one
                // that answered and picks the parse format below.
                int i = 0;
                for (int k = 0; k < order.Length; k++)
                {
                    i = order[k];
                    serverName = sntpServerlist[i, 0];
                    try
                    {
                        tcpClient.Connect(serverName, port);
                        System.Net.Sockets.NetworkStream stream = tcpClient.GetStream();//定义数据流
                        // A single Read takes whatever arrived first, up to 1024 bytes.
                        dataLength = stream.Read(result, 0, result.Length);//打开数据流
                        tcpClient.Close();
                    }
                    catch (Exception)
                    {
                        // A failed client can't connect again, so the next server gets a new one.
                        tcpClient.Close();
                        tcpClient = new System.Net.Sockets.TcpClient();
                        continue;
                    }
                    // Reached only after a successful read, so the first working server ends the
                    // search.
                    break;
                }
                try
                {
                    char[] Header = { ' ' };
                    string str = System.Text.Encoding.ASCII.GetString(result, 0, dataLength);
                    // Row 14 replies are parsed with a fixed weekday-month format after a \n\r
                    // pair is removed; other replies are split on spaces and tokens 1 and 2 are
                    // parsed as date and time, then moved 8 hours later. A reply "A B C D" is
                    // parsed as "B C".
                    if (i == 14)
                    {
                        // en-US names let the weekday and month abbreviations parse whatever the
                        // machine's language.
                        System.Globalization.CultureInfo provider = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
                        String format = "ddd MMM d HH:mm:ss yyyy";
                        dateTime = DateTime.ParseExact(str.Replace("\n\r", ""), format, provider);
                    }
                    else
                    {
                        // With no data the split gives one empty token, str1[1] throws, and the
                        // catch keeps the earlier value.
                        string[] str1 = str.Split(Header);
                        dateTime = DateTime.Parse(str1[1] + " " + str1[2]);
                        dateTime = dateTime.AddHours(8);
                    }

                }
                catch (Exception)
                {
                }
            }
            return dateTime;
        }

        /// <summary>
        /// Sends one 48-byte NTP request over UDP port 123 to a fixed address, waits at most 3
        /// seconds for the reply, and converts the server's transmit timestamp. Returns false with
        /// DateTime's default when sending, receiving or converting fails.
        /// </summary>
        public static bool getWebTime(out DateTime webTime)
        {
			webTime = new DateTime ();
            bool isb = false;
            try
            {
                Byte[] ntpData = new byte[48];
			    // Only the first byte is set; the rest of the request stays zero.
			    ntpData[0] = 0x1B;
                IPEndPoint endPoint = new IPEndPoint(IPAddress.Parse("203.0.113.10"), 123);
                using (System.Net.Sockets.Socket s = new System.Net.Sockets.Socket(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Dgram, System.Net.Sockets.ProtocolType.Udp))
                {
                    s.Connect(endPoint);
                    // The timeout is set before Receive, so an unanswered request throws after 3
                    // seconds instead of blocking the thread.
                    s.ReceiveTimeout = 3000;
                    s.Send(ntpData);
                    s.Receive(ntpData);
                    s.Close();
                }

			    // Bytes 40–47 hold the timestamp as big-endian 32-bit seconds and 32-bit fraction;
			    // BitConverter reads in the machine's byte order, little-endian on usual Windows
			    // hardware, so each part is byte-swapped.
			    const byte serverReplyTime = 40;
			    ulong intPart = System.BitConverter.ToUInt32(ntpData, serverReplyTime);
			    ulong fractPart = System.BitConverter.ToUInt32(ntpData, serverReplyTime + 4);

			    intPart = swapEndian(intPart);
			    fractPart = swapEndian(fractPart);

			    // Fraction to milliseconds: 0x80000000 is half of 2^32 and gives 500 ms, so 10
			    // seconds with that fraction make 10500 ms. Both parts stay well inside ulong
			    // range.
			    var milliseconds = (intPart * 1000) + (fractPart * 1000) / 0x100000000L;
			    // Seconds count from the start of 1900; the base carries an 8-hour offset and is
			    // marked Local, so the sum is used as local time.
			    webTime = (new DateTime(1900, 1, 1, 8, 0, 0, DateTimeKind.Local)).AddMilliseconds((double)milliseconds);
			    isb = true;
            }
            catch(Exception)
            {

            }
			return isb;
        }

		/// <summary>
		/// Reverses the four low bytes, e.g. 0x11223344 becomes 0x44332211; bits above the low 32
		/// are dropped.
		/// </summary>
		static uint swapEndian(ulong x) {
			  return (uint) (((x & 0x000000ff) << 24) +
							 ((x & 0x0000ff00) << 8) +
							 ((x & 0x00ff0000) >> 8) +
							 ((x & 0xff000000) >> 24));
		}

        /// <summary>
        /// Every close request is cancelled, so Close or Alt+F4 never closes the strip.
        /// </summary>
        private void mainwindows_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
        }

        //委托传值
        public void ChangeButtonState(object sender, SetWhiteList.AddressUpdateEventArgs e)
        {
            // Handles SetWhiteList's event; layout changes go through Dispatcher.Invoke so the
            // handler works from any thread. Type 1 widens through Login only while logged in on a
            // high version; any other type narrows while logged in; nothing happens while logged
            // out.
            common.WriteLog("委托传值" + e.Type);
            //0:隐藏纸笔按钮 1：显示纸笔按钮
            if (e.Type == 1)
            {
                if (islogin && isHeighVersion)
                {
                    common.WriteLog("显示纸笔课堂");
                    Login();
                }
            }
            else if (islogin)
            {
                common.WriteLog("隐藏纸笔课堂");
                // Narrowing reuses the 815 tables from showTools for the current side; button
                // images are left as they are.
                if (isleft)
                {
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        mainwindows.Width = 815d;
                        mainwindows.MinWidth = 815d;
                        mainwindows.MaxWidth = 815d;
                        zbktimage.Width = 0d;
                        zbktimage.Height = 0d;
                        backimage.Source = new BitmapImage(new Uri("\\image\\toolbg_first.png", UriKind.Relative));
                        hbimage.Margin = new System.Windows.Thickness(709d, 0, 36d, 0);
                        xhbimage.Margin = new System.Windows.Thickness(641d, 0, 104d, 0);
                        xrimage.Margin = new System.Windows.Thickness(573d, 0, 172d, 0);
                        byimage.Margin = new System.Windows.Thickness(505d, 0, 240d, 0);
                        skbimage.Margin = new System.Windows.Thickness(437d, 0, 308d, 0);
                        gdimage.Margin = new System.Windows.Thickness(369d, 0, 376d, 0);
                        lineimage.Margin = new System.Windows.Thickness(348d, 0, 444d, 0);
                        dtkimage.Margin = new System.Windows.Thickness(280d, 0, 465d, 0);
                        pbktimage.Margin = new System.Windows.Thickness(212d, 0, 533d, 0);
                        skzsimage.Margin = new System.Windows.Thickness(144d, 0, 601d, 0);
                        qhskimage.Margin = new System.Windows.Thickness(76d, 0, 669d, 0);
                        logoimage.Margin = new System.Windows.Thickness(0d, 0, 745d, 0);
                    }));
                }
                else
                {
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        mainwindows.Width = 815d;
                        mainwindows.MinWidth = 815d;
                        mainwindows.MaxWidth = 815d;
                        zbktimage.Width = 0d;
                        zbktimage.Height = 0d;
                        backimage.Source = new BitmapImage(new Uri("\\image\\toolbg_first.png", UriKind.Relative));
                        hbimage.Margin = new System.Windows.Thickness(36d, 0, 709d, 0);
                        xhbimage.Margin = new System.Windows.Thickness(104d, 0, 641d, 0);
                        xrimage.Margin = new System.Windows.Thickness(172d, 0, 573d, 0);
                        byimage.Margin = new System.Windows.Thickness(240d, 0, 505d, 0);
                        skbimage.Margin = new System.Windows.Thickness(308d, 0, 437d, 0);
                        gdimage.Margin = new System.Windows.Thickness(376d, 0, 369d, 0);
                        lineimage.Margin = new System.Windows.Thickness(444d, 0, 348d, 0);
                        dtkimage.Margin = new System.Windows.Thickness(465d, 0, 280d, 0);
                        pbktimage.Margin = new System.Windows.Thickness(533d, 0, 212d, 0);
                        skzsimage.Margin = new System.Windows.Thickness(601d, 0, 144d, 0);
                        qhskimage.Margin = new System.Windows.Thickness(669d, 0, 76d, 0);
                        logoimage.Margin = new System.Windows.Thickness(745d, 0, 0d, 0);
                    }));
                }
            }
        }
        /// <summary>
        /// Marks the user logged in and, on the UI thread, widens the strip when
        /// SetWhiteList.iszbkt is set, enables the select, praise and resource-package images and
        /// shows the tablet button disabled. Called from LoginState and ChangeButtonState; Invoke
        /// blocks the caller until the UI thread has finished.
        /// </summary>
        public void Login()
        {
            // islogin is set before the UI work so a later showTools on the UI thread already
            // picks the wide layout.
            islogin = true;
            if (isleft)
            {
                this.Dispatcher.Invoke((Action)(() =>
                {
                    //安装纸笔课堂放宽主工具条
                    if (SetWhiteList.iszbkt)
                    {
                        mainwindows.Width = 883d;
                        mainwindows.MinWidth = 883d;
                        mainwindows.MaxWidth = 883d;
                        zbktimage.Width = 58d;
                        zbktimage.Height = 54d;
                        backimage.Source = new BitmapImage(new Uri("\\image\\toolbg_first883.png", UriKind.Relative));
                        hbimage.Margin = new System.Windows.Thickness(777d, 0, 36d, 0);
                        xhbimage.Margin = new System.Windows.Thickness(709d, 0, 104d, 0);
                        xrimage.Margin = new System.Windows.Thickness(641d, 0, 172d, 0);
                        byimage.Margin = new System.Windows.Thickness(573d, 0, 240d, 0);
                        skbimage.Margin = new System.Windows.Thickness(505d, 0, 308d, 0);
                        gdimage.Margin = new System.Windows.Thickness(437d, 0, 376d, 0);
                        lineimage.Margin = new System.Windows.Thickness(416d, 0, 444d, 0);
                        dtkimage.Margin = new System.Windows.Thickness(348d, 0, 465d, 0);
                        zbktimage.Margin = new System.Windows.Thickness(280d, 0, 533d, 0);
                        pbktimage.Margin = new System.Windows.Thickness(212d, 0, 601d, 0);
                        skzsimage.Margin = new System.Windows.Thickness(144d, 0, 669d, 0);
                        qhskimage.Margin = new System.Windows.Thickness(76d, 0, 737d, 0);
                        logoimage.Margin = new System.Windows.Thickness(0d, 0, 813d, 0);
                    }
                    
                    // Images are reset to normal even if already enabled; the extra button's image
                    // is not set here.
                    xrimage.Source = new BitmapImage(new Uri("\\image\\tool_xuanren_normal.jpg", UriKind.Relative));
                    byimage.Source = new BitmapImage(new Uri("\\image\\tool_biaoyang_normal.jpg", UriKind.Relative));
                    skbimage.Source = new BitmapImage(new Uri("\\image\\tool_shoukebao_normal.jpg", UriKind.Relative));
                    pbktimage.Source = new BitmapImage(new Uri("\\image\\tool_pingban_disabled.jpg", UriKind.Relative));
                }));
            }
            else
            {
                this.Dispatcher.Invoke((Action)(() =>
                {
                    //安装纸笔课堂放宽主工具条
                    if (SetWhiteList.iszbkt)
                    {
                        mainwindows.Width = 883d;
                        mainwindows.MinWidth = 883d;
                        mainwindows.MaxWidth = 883d;
                        zbktimage.Width = 58d;
                        zbktimage.Height = 54d;
                        backimage.Source = new BitmapImage(new Uri("\\image\\toolbg_first883.png", UriKind.Relative));
                        hbimage.Margin = new System.Windows.Thickness(36d, 0, 777d, 0);
                        xhbimage.Margin = new System.Windows.Thickness(104d, 0, 709d, 0);
                        xrimage.Margin = new System.Windows.Thickness(172d, 0, 641d, 0);
                        byimage.Margin = new System.Windows.Thickness(240d, 0, 573d, 0);
                        skbimage.Margin = new System.Windows.Thickness(308d, 0, 505d, 0);
                        gdimage.Margin = new System.Windows.Thickness(376d, 0, 437d, 0);
                        lineimage.Margin = new System.Windows.Thickness(444d, 0, 416d, 0);
                        dtkimage.Margin = new System.Windows.Thickness(465d, 0, 348d, 0);
                        zbktimage.Margin = new System.Windows.Thickness(533d, 0, 280d, 0);
                        pbktimage.Margin = new System.Windows.Thickness(601d, 0, 212d, 0);
                        skzsimage.Margin = new System.Windows.Thickness(669d, 0, 144d, 0);
                        qhskimage.Margin = new System.Windows.Thickness(737d, 0, 76d, 0);
                        logoimage.Margin = new System.Windows.Thickness(813d, 0, 0d, 0);
                    }
                    xrimage.Source = new BitmapImage(new Uri("\\image\\tool_xuanren_normal.jpg", UriKind.Relative));
                    byimage.Source = new BitmapImage(new Uri("\\image\\tool_biaoyang_normal.jpg", UriKind.Relative));
                    skbimage.Source = new BitmapImage(new Uri("\\image\\tool_shoukebao_normal.jpg", UriKind.Relative));
                    pbktimage.Source = new BitmapImage(new Uri("\\image\\tool_pingban_disabled.jpg", UriKind.Relative));
                }));
            }
        }
        /// <summary>
        /// Marks the user logged out and, on the UI thread, narrows the strip when
        /// SetWhiteList.iszbkt is set and shows the lesson buttons and the tablet button disabled;
        /// LoginState calls it for status 0.
        /// </summary>
        public void Signout()
        {
            islogin = false;
            if (isleft)
            {
                this.Dispatcher.Invoke((Action)(() =>
                {
                    // Resizing is tied to iszbkt, the same flag Login checks before widening.
                    if (SetWhiteList.iszbkt)
                    {
                        mainwindows.Width = 815d;
                        mainwindows.MinWidth = 815d;
                        mainwindows.MaxWidth = 815d;
                        zbktimage.Width = 0d;
                        zbktimage.Height = 0d;
                        backimage.Source = new BitmapImage(new Uri("\\image\\toolbg_first.png", UriKind.Relative));
                        hbimage.Margin = new System.Windows.Thickness(709d, 0, 36d, 0);
                        xhbimage.Margin = new System.Windows.Thickness(641d, 0, 104d, 0);
                        xrimage.Margin = new System.Windows.Thickness(573d, 0, 172d, 0);
                        byimage.Margin = new System.Windows.Thickness(505d, 0, 240d, 0);
                        skbimage.Margin = new System.Windows.Thickness(437d, 0, 308d, 0);
                        gdimage.Margin = new System.Windows.Thickness(369d, 0, 376d, 0);
                        lineimage.Margin = new System.Windows.Thickness(348d, 0, 444d, 0);
                        dtkimage.Margin = new System.Windows.Thickness(280d, 0, 465d, 0);
                        pbktimage.Margin = new System.Windows.Thickness(212d, 0, 533d, 0);
                        skzsimage.Margin = new System.Windows.Thickness(144d, 0, 601d, 0);
                        qhskimage.Margin = new System.Windows.Thickness(76d, 0, 669d, 0);
                        logoimage.Margin = new System.Windows.Thickness(0d, 0, 745d, 0);
                    }
                    xrimage.Source = new BitmapImage(new Uri("\\image\\tool_xuanren_disabled.jpg", UriKind.Relative));
                    byimage.Source = new BitmapImage(new Uri("\\image\\tool_biaoyang_disabled.jpg", UriKind.Relative));
                    skbimage.Source = new BitmapImage(new Uri("\\image\\tool_shoukebao_disabled.jpg", UriKind.Relative));
                    pbktimage.Source = new BitmapImage(new Uri("\\image\\tool_pingban_disabled.jpg", UriKind.Relative));
                }));
            }
            else
            {
                this.Dispatcher.Invoke((Action)(() =>
                {
                    if (SetWhiteList.iszbkt)
                    {
                        mainwindows.Width = 815d;
                        mainwindows.MinWidth = 815d;
                        mainwindows.MaxWidth = 815d;
                        zbktimage.Width = 0d;
                        zbktimage.Height = 0d;
                        backimage.Source = new BitmapImage(new Uri("\\image\\toolbg_first.png", UriKind.Relative));
                        hbimage.Margin = new System.Windows.Thickness(36d, 0, 709d, 0);
                        xhbimage.Margin = new System.Windows.Thickness(104d, 0, 641d, 0);
                        xrimage.Margin = new System.Windows.Thickness(172d, 0, 573d, 0);
                        byimage.Margin = new System.Windows.Thickness(240d, 0, 505d, 0);
                        skbimage.Margin = new System.Windows.Thickness(308d, 0, 437d, 0);
                        gdimage.Margin = new System.Windows.Thickness(376d, 0, 369d, 0);
                        lineimage.Margin = new System.Windows.Thickness(444d, 0, 348d, 0);
                        dtkimage.Margin = new System.Windows.Thickness(465d, 0, 280d, 0);
                        pbktimage.Margin = new System.Windows.Thickness(533d, 0, 212d, 0);
                        skzsimage.Margin = new System.Windows.Thickness(601d, 0, 144d, 0);
                        qhskimage.Margin = new System.Windows.Thickness(669d, 0, 76d, 0);
                        logoimage.Margin = new System.Windows.Thickness(745d, 0, 0d, 0);
                    }
                    xrimage.Source = new BitmapImage(new Uri("\\image\\tool_xuanren_disabled.jpg", UriKind.Relative));
                    byimage.Source = new BitmapImage(new Uri("\\image\\tool_biaoyang_disabled.jpg", UriKind.Relative));
                    skbimage.Source = new BitmapImage(new Uri("\\image\\tool_shoukebao_disabled.jpg", UriKind.Relative));
                    pbktimage.Source = new BitmapImage(new Uri("\\image\\tool_pingban_disabled.jpg", UriKind.Relative));
                }));
            }
        }
    }
}
