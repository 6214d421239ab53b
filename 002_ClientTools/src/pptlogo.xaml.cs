/*
 * Turns the folded slide-show logo into a window that tells a drag from a click: mouse-down clears
 * isDrag, a move with the left button held sets it, and mouse-up raises showpptToolsEvent only for
 * a click.
 */
using System.Windows;
using System.Windows.Input;

namespace ClientTools
{
    /// <summary>
    /// The slide-show bar folded into its logo. A click opens the bar again; a drag moves the logo.
    /// </summary>
    public partial class pptlogo : Window
    {
        public delegate void ShowpptToolsDelegate();
        public event ShowpptToolsDelegate showpptToolsEvent;
        private bool isDrag = false;

        public pptlogo()
        {
            InitializeComponent();
        }

        private void logoimage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            isDrag = false;
        }

        private void logoimage_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                isDrag = true;
                // DragMove returns only after the button is released, so the clamps below correct
                // the final position once.
                DragMove();
                // The same limits as the slide-show bar's own drag.
                if (Left < 0)
                {
                    Left = 0;
                }
                else if (Left > SystemParameters.PrimaryScreenWidth - Width)
                {
                    // With a 1920-pixel-wide screen and a 100-wide window, Left stops at 1820.
                    Left = SystemParameters.PrimaryScreenWidth - Width;
                }
                if (Top > SystemParameters.WorkArea.Height - 62)
                {
                    Top = SystemParameters.WorkArea.Height - 62;
                }
            }
        }

        private void logoimage_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!isDrag)
            {
                showpptToolsEvent();
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Every close request is cancelled, so Alt+F4 or Close never destroys this window.
            e.Cancel = true;
        }
    }
}
