/*
 * Code-behind for a small draggable logo window. Dragging with the left button moves it within set
 * limits, and a click that did not drag raises showToolsEvent. Hovering swaps in the hover logo,
 * and a background thread restores the normal logo three seconds after the pointer leaves. The
 * static isDrag flag links the mouse handlers: MouseDown clears it, MouseMove sets it and MouseUp
 * reads it. Close requests are cancelled, so the window stays open.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Runtime.InteropServices;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace ClientTools
{
    public partial class Winlogo : Window
    {
        Thread logothread;
        private Common common = new Common();
        [DllImport("user32.dll")]
        public static extern bool GetCursorPos(out System.Windows.Point lpPoint);

        /// <summary>
        /// Static, so it is shared by every Winlogo instance; it is reset on each mouse-down, so
        /// only a move between press and release suppresses the click.
        /// </summary>
        public static bool isDrag = false;
        Thread thread;
        public event ShowToolsDelegate showToolsEvent;
        public Winlogo()
        {
            try
            {
                InitializeComponent();

                thread = new Thread(new ThreadStart(myDragMove));
            }
            catch (Exception ex)
            {
                common.WriteLog(ex);
            }
        }
        private void cli_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                isDrag = true;
                this.DragMove();
                // Top is capped at WorkArea.Height - 62, so the window cannot be dragged below
                // that line.
                if (this.Top > SystemParameters.WorkArea.Height - 62)
                {
                    this.Top = SystemParameters.WorkArea.Height - 62;
                }
                // Keeps at least half the window inside the primary screen's width; for example,
                // Width 100 limits Left to between -50 and PrimaryScreenWidth - 50.
                if (this.Left < 0 - this.Width / 2)
                {
                    this.Left = 0 - this.Width / 2;
                }
                if (this.Left > SystemParameters.PrimaryScreenWidth - this.Width / 2)
                {
                    this.Left = SystemParameters.PrimaryScreenWidth - this.Width / 2;
                }
            }
        }
        private void cliimage_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!isDrag)
            {
                showToolsEvent();
            }

        }
        private void cliimage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            isDrag = false;
        }

        private void limg_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (this.cligrid.Visibility == Visibility.Visible)
            {
                // Stops any countdown still running, so only the latest leave restores the image.
                if (logothread != null)
                {
                    logothread.Abort();
                }
                logothread = new Thread(new ThreadStart(changeloge));
                logothread.Start();
            }
        }
        private void limg_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (logothread != null)
            {
                logothread.Abort();
            }
            this.cliimage.Source = new BitmapImage(new Uri("\\image\\logo_hover.png", UriKind.Relative));
        }
        void changeloge()
        {
            Thread.Sleep(3000);
            // The image belongs to the UI thread, so the change is marshalled through the
            // Dispatcher after the sleep.
            this.Dispatcher.Invoke(new Action(delegate
            {

                this.cliimage.Source = new BitmapImage(new Uri("\\image\\logo_normal.png", UriKind.Relative));

            }));
        }
        private void myDragMove()
        {
        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling here keeps the window from closing through this event.
            e.Cancel = true;
        }
    }
    /// <summary>
    /// 显示插件面板的代理
    /// </summary>
    public delegate void ShowToolsDelegate();
    /// <summary>
    /// 共享屏幕，关闭PPT的代理
    /// </summary>
    public delegate void ShutDownPPTDelegate();
}
