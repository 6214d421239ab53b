using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

using ClientTools;

namespace ClientTools
{
    /// <summary>
    /// CtrlPPT.xaml 的交互逻辑
    /// </summary>
    public partial class CtrlPPT : Window
    {
        private Common common = new Common();
        public const int VK_SHIFT = 0x10;
        public CtrlPPT()
        {
            InitializeComponent();
            plogo = new pptlogo();
            // With a 1920-wide screen, (1920 + 815) / 2 - 70 = 1297.5. Top puts the 62-high logo
            // on the bottom of the work area.
            plogo.Left = (SystemParameters.PrimaryScreenWidth + 815) / 2 - 70;
            plogo.Top = SystemParameters.WorkArea.Height - 62;
            plogo.Topmost = true;
            plogo.ShowInTaskbar = false;
            plogo.Hide();
            plogo.showpptToolsEvent += new pptlogo.ShowpptToolsDelegate(showpptTools);
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [DllImport("user32.DLL")]
        public static extern void keybd_event(byte bVk, byte bScan, int dwFlags, int dwExtraInfo);

        [DllImport("User32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32", EntryPoint = "SendMessageA")]
        public static extern int SendMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);
        [DllImport("user32")]
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, IntPtr dwNewLong);
        [DllImport("user32", EntryPoint = "GetWindowLong", SetLastError = true)]
        public static extern uint GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("ClientDll.dll", CharSet = CharSet.Ansi, EntryPoint = "GetPenStatus", CallingConvention = CallingConvention.StdCall)]
        private static extern bool GetPenStatus();

        [DllImport("ClientDll.dll", SetLastError = false, CallingConvention = CallingConvention.Cdecl, EntryPoint = "OpenPenWindows")]
        private static extern int OpenPenWindows(int nmode, int nleft, int ntop, int ntype);


        public event ShutDownPPTDelegate ShutDownPPTEvent;


        private IntPtr pptptr;
        public pptlogo plogo;
        public bool ispleft = false;


        private void Grid_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
                {
                    // This marks the gesture as a drag, so the MouseUp that ends it does not
                    // collapse the bar. The field is static and shared by all instances.
                    ispptDrag = true;
                    // DragMove blocks until the button is released. The clamping after it keeps
                    // the bar inside the primary screen's width and no lower than the work area's
                    // bottom edge. Top is not clamped at zero.
                    DragMove();
                    if (this.Left < 0)
                    {
                        this.Left = 0;
                    }
                    else if (this.Left > SystemParameters.PrimaryScreenWidth - this.Width)
                    {
                        Left = SystemParameters.PrimaryScreenWidth - this.Width;
                    }
                    if (this.Top > SystemParameters.WorkArea.Height - 62)
                    {
                        Top = SystemParameters.WorkArea.Height - 62;
                    }
                }
            }
            catch (Exception)
            { }

        }

        private void prepage_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // This handler is wired only to Image elements. Any other sender would make image null
            // and throw here.
            System.Windows.Controls.Image image = sender as System.Windows.Controls.Image;
            string name = image.Name;
            switch (name)
            {

                case "prepage":
                    prepage.Source = new BitmapImage(new Uri(@"\image\ppt_pre_hover.jpg", UriKind.Relative));
                    break;
                case "nextpage":
                    nextpage.Source = new BitmapImage(new Uri(@"\image\ppt_next_hover.jpg", UriKind.Relative));
                    break;
                case "fullscreen":
                    fullscreen.Source = new BitmapImage(new Uri(@"\image\ppt_full_hover.jpg", UriKind.Relative));
                    break;
                case "dropout":
                    dropout.Source = new BitmapImage(new Uri(@"\image\ppt_quit_hover.jpg", UriKind.Relative));
                    break;
                case "shutdown":
                    shutdown.Source = new BitmapImage(new Uri(@"\image\ppt_close_hover.jpg", UriKind.Relative));
                    break;
                default:
                    break;

            }
        }

        private void prepage_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            System.Windows.Controls.Image image = sender as System.Windows.Controls.Image;
            string name = image.Name;
            switch (name)
            {

                case "prepage":
                    prepage.Source = new BitmapImage(new Uri(@"\image\ppt_pre_normal.jpg", UriKind.Relative));
                    break;
                case "nextpage":

                    nextpage.Source = new BitmapImage(new Uri(@"\image\ppt_next_normal.jpg", UriKind.Relative));
                    break;
                case "fullscreen":

                    fullscreen.Source = new BitmapImage(new Uri(@"\image\ppt_full_normal.jpg", UriKind.Relative));
                    break;
                case "dropout":
                    dropout.Source = new BitmapImage(new Uri(@"\image\ppt_quit_normal.jpg", UriKind.Relative));
                    break;
                case "shutdown":
                    shutdown.Source = new BitmapImage(new Uri(@"\image\ppt_close_normal.jpg", UriKind.Relative));
                    break;
                default:
                    break;

            }
        }

        private void prepage_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                System.Windows.Controls.Image image = sender as System.Windows.Controls.Image;
                string name = image.Name;
                // If the pen is active, it is switched off before any key is sent.
                if (GetPenStatus() == true)
                {
                    OpenPenWindows(1, 0, 0, 0);
                }
                switch (name)
                {
                    case "prepage":
                        // Keystrokes go to whatever window is in the foreground, so the stored
                        // handle is raised first. Until GetPtr is called, the handle is
                        // IntPtr.Zero.
                        SetForegroundWindow(pptptr);
                        // 33 is Page Up and 34 is Page Down as virtual-key codes. Flag 0x2 marks
                        // the key-up, so each pair is one full press.
                        keybd_event(Convert.ToByte(33), 0, 0, 0);
                        keybd_event(Convert.ToByte(33), 0, 0x2, 0);
                        break;
                    case "nextpage":
                        SetForegroundWindow(pptptr);
                        keybd_event(Convert.ToByte(34), 0, 0, 0);
                        keybd_event(Convert.ToByte(34), 0, 0x2, 0);
                        break;
                    case "fullscreen":
                        SetForegroundWindow(pptptr);
                        // Shift is held while 0x74 (F5) is pressed, so Shift+F5 starts the show from
                        // the current slide.
                        keybd_event(Convert.ToByte(VK_SHIFT), 0, 0, 0);
                        keybd_event(Convert.ToByte(0x74), 0, 0, 0);
                        keybd_event(Convert.ToByte(VK_SHIFT), 0, 0x2, 0);
                        keybd_event(Convert.ToByte(0x74), 0, 0x2, 0);

                        break;
                    case "dropout":
                        SetForegroundWindow(pptptr);
                        // Escape is sent as two full presses, not one.
                        keybd_event(Convert.ToByte(0x1B), 0, 0, 0);
                        keybd_event(Convert.ToByte(0x1B), 0, 0x2, 0);
                        keybd_event(Convert.ToByte(0x1B), 0, 0, 0);
                        keybd_event(Convert.ToByte(0x1B), 0, 0x2, 0);
                        break;
                    case "shutdown":
                        // With no subscriber this throws NullReferenceException, which the catch
                        // below logs.
                        ShutDownPPTEvent();
                        break;
                    default:
                        break;

                }
            }
            catch (Exception ex)
            {
                common.WriteLog(ex);
            }

        }
        public void GetPtr(IntPtr PPTPrt)
        {
            if (pptptr != PPTPrt)
            { pptptr = PPTPrt; }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                WindowInteropHelper wndHelper = new WindowInteropHelper(this);

                IntPtr HWND = wndHelper.Handle;
                int GWL_EXSTYLE = -20;


                // 0x08000000 is WS_EX_NOACTIVATE. Clicking the toolbar then leaves the slide
                // window active, so the synthetic keystrokes reach it. The call replaces the whole
                // extended style rather than adding this bit to it.
                SetWindowLong(HWND, GWL_EXSTYLE, (IntPtr)(0x08000000));
            }
            catch (Exception ex)
            {
                common.WriteLog(ex);
            }

        }
        public static bool ispptDrag = false;
        private void showpptTools()
        {
            try
            {
                double bigtop = plogo.Top;
                // The offset keeps the logo where it was. For example, with plogo.Left 1297.5 the
                // bar starts at 918.5, and its logo at margin 379 lands on 1297.5.
                double bigleft = plogo.Left - 379;
                // On the left half of the screen, the layout is mirrored so the logo sits at the
                // bar's left edge.
                if (plogo.Left < SystemParameters.PrimaryScreenWidth / 2)
                {
                    this.prepage.Margin = new Thickness(353, 0, 32, 0);
                    this.nextpage.Margin = new Thickness(285, 0, 100, 0);
                    this.fullscreen.Margin = new Thickness(217, 0, 168, 0);
                    this.dropout.Margin = new Thickness(149, 0, 236, 0);
                    this.shutdown.Margin = new Thickness(81, 0, 304, 0);
                    this.pptlogo.Margin = new Thickness(-4, 0, 379, 0);
                    // The logo margin here is -4, so shifting the bar by +4 keeps the logo in
                    // place.
                    bigleft = plogo.Left + 4;
                    ispleft = true;
                }
                else
                {
                    this.prepage.Margin = new Thickness(32, 0, 355, 0);
                    this.nextpage.Margin = new Thickness(100, 0, 287, 0);
                    this.fullscreen.Margin = new Thickness(168, 0, 219, 0);
                    this.dropout.Margin = new Thickness(236, 0, 151, 0);
                    this.shutdown.Margin = new Thickness(304, 0, 83, 0);
                    this.pptlogo.Margin = new Thickness(379, 0, -2, 0);
                    bigleft = plogo.Left - 379;
                    ispleft = false;
                }
                if (bigleft < 0)
                {
                    bigleft = 0;
                }
                else if (bigleft > SystemParameters.PrimaryScreenWidth - pptControlWindow.Width)
                {
                    bigleft = SystemParameters.PrimaryScreenWidth - pptControlWindow.Width;
                }
                pptControlWindow.Top = bigtop;
                pptControlWindow.Left = bigleft;
                plogo.Hide();
            }
            catch (Exception ex)
            {
                common.WriteLog(ex);
            }
        }

        private void pptlogo_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (ispptDrag == false)
            {
                plogo.Top = this.Top;
                if (ispleft == true)
                {
                    // These offsets invert the ones in showpptTools, so the floating logo appears
                    // where the bar's logo was.
                    plogo.Left = this.Left - 4;
                }
                else
                {
                    plogo.Left = this.Left + 379;
                }
                plogo.Show();
                // The bar is moved off-screen rather than hidden.
                pptControlWindow.Top = 10000;
                pptControlWindow.Left = 10000;
            }
        }
        private void pptlogo_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Each press on the logo clears the drag flag. A click without movement then collapses
            // the bar on MouseUp.
            ispptDrag = false;
        }

        private void ctrlppt_Closing(object sender, CancelEventArgs e)
        {
            // Closing is always cancelled, so this window stays alive for its owner.
            e.Cancel = true;
        }
    }
}
