/*
 * Runs a narrow always-on-top toolbar window that docks to the left or right screen edge and
 * passes each icon click to a native library, which opens the matching tool window. The
 * constructor allows only one running copy, starts a watchdog thread, then initializes the native
 * library and sets isInit. Once the window is loaded, a second thread polls the library every
 * second for login and system status. That poll swaps icon images, re-raises the window and slides
 * the bar in or out, routing every UI change through the Dispatcher. Mouse handlers on the UI
 * thread drag, dock, expand and collapse the bar, and the static loginState written by the poll
 * gates three icons in the hover and click handlers.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace ClientTools
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow2 : Window
    {
        /// <summary>
        /// Last login value of exactly 0 or 1 from the native status poll. The hover and click
        /// handlers act on the qdimage, xrimage and byimage icons only while it is 1, and no other
        /// value is ever stored here.
        /// </summary>
        public static int loginState = 0;
        /// <summary>
        /// Last raw value returned by GetLoginStatus, kept so LoginState reacts only when the value
        /// changes. It starts at 0, so a first result of 0 changes nothing.
        /// </summary>
        public static int getState = 0;
        /// <summary>
        /// Whether the foreground window covered the whole primary screen at the previous poll. A
        /// flip in either direction triggers one re-raise of this window.
        /// </summary>
        public static bool isFullScreen = false;
        /// <summary>
        /// Set once InitClientWindows has returned. Timetick watches it to decide whether to start
        /// the executable again.
        /// </summary>
        public static bool isInit = false;
        /// <summary>
        /// Native handle of this window. It is filled in Window_Loaded before the polling thread
        /// starts, so LoginState can pass it to the user32 calls.
        /// </summary>
        private IntPtr thishandle;
        /// <summary>
        /// Guards the write of isInit in the constructor.
        /// </summary>
        object thisLock = new System.Object();

        public MainWindow2()
        {
            try
            {
                // GetProcessesByName includes the current process, so a count above one means
                // another copy with the same product name is already running, and this one exits
                // at once.
                string productName = System.Windows.Forms.Application.ProductName;
                System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcessesByName(productName);
                if (processes.Length > 1)
                {
                    System.Environment.Exit(0);
                    System.Threading.Thread.Sleep(1000);
                }
                InitializeComponent();

                try
                {
                    // The watchdog starts before the native initialization. If that call hangs or
                    // throws, isInit stays false and Timetick starts the executable after about
                    // ten seconds.
                    Thread thread = new Thread(Timetick);
                    thread.Start();
                    InitClientWindows();
                    lock (thisLock)
                    {
                        isInit = true;
                    }
                }
                catch (System.Exception ex) { new Common().WriteLog(ex); };

                // Topmost with no taskbar button keeps the bar floating. It is then docked on the
                // right edge with 25 pixels showing and centred vertically: on a 1080-pixel-high
                // screen with a 400-pixel window, Top is (1080 - 400) / 2 = 340.
                this.Topmost = true;
                ShowInTaskbar = false;
                Left = SystemParameters.PrimaryScreenWidth - 25;
                Top = (SystemParameters.PrimaryScreenHeight - this.Height) / 2;
            }
            catch (System.Exception ex)
            {
                // Failures up to and including InitializeComponent land here. Failures in the
                // native initialization are only logged by the inner catch and never reach this
                // box.
                System.Windows.MessageBox.Show("启动失败\r" + ex.Message);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The Win32 handle exists only after the window has been created, so the thread that
            // uses it is started here rather than in the constructor.
            thishandle = new WindowInteropHelper(mainwindows).Handle;
            Thread thread = new Thread(LoginState);
            thread.Start();
        }

        /// <summary>
        /// Watchdog started before InitClientWindows. Until isInit is set it wakes once a second.
        /// After more than 10 seconds it starts the executable from the base directory once and
        /// ends.
        /// </summary>
        private void Timetick()
        {
            DateTime start = DateTime.Now;
            while (true)
            {
                if (isInit) { break; }
                Thread.Sleep(1000);
                DateTime now = DateTime.Now;
                TimeSpan elapsed = now - start;
                // Elapsed time is checked only after each one-second sleep, so the launch happens
                // on about the eleventh wake-up, when elapsed first exceeds 10 seconds.
                if (elapsed.TotalSeconds > 10)
                {
                    string appPath = AppDomain.CurrentDomain.BaseDirectory;
                    System.Diagnostics.Process.Start(appPath + "LanrabexClientTools.exe");
                    // Leaving the loop after the launch means it happens at most once per run of
                    // this window.
                    break;
                }
            }
        }
        /// <summary>
        /// Polling loop on its own thread, one pass per second, that never returns. Each pass
        /// checks the full-screen state, reads both native statuses, re-shows the window when the
        /// system status is 0, and handles any change in the login value.
        /// </summary>
        private void LoginState()
        {
            while (true)
            {
                System.Drawing.Rectangle r = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
                RECT wh;
                // Full screen means the foreground window's rectangle is at least as wide and as
                // tall as the primary screen bounds, for example 1920 by 1080 or larger.
                GetWindowRect(GetForegroundWindow(), out wh);
                //获取当前屏幕大小
                if ((wh.Right - wh.Left) >= r.Width && (wh.Bottom - wh.Top) >= r.Height)
                {
                    if (!isFullScreen)
                    {
                        isFullScreen = true;
                        // -1 is HWND_TOPMOST and 0x0001 | 0x0002 are SWP_NOSIZE | SWP_NOMOVE, so
                        // only the z-order changes. Dispatcher.Invoke then runs the WPF Topmost
                        // and Show on the UI thread and blocks this loop until they finish.
                        SetWindowPos(thishandle, -1, 0, 0, 0, 0, 0x0001 | 0x0002);
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            mainwindows.Topmost = true;
                            mainwindows.Show();
                        }));
                        SetForegroundWindow(thishandle);
                        SetFocus(thishandle);
                    }
                }
                else
                {
                    // Leaving full screen runs the same re-raise as entering it. Only the flag
                    // differs, so each transition re-raises exactly once.
                    if (isFullScreen)
                    {
                        isFullScreen = false;
                        SetWindowPos(thishandle, -1, 0, 0, 0, 0, 0x0001 | 0x0002);
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            mainwindows.Topmost = true;
                            mainwindows.Show();
                        }));
                        SetForegroundWindow(thishandle);
                        SetFocus(thishandle);
                    }
                }

                // If the native call throws, logflag stays 0 and the pass is treated as logged
                // out. MessageBox.Show is modal, so this thread waits until the box is closed, and
                // a lasting failure shows a new box on each pass.
                int logflag = 0;
                try
                {
                    logflag = GetLoginStatus();
                }
                catch (System.Exception ex)
                {
                    System.Windows.MessageBox.Show("获取登录状态失败！" + "\r" + ex.Message);
                }
                // A failed system-status call likewise leaves 0, which then triggers the re-show
                // below.
                int systemflag = 0;
                try
                {
                    systemflag = GetSystemStatus();
                }
                catch (System.Exception ex)
                {
                    System.Windows.MessageBox.Show("获取屏保状态失败！" + "\r" + ex.Message);
                }
                // A system status of 0 re-asserts Topmost and shows the window on every pass, not
                // only when something changes.
                if (systemflag == 0)
                {
                    try
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            mainwindows.Topmost = true;
                            mainwindows.Show();
                        }));
                    }
                    catch (System.Exception ex)
                    {
                        System.Windows.MessageBox.Show("主窗口置顶失败！" + "\r" + ex.Message);
                    }
                }
                // Only a change from the previous raw value is handled, so a steady value does
                // nothing after its first pass. getState is updated in every branch, including the
                // collapse and toggle values.
                if (getState != logflag)
                {
                    // A value of 1 loads the normal images for the three gated icons and records
                    // the state that enables their hover and click handlers.
                    if (logflag == 1)
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            xrimage.Source = new BitmapImage(new Uri(@"\image\03_xr.bmp", UriKind.Relative));
                            byimage.Source = new BitmapImage(new Uri(@"\image\04_by.bmp", UriKind.Relative));
                            qdimage.Source = new BitmapImage(new Uri(@"\image\02_qd.bmp", UriKind.Relative));
                        }));
                        loginState = logflag;
                    }
                    else if (logflag == 0)
                    {
                        // A value of 0 loads the *_bmp variants for the same three icons and
                        // disables their handlers through loginState.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            xrimage.Source = new BitmapImage(new Uri(@"\image\03_xr_bmp.bmp", UriKind.Relative));
                            byimage.Source = new BitmapImage(new Uri(@"\image\04_by_bmp.bmp", UriKind.Relative));
                            qdimage.Source = new BitmapImage(new Uri(@"\image\02_qd_bmp.bmp", UriKind.Relative));
                        }));
                        loginState = logflag;
                    }
                    else if (logflag > 1)
                    {
                        // Values above 1 collapse the bar toward whichever half of the screen it
                        // is in. On the left half it moves to Left = -76; on the right half it
                        // docks 25 pixels in from the edge. Both are centred vertically, and
                        // loginState is left unchanged.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            //窗口隐藏
                            if (mainwindows.Left < SystemParameters.PrimaryScreenWidth / 2)
                            {
                                mainwindows.Left = -76;
                                mainwindows.Top = (SystemParameters.PrimaryScreenHeight - this.Height) / 2;

                                backimage.Source = new BitmapImage(new Uri(@"\image\left.png", UriKind.Relative));
                            }
                            else
                            {
                                mainwindows.Left = SystemParameters.PrimaryScreenWidth - 25;
                                mainwindows.Top = (SystemParameters.PrimaryScreenHeight - this.Height) / 2;

                                backimage.Source = new BitmapImage(new Uri(@"\image\right.png", UriKind.Relative));
                            }
                        }));
                    }
                    else if (logflag < 0)
                    {
                        // Negative values toggle between collapsed and expanded on the current
                        // side. On a 1920-wide screen the right side goes from 1895 to 1819 (76
                        // further in), and any other position goes to 1895. On the left side, -76
                        // goes to 0 and anything else goes to -76. A repeated negative value does
                        // not toggle again, because getState must change first.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            //窗口显示
                            if (mainwindows.Left < SystemParameters.PrimaryScreenWidth / 2)
                            {
                                // Exact equality works here because these positions are always
                                // assigned from the same expressions.
                                if (mainwindows.Left == -76)
                                {
                                    mainwindows.Left = 0;
                                }
                                else
                                {
                                    mainwindows.Left = -76;
                                }
                                mainwindows.Top = (SystemParameters.PrimaryScreenHeight - this.Height) / 2;

                                backimage.Source = new BitmapImage(new Uri(@"\image\left.png", UriKind.Relative));
                            }
                            else
                            {
                                if (mainwindows.Left == SystemParameters.PrimaryScreenWidth - 25)
                                {
                                    mainwindows.Left = SystemParameters.PrimaryScreenWidth - 101;
                                }
                                else
                                {
                                    mainwindows.Left = SystemParameters.PrimaryScreenWidth - 25;
                                }
                                mainwindows.Top = (SystemParameters.PrimaryScreenHeight - this.Height) / 2;

                                backimage.Source = new BitmapImage(new Uri(@"\image\right.png", UriKind.Relative));
                            }
                        }));
                    }
                    // Recorded after the branch so the next pass compares against this value.
                    getState = logflag;
                }
                // This pause sets the rate of both the status calls and the full-screen check.
                Thread.Sleep(1000);
            }
        }

        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove returns only after the left button is released, so everything below
                // runs once, on drop, using the final position.
                this.DragMove();
                // The drop side decides the layout. On the left half the icons get a -25 left
                // margin; on the right half they get 23. Icons stay 58 pixels apart vertically
                // (-109, -51, 7 … 413), with top and bottom margins mirrored so each pair sums to
                // 304.
                if (Left < SystemParameters.PrimaryScreenWidth / 2)
                {
                    backimage.Source = new BitmapImage(new Uri(@"\image\bg_left.png", UriKind.Relative));

                    dtimage.Margin = new Thickness(-25, -109, 0, 413);
                    qdimage.Margin = new Thickness(-25, -51, 0, 355);
                    xrimage.Margin = new Thickness(-25, 7, 0, 297);
                    byimage.Margin = new Thickness(-25, 65, 0, 239);
                    sximage.Margin = new Thickness(-25, 123, 0, 181);
                    gjimage.Margin = new Thickness(-25, 181, 0, 123);
                    scimage.Margin = new Thickness(-25, 239, 0, 65);
                    xlimage.Margin = new Thickness(-25, 297, 0, 7);
                    qhimage.Margin = new Thickness(-25, 355, 0, -51);
                    xtimage.Margin = new Thickness(-25, 413, 0, -109);
                }
                else
                {
                    dtimage.Margin = new Thickness(23, -109, 0, 413);
                    qdimage.Margin = new Thickness(23, -51, 0, 355);
                    xrimage.Margin = new Thickness(23, 7, 0, 297);
                    byimage.Margin = new Thickness(23, 65, 0, 239);
                    sximage.Margin = new Thickness(23, 123, 0, 181);
                    gjimage.Margin = new Thickness(23, 181, 0, 123);
                    scimage.Margin = new Thickness(23, 239, 0, 65);
                    xlimage.Margin = new Thickness(23, 297, 0, 7);
                    qhimage.Margin = new Thickness(23, 355, 0, -51);
                    xtimage.Margin = new Thickness(23, 413, 0, -109);

                    backimage.Source = new BitmapImage(new Uri(@"\image\bg_right.png", UriKind.Relative));
                }

                // Keeps at least 37 pixels between Top and the bottom of the work area.
                if (Top > SystemParameters.WorkArea.Height - 37)
                {
                    Top = SystemParameters.WorkArea.Height - 37;
                }
                // Dropped past the right edge: the bar docks with 25 pixels showing, and Top is
                // capped so at least 394 pixels remain below it. On a 1080-pixel screen that cap
                // is 686.
                if (Left > SystemParameters.PrimaryScreenWidth - this.Width)
                {
                    Left = SystemParameters.PrimaryScreenWidth - 25;
                    if (SystemParameters.PrimaryScreenHeight - Top < 394)
                    {
                        Top = SystemParameters.PrimaryScreenHeight - 394;
                    }

                    backimage.Source = new BitmapImage(new Uri(@"\image\right.png", UriKind.Relative));
                }
                // Dropped past the left edge: Left = 25 - Width leaves the rightmost 25 pixels on
                // screen, with the same 394-pixel bottom limit.
                if (Left < 0)
                {
                    Left = 25 - this.Width;
                    if (SystemParameters.PrimaryScreenHeight - Top < 394)
                    {
                        Top = SystemParameters.PrimaryScreenHeight - 394;
                    }

                    backimage.Source = new BitmapImage(new Uri(@"\image\left.png", UriKind.Relative));
                }
            }
        }

        private void backimage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The point is relative to the element that raised the event, so its X can be compared
            // against the window width.
            System.Windows.Point point = System.Windows.Input.Mouse.GetPosition(e.Source as FrameworkElement);
            // Docked right at exactly screen width - 25: expand so the full width is on screen.
            if (Left == SystemParameters.PrimaryScreenWidth - 25)
            {
                Left = SystemParameters.PrimaryScreenWidth - this.Width;
                backimage.Source = new BitmapImage(new Uri(@"\image\bg_right.png", UriKind.Relative));
            }
            else if (Left == 25 - this.Width)
            {
                // Docked left at 25 - Width: expand flush against the left edge.
                Left = 0;
                backimage.Source = new BitmapImage(new Uri(@"\image\bg_left.png", UriKind.Relative));
            }
            else if (Left < SystemParameters.PrimaryScreenWidth / 2)
            {
                // Expanded on the left half: only a click in the rightmost 25 pixels collapses it
                // to -76, and other clicks leave it alone.
                if (point.X > this.Width - 25)
                {
                    Left = -76;
                    backimage.Source = new BitmapImage(new Uri(@"\image\left.png", UriKind.Relative));
                }
            }
            else
            {
                // Expanded on the right half: only a click in the leftmost 25 pixels docks it back
                // at the right edge.
                if (point.X < 25)
                {
                    Left = SystemParameters.PrimaryScreenWidth - 25;
                    backimage.Source = new BitmapImage(new Uri(@"\image\right.png", UriKind.Relative));
                }
            }
        }

        /// <summary>
        /// Shared MouseEnter handler for the icons, dispatched on the sender's Name, with each case
        /// loading the highlighted "h" variant. Unlisted names fall through unchanged, and a sender
        /// that is not an Image makes the Name read throw.
        /// </summary>
        private void dtimage_MouseEnter(object sender, MouseEventArgs e)
        {
            System.Windows.Controls.Image image = sender as System.Windows.Controls.Image;
            string name = image.Name;
            switch (name)
            {
                case "dtimage":
                    dtimage.Source = new BitmapImage(new Uri(@"\image\01_hdt.bmp", UriKind.Relative));
                    break;
                case "qdimage":
                    // Skipped while logged out, so the logged-out image loaded by LoginState is
                    // not replaced.
                    if (loginState == 1)
                    {
                        qdimage.Source = new BitmapImage(new Uri(@"\image\02_hqd.bmp", UriKind.Relative));
                    }
                    break;
                case "xrimage":
                    if (loginState == 1)
                    {
                        xrimage.Source = new BitmapImage(new Uri(@"\image\03_hxr.bmp", UriKind.Relative));
                    }
                    break;
                case "byimage":
                    if (loginState == 1)
                    {
                        byimage.Source = new BitmapImage(new Uri(@"\image\04_hby.bmp", UriKind.Relative));
                    }
                    break;
                case "sximage":
                    sximage.Source = new BitmapImage(new Uri(@"\image\05_hwrite.bmp", UriKind.Relative));
                    break;
                case "gjimage":
                    gjimage.Source = new BitmapImage(new Uri(@"\image\06_hxkgj.bmp", UriKind.Relative));
                    break;
                case "scimage":
                    scimage.Source = new BitmapImage(new Uri(@"\image\07_hkjsc.bmp", UriKind.Relative));
                    break;
                case "xlimage":
                    xlimage.Source = new BitmapImage(new Uri(@"\image\08_hkjxl.bmp", UriKind.Relative));
                    break;
                case "qhimage":
                    qhimage.Source = new BitmapImage(new Uri(@"\image\09_hqh.bmp", UriKind.Relative));
                    break;
                case "xtimage":
                    xtimage.Source = new BitmapImage(new Uri(@"\image\10_hxt.bmp", UriKind.Relative));
                    break;
            }
        }

        /// <summary>
        /// Restores each icon's normal image. The three gated icons get the same logged-in images
        /// LoginState loads for value 1, and only while loginState is 1.
        /// </summary>
        private void dtimage_MouseLeave(object sender, MouseEventArgs e)
        {
            System.Windows.Controls.Image image = sender as System.Windows.Controls.Image;
            string name = image.Name;
            switch (name)
            {
                case "dtimage":
                    dtimage.Source = new BitmapImage(new Uri(@"\image\01_dt.bmp", UriKind.Relative));
                    break;
                case "qdimage":
                    if (loginState == 1)
                    {
                        qdimage.Source = new BitmapImage(new Uri(@"\image\02_qd.bmp", UriKind.Relative));
                    }
                    break;
                case "xrimage":
                    if (loginState == 1)
                    {
                        xrimage.Source = new BitmapImage(new Uri(@"\image\03_xr.bmp", UriKind.Relative));
                    }
                    break;
                case "byimage":
                    if (loginState == 1)
                    {
                        byimage.Source = new BitmapImage(new Uri(@"\image\04_by.bmp", UriKind.Relative));
                    }
                    break;
                case "sximage":
                    sximage.Source = new BitmapImage(new Uri(@"\image\05_write.bmp", UriKind.Relative));
                    break;
                case "gjimage":
                    gjimage.Source = new BitmapImage(new Uri(@"\image\06_xkgj.bmp", UriKind.Relative));
                    break;
                case "scimage":
                    scimage.Source = new BitmapImage(new Uri(@"\image\07_kjsc.bmp", UriKind.Relative));
                    break;
                case "xlimage":
                    xlimage.Source = new BitmapImage(new Uri(@"\image\08_kjxl.bmp", UriKind.Relative));
                    break;
                case "qhimage":
                    qhimage.Source = new BitmapImage(new Uri(@"\image\09_qh.bmp", UriKind.Relative));
                    break;
                case "xtimage":
                    xtimage.Source = new BitmapImage(new Uri(@"\image\10_xt.bmp", UriKind.Relative));
                    break;
            }
        }

        private void dtimage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The wait cursor covers the synchronous native call and is reset to the arrow after
            // the switch.
            System.Windows.Input.Mouse.SetCursor(Cursors.Wait);
            System.Windows.Controls.Image image = sender as System.Windows.Controls.Image;
            string name = image.Name;

            // nmode tells the native side which half the bar is on: 1 for left, 2 otherwise. x and
            // y are the bar's position rounded to whole pixels, with Convert.ToInt32 rounding
            // halves to even.
            int nmode = 2;
            if (Left < SystemParameters.PrimaryScreenWidth / 2)
            {
                nmode = 1;
            }
            int x = Convert.ToInt32(Left);
            int y = Convert.ToInt32(Top);

            switch (name)
            {
                case "dtimage":
                    // Each call has its own try, so a missing or mismatched native library only
                    // shows a message box naming the plugins folder, and the cursor is still
                    // reset.
                    try { OpenAqWindows(nmode, x, y); } catch (System.Exception ex) { System.Windows.MessageBox.Show("请检查安装目录plugins文件夹下ClientDll库,是否为最新版本" + "\r" + ex.Message); }
                    break;
                case "hbimage":
                    try { OpenPenWindows(nmode, x, y); } catch (System.Exception ex) { System.Windows.MessageBox.Show("请检查安装目录plugins文件夹下ClientDll库,是否为最新版本" + "\r" + ex.Message); }
                    break;
                case "qdimage":
                    // This is the same login gate as the hover handlers: the three gated tools do
                    // nothing while loginState is not 1.
                    if (loginState == 1)
                    {
                        try { OpenFirstAQWindows(); } catch (System.Exception ex) { System.Windows.MessageBox.Show("请检查安装目录plugins文件夹下ClientDll库,是否为最新版本" + "\r" + ex.Message); }
                    }
                    break;
                case "xrimage":
                    if (loginState == 1)
                    {
                        try { OpenSelectWindows(nmode, x, y); } catch (System.Exception ex) { System.Windows.MessageBox.Show("请检查安装目录plugins文件夹下ClientDll库,是否为最新版本" + "\r" + ex.Message); }
                    }
                    break;
                case "byimage":
                    if (loginState == 1)
                    {
                        try { OpenPraiseWindows(); } catch (System.Exception ex) { System.Windows.MessageBox.Show("请检查安装目录plugins文件夹下ClientDll库,是否为最新版本" + "\r" + ex.Message); }
                    }
                    break;
                case "sximage":
                    try { OpenWritingWindows(nmode, x, y); } catch (System.Exception ex) { System.Windows.MessageBox.Show("请检查安装目录plugins文件夹下ClientDll库,是否为最新版本" + "\r" + ex.Message); }
                    break;
                case "gjimage":
                    try { OpenSubjectWindows(nmode, x, y); } catch (System.Exception ex) { System.Windows.MessageBox.Show("请检查安装目录plugins文件夹下ClientDll库,是否为最新版本" + "\r" + ex.Message); }
                    break;
                case "xlimage":
                    try { OpenTrainWindows(); } catch (System.Exception ex) { System.Windows.MessageBox.Show("请检查安装目录plugins文件夹下ClientDll库,是否为最新版本" + "\r" + ex.Message); }
                    break;
                case "scimage":
                    try { OpenResourceWindows(); } catch (System.Exception ex) { System.Windows.MessageBox.Show("请检查安装目录plugins文件夹下ClientDll库,是否为最新版本" + "\r" + ex.Message); }
                    break;
                case "qhimage":
                    try { OpenMainShiftWindows(); } catch (System.Exception ex) { System.Windows.MessageBox.Show("请检查安装目录plugins文件夹下ClientDll库,是否为最新版本" + "\r" + ex.Message); }
                    break;
                case "upimage":
                    try { OpenUSBWindows(); } catch (System.Exception ex) { System.Windows.MessageBox.Show("请检查安装目录plugins文件夹下ClientDll库,是否为最新版本" + "\r" + ex.Message); }
                    break;
                case "xtimage":
                    try { OpenSystemWindows(nmode, x, y); } catch (System.Exception ex) { System.Windows.MessageBox.Show("请检查安装目录plugins文件夹下ClientDll库,是否为最新版本" + "\r" + ex.Message); }
                    break;
            }
            System.Windows.Input.Mouse.SetCursor(Cursors.Arrow);
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern bool SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y, int Width, int Height, Int32 flags);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        extern static IntPtr GetForegroundWindow();

        /// <summary>
        /// Field order matches the Win32 RECT layout (left, top, right, bottom) that GetWindowRect
        /// fills in, and the default sequential struct layout preserves it.
        /// </summary>
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }
        [DllImport("user32")]
        static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

        [DllImport("User32.dll")]
        static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern IntPtr SetFocus(IntPtr hWnd);
        
        /// <summary>
        /// ClientDll is loaded on the first call to any of these entry points. If it is missing, a
        /// DllNotFoundException surfaces at that call site.
        /// </summary>
        [DllImport("ClientDll.dll")]
        static extern void InitClientWindows();

        [DllImport("ClientDll.dll")]
        static extern int OpenPraiseWindows();

        /// <summary>
        /// The calling convention declared here must match how the native library exports the
        /// function, or the stack is left unbalanced after the call.
        /// </summary>
        [DllImport("ClientDll.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int OpenSelectWindows(int nmode, int nleft, int ntop);

        [DllImport("ClientDll.dll")]
        static extern int OpenUSBWindows();

        [DllImport("ClientDll.dll")]
        static extern int OpenMainShiftWindows();

        [DllImport("ClientDll.dll")]
        static extern int OpenFirstAQWindows();

        [DllImport("ClientDll.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int OpenAqWindows(int nmode, int nleft, int ntop);

        [DllImport("ClientDll.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int OpenPenWindows(int nmode, int nleft, int ntop);

        [DllImport("ClientDll.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int OpenWritingWindows(int nmode, int nleft, int ntop);

        [DllImport("ClientDll.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int OpenSystemWindows(int nmode, int nleft, int ntop);

        [DllImport("ClientDll.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int OpenSubjectWindows(int nmode, int nleft, int ntop);

        [DllImport("ClientDll.dll")]
        static extern int OpenTrainWindows();

        [DllImport("ClientDll.dll")]
        static extern int OpenResourceWindows();

        /// <summary>
        /// A delegate passed to native code must stay referenced on the managed side for as long as
        /// native code may call it, or the garbage collector may collect it.
        /// </summary>
        [DllImport("ClientDll.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        static extern void WPFCallBack(CALLBACKLogin Func);

        /// <summary>
        /// LoginState interprets the result: 1 and 0 set the login state, above 1 collapses the
        /// bar, and below 0 toggles it.
        /// </summary>
        [DllImport("ClientDll.dll")]
        static extern int GetLoginStatus();

        /// <summary>
        /// A result of 0 makes LoginState re-show the window each second; other values leave it
        /// alone.
        /// </summary>
        [DllImport("ClientDll.dll")]
        static extern int GetSystemStatus();

        /// <summary>
        /// Callback shape for WPFCallBack; the login value arrives as a pointer-sized raw value.
        /// </summary>
        delegate void CALLBACKLogin(IntPtr logflag);

        private void mainwindows_Closing(object sender, CancelEventArgs e)
        {
            // The polling thread loops forever and is not a background thread, so closing the
            // window alone would leave the process running; Environment.Exit ends both threads.
            System.Environment.Exit(0);
        }
    }
}
