/*
 * Shows a full-screen, topmost snapshot of the primary screen with a circular magnifier over it.
 * The constructor captures the screen into imageDemo and points the ellipse's VisualBrush at that
 * image, so the brush's Viewbox picks which part of the snapshot the ellipse shows. The mouse
 * handlers share oldpt, g_bmouseDownFlag, iszoom and img_name. Pressing inside the circle and
 * dragging moves the ellipse, its four edge handles, the Image_1 button and the Viewbox together.
 * Pressing a handle and dragging, or turning the wheel, resizes them. Window_MouseUp clears that
 * state, and an oldpt of (0,0) means no gesture is active.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace MagnifyingGlass
{
    public partial class Window1 : Window
    {
        /// <summary>
        /// Fill brush of magnifierEllipse, rendering imageDemo. Moving or resizing the magnifier
        /// changes its Viewbox so the ellipse keeps showing the snapshot area under it.
        /// </summary>
        VisualBrush vb;
        /// <summary>
        /// Last mouse position of the current gesture, in window coordinates. The default (0,0) is
        /// treated as "no gesture" by Window_MouseMove.
        /// </summary>
        Point oldpt;
        /// <summary>
        /// True while a handle drag is resizing the magnifier; set by left_MouseLeftButtonDown and
        /// cleared on mouse-up or when a resize would go under the minimum size.
        /// </summary>
        private bool iszoom = false;
        Common errcom = new Common();
        /// <summary>
        /// Name of the handle being dragged ("left", "right", "top" or "bottom"); Window_MouseMove
        /// switches on it, and empty means no handle.
        /// </summary>
        string img_name = string.Empty;
        /// <summary>
        /// dpiw and dpih turn pixel values into WPF units by dividing by dpi/96 throughout this
        /// class.
        /// </summary>
        Common.DPI dpi = Common.GetDevDPI();

        /// <summary>
        /// Pixel size used for the full-screen capture bitmap in CopyScreen.
        /// </summary>
        private static System.Drawing.Size DevSize;
        /// <summary>
        /// Primary screen bounds in pixels; divided by the DPI scale to size the window and its
        /// layers.
        /// </summary>
        private static System.Windows.Size ScreenSize;
        /// <summary>
        /// Frees the GDI bitmap handle that Bitmap.GetHbitmap creates, which the garbage collector
        /// does not release.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Runs once before the first Window1 is built, so both sizes are read a single time and
        /// later screen changes are not picked up.
        /// </summary>
        static Window1()
        {
            DevSize = Common.GetDeviceCaps();
            System.Drawing.Rectangle rec = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            ScreenSize = new Size(rec.Width, System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height);
        }

        public Window1()
        {
            try
            {
                InitializeComponent();
                this.Topmost = true;
                // Pixels become WPF units: a 1920-pixel-wide screen at 144 dpi gives 1920 / (144 /
                // 96) = 1280 units, so the window covers the screen exactly.
                this.Width = ScreenSize.Width / (dpi.dpiw / 96f);
                this.Height = ScreenSize.Height / (dpi.dpih / 96f);
                mainGrid.Width = ScreenSize.Width / (dpi.dpiw / 96f);
                mainGrid.Height = ScreenSize.Height / (dpi.dpih / 96f);
                StackPannel.Width = ScreenSize.Width / (dpi.dpiw / 96f);
                StackPannel.Height = ScreenSize.Height / (dpi.dpih / 96f);
                imageDemo.Width = ScreenSize.Width / (dpi.dpiw / 96f);
                imageDemo.Height = ScreenSize.Height / (dpi.dpih / 96f);
                ScreenBg.Width = ScreenSize.Width / (dpi.dpiw / 96f);
                ScreenBg.Height = ScreenSize.Height / (dpi.dpih / 96f);

                Canvas.SetLeft(imageDemo, 0);
                Canvas.SetTop(imageDemo, 0);
                // Captured in the constructor, before the window is shown, so the snapshot holds
                // the desktop beneath it rather than this window.
                imageDemo.Source = CopyScreen();
                imageDemo.Margin = new Thickness(0, 0, 0, 0);
                this.Left = 0;
                this.Top = 0;
                this.Width = ScreenSize.Width / (dpi.dpiw / 96f);
                this.Height = ScreenSize.Height / (dpi.dpih / 96f);
                Point pt = new Point();
                // The cursor position is in pixels, so it is divided by the same scale as the sizes.
                pt.X = System.Windows.Forms.Control.MousePosition.X / (dpi.dpiw / 96f);
                pt.Y = System.Windows.Forms.Control.MousePosition.Y / (dpi.dpih / 96f);
                // Subtracting half the ellipse size centres the magnifier on the cursor.
                Canvas.SetLeft(magnifierCanvas, pt.X - magnifierEllipse.Width / 2);
                Canvas.SetTop(magnifierCanvas, pt.Y - magnifierEllipse.Height / 2);
                // If the ellipse fill is not a VisualBrush, vb is null, the next line throws, and
                // the catch below logs it.
                vb = magnifierEllipse.Fill as VisualBrush;
                vb.Visual = imageDemo;
                // Moving, resizing and the initial placement of the viewbox and handles all happen
                // only while imageDemo accepts hit tests.
                if (imageDemo.IsHitTestVisible)
                {
                    // Centres the viewbox on the cursor: a 100 by 100 viewbox with the cursor at
                    // (500, 300) gets X 450 and Y 250.
                    Rect r = vb.Viewbox;
                    double w = r.Width / 2, h = r.Height / 2;
                    r.X = pt.X - w;
                    r.Y = pt.Y - h;
                    vb.Viewbox = r;

                    Canvas.SetLeft(magnifierCanvas, pt.X - magnifierEllipse.Width / 2);
                    Canvas.SetTop(magnifierCanvas, pt.Y - magnifierEllipse.Height / 2);
                    // Image_1 sits just past the ellipse's right edge, 15 units below its centre;
                    // the resize code keeps it there.
                    Canvas.SetLeft(Image_1, pt.X + magnifierEllipse.Width / 2);
                    Canvas.SetTop(Image_1, pt.Y + 15);
                    // Each handle is offset by 10 so it sits on one edge of the ellipse at the
                    // centre line; the hit test in imageDemo_MouseDown relies on this.
                    Canvas.SetLeft(left, pt.X - magnifierEllipse.Width / 2 - 10);
                    Canvas.SetTop(left, pt.Y - 10);
                    Canvas.SetLeft(right, pt.X + magnifierEllipse.Width / 2 - 10);
                    Canvas.SetTop(right, pt.Y - 10);
                    Canvas.SetLeft(top, pt.X - 10);
                    Canvas.SetTop(top, pt.Y - magnifierEllipse.Height / 2 - 10);
                    Canvas.SetLeft(bottom, pt.X - 10);
                    Canvas.SetTop(bottom, pt.Y + magnifierEllipse.Height / 2 - 10);
                    left.Visibility = System.Windows.Visibility.Visible;
                    right.Visibility = System.Windows.Visibility.Visible;
                    top.Visibility = System.Windows.Visibility.Visible;
                    bottom.Visibility = System.Windows.Visibility.Visible;
                    Image_1.Visibility = System.Windows.Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                // A failure during setup is logged and the window is still created, possibly only
                // partly laid out.
                errcom.WriteLog(ex);
            }

        }

        /// <summary>
        /// 截图屏幕全图
        /// </summary>
        private static BitmapSource CopyScreen()
        {
            // The bitmap is DevSize pixels in 32-bit ARGB, and the copy starts at screen origin
            // (0,0).
            using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(DevSize.Width, DevSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
            {
                using (System.Drawing.Graphics screenGraph = System.Drawing.Graphics.FromImage(bmp))
                {
                    screenGraph.CopyFromScreen(0, 0, 0, 0, bmp.Size);
                    // The GDI handle is converted to a WPF BitmapSource, and the finally block
                    // deletes the handle whether or not the conversion throws.
                    IntPtr hBitmap = bmp.GetHbitmap();
                    try
                    {
                        return Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    }
                    finally
                    {
                        DeleteObject(hBitmap);
                    }
                }
            }
        }

        /// <summary>
        /// 截图屏幕指定区域
        /// </summary>
        private static BitmapSource CopyScreen(int left, int top, int width, int height)
        {
            // Copies a width by height pixel block starting at screen point (left, top) into the
            // bitmap's origin, then converts it the same way as the full-screen overload.
            using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
            {
                using (System.Drawing.Graphics screenGraph = System.Drawing.Graphics.FromImage(bmp))
                {
                    screenGraph.CopyFromScreen(left, top, 0, 0, bmp.Size);
                    IntPtr hBitmap = bmp.GetHbitmap();
                    try
                    {
                        return Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    }
                    finally
                    {
                        DeleteObject(hBitmap);
                    }
                }
            }
        }

        private void ExitClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void ZoomChanged(object sender, EventArgs e)
        {
            // Guards against calls made before the named element is set.
            if (magnifierEllipse != null)
            {
                Rect r = vb.Viewbox;
                double value;
                // Non-numeric or negative text leaves the viewbox unchanged. A smaller value gives
                // stronger magnification, since a smaller area fills the same ellipse; the viewbox
                // keeps its centre.
                if (!double.TryParse(txtTargetSize.Text, out value) || value < 0)
                    return;
                // With a 100-wide viewbox at X 450 and value 50, X becomes 475, so its centre
                // stays at 500 while the ellipse now shows half the area.
                r.X = r.X + (r.Width - value) / 2;
                r.Y = r.Y + (r.Height - value) / 2;
                r.Width = value;
                r.Height = value;
                vb.Viewbox = r;
            }
        }

        private void OnMoveOverMainUI(object sender, MouseEventArgs e)
        {
        }

        //鼠标左键按下，开始跟踪鼠标移动
        private void imageDemo_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Point pt = e.GetPosition(null);
            // The left handle is placed at the centre's height and the top handle at the centre's
            // x position, each 10 units before. These two offsets approximate the cursor's
            // distance from the ellipse centre.
            double y = e.GetPosition(left).Y;
            double x = e.GetPosition(top).X;

            double c = Math.Sqrt(Math.Pow(Math.Abs(y), 2) + Math.Pow(Math.Abs(x), 2));
            // Offsets of 30 and 40 give a distance of 50; with a 200-wide ellipse the radius is
            // 100, so the move starts. A press outside the circle starts nothing.
            if (c <= magnifierEllipse.Width / 2)
            {
                // Records the start point; Window_MouseMove measures each step from here.
                oldpt = e.GetPosition(null);
                g_bmouseDownFlag = true;
            }
        }

        //鼠标左键弹起：停止跟踪
        private void imageDemo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Ends a move, but a handle resize stays active until Window_MouseUp or left_MouseUp.
            g_bmouseDownFlag = false;
        }

        private void imageDemo_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        { }

        private void sliderTargetSize_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }

        /// <summary>
        /// True while a move drag that began inside the circle is running; Window_MouseMove moves
        /// the magnifier only while it is set.
        /// </summary>
        bool g_bmouseDownFlag = false;

        private void imageDemo_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing the right button also stops a move drag.
            g_bmouseDownFlag = false;
        }

        private void Image_1_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void Image_1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Image_1 acts as the close button beside the magnifier.
            this.Close();
        }

        private void imageDemo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        { }

        private void Window_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Clears every piece of gesture state, so the next drag must start with a fresh press
            // on the circle or a handle.
            g_bmouseDownFlag = false;
            iszoom = false;
            img_name = string.Empty;
            oldpt = new Point();
        }

        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // Window coordinates, the same space in which oldpt is recorded.
                Point pt = e.GetPosition(null);
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // A move needs a recorded start point with both coordinates nonzero, a press
                    // that began inside the circle, and a hit-testable image. A start exactly on x
                    // or y = 0 counts as no gesture.
                    if (oldpt.X != 0 && oldpt.Y != 0 && g_bmouseDownFlag && imageDemo.IsHitTestVisible)
                    {
                        // From (100, 100) to (105, 98) gives x = 5 and y = -2. The viewbox and
                        // every magnifier element shift by that much, so the ellipse keeps showing
                        // the snapshot area beneath it.
                        var x = pt.X - oldpt.X;
                        var y = pt.Y - oldpt.Y;
                        Rect r = vb.Viewbox;
                        r.X += x;
                        r.Y += y;
                        vb.Viewbox = r;
                        Canvas.SetLeft(magnifierCanvas, Canvas.GetLeft(magnifierCanvas) + x);
                        Canvas.SetTop(magnifierCanvas, Canvas.GetTop(magnifierCanvas) + y);
                        Canvas.SetLeft(left, Canvas.GetLeft(left) + x);
                        Canvas.SetTop(left, Canvas.GetTop(left) + y);
                        Canvas.SetLeft(right, Canvas.GetLeft(right) + x);
                        Canvas.SetTop(right, Canvas.GetTop(right) + y);
                        Canvas.SetLeft(top, Canvas.GetLeft(top) + x);
                        Canvas.SetTop(top, Canvas.GetTop(top) + y);
                        Canvas.SetLeft(bottom, Canvas.GetLeft(bottom) + x);
                        Canvas.SetTop(bottom, Canvas.GetTop(bottom) + y);
                        Canvas.SetLeft(Image_1, Canvas.GetLeft(Image_1) + x);
                        Canvas.SetTop(Image_1, Canvas.GetTop(Image_1) + y);

                        // Updating oldpt makes each next delta relative to this event, not to the
                        // press.
                        oldpt = pt;
                        left.Visibility = System.Windows.Visibility.Visible;
                        right.Visibility = System.Windows.Visibility.Visible;
                        bottom.Visibility = System.Windows.Visibility.Visible;
                        top.Visibility = System.Windows.Visibility.Visible;
                        Image_1.Visibility = System.Windows.Visibility.Visible;
                    }
                    else if (iszoom && oldpt.X != 0 && oldpt.Y != 0 && !string.IsNullOrEmpty(img_name)) //缩放
                    {
                        // Only the handle named in img_name is handled. Each case resizes by the
                        // drag along its own axis, keeps the opposite edge fixed, and keeps the
                        // centre on the other axis.
                        var x = pt.X - oldpt.X;
                        var y = pt.Y - oldpt.Y;
                        Rect r = vb.Viewbox;
                        // The cases match the handle names that left_MouseLeftButtonDown stores.
                        switch (img_name)
                        {
                            case "left":
                                // Dragging the left handle right by x shrinks the ellipse by x; it
                                // may not go under 100. From width 200, x = 10 gives 190, the left
                                // edge moves 10 right and the top 5 down, so the right edge and
                                // vertical centre stay put.
                                if (magnifierEllipse.Width - x >= 100 && magnifierEllipse.Height - x >= 100)
                                {
                                    magnifierEllipse.Width -= x;
                                    magnifierEllipse.Height -= x;
                                    magnifierbord.Width -= x;
                                    magnifierbord.Height -= x;
                                    r.Width = r.Width - x;
                                    r.Height = r.Height - x;
                                    // The viewbox shrinks and shifts by the same amounts as the
                                    // ellipse, so its right edge and vertical centre also stay
                                    // fixed.
                                    r.X = r.X + x;
                                    r.Y = r.Y + x / 2;
                                    Canvas.SetLeft(magnifierCanvas, Canvas.GetLeft(magnifierCanvas) + x);
                                    Canvas.SetTop(magnifierCanvas, Canvas.GetTop(magnifierCanvas) + x / 2);
                                    Canvas.SetLeft(left, Canvas.GetLeft(left) + x);
                                    Canvas.SetTop(top, Canvas.GetTop(top) + x / 2);
                                    Canvas.SetLeft(top, Canvas.GetLeft(top) + x / 2);
                                    Canvas.SetTop(bottom, Canvas.GetTop(bottom) - x / 2);
                                    Canvas.SetLeft(bottom, Canvas.GetLeft(bottom) + x / 2);

                                    oldpt = pt;
                                    vb.Viewbox = r;
                                    left.Visibility = System.Windows.Visibility.Visible;
                                    top.Visibility = System.Windows.Visibility.Visible;
                                    bottom.Visibility = System.Windows.Visibility.Visible;
                                }
                                else
                                {
                                    // A step that would go under 100 ends the resize gesture, so
                                    // further movement does nothing until a handle is pressed
                                    // again.
                                    iszoom = false; img_name = string.Empty; oldpt = new Point();
                                }
                                break;
                            case "right":
                                // Dragging the right handle right by x grows the ellipse by x,
                                // down to a minimum of 100. The left edge stays, and the top moves
                                // up x/2 to hold the vertical centre.
                                if (magnifierEllipse.Width + x >= 100 && magnifierEllipse.Height + x >= 100)
                                {
                                    magnifierEllipse.Width += x;
                                    magnifierEllipse.Height += x;
                                    magnifierbord.Width += x;
                                    magnifierbord.Height += x;
                                    r.Width = r.Width + x;
                                    r.Height = r.Height + x;
                                    r.Y = r.Y - x / 2;
                                    Canvas.SetTop(magnifierCanvas, Canvas.GetTop(magnifierCanvas) - x / 2);
                                    // Image_1 and the right handle follow the right edge, while
                                    // the top and bottom handles move half as far to stay at the
                                    // horizontal centre.
                                    Canvas.SetLeft(Image_1, Canvas.GetLeft(Image_1) + x);

                                    Canvas.SetLeft(right, Canvas.GetLeft(right) + x);
                                    Canvas.SetLeft(top, Canvas.GetLeft(top) + x / 2);
                                    Canvas.SetTop(top, Canvas.GetTop(top) - x / 2);
                                    Canvas.SetLeft(bottom, Canvas.GetLeft(bottom) + x / 2);
                                    Canvas.SetTop(bottom, Canvas.GetTop(bottom) + x / 2);

                                    oldpt = pt;
                                    vb.Viewbox = r;
                                    bottom.Visibility = System.Windows.Visibility.Visible;
                                    top.Visibility = System.Windows.Visibility.Visible;
                                    right.Visibility = System.Windows.Visibility.Visible;
                                    Image_1.Visibility = System.Windows.Visibility.Visible;
                                }
                                else
                                {
                                    iszoom = false; img_name = string.Empty; oldpt = new Point();
                                }
                                break;
                            case "top":
                                // Dragging the top handle down by y shrinks the ellipse by y, down
                                // to a minimum of 100. The top edge moves down y and the left edge
                                // right y/2, so the bottom edge and horizontal centre stay.
                                if (magnifierEllipse.Width - y >= 100 && magnifierEllipse.Height - y >= 100)
                                {
                                    magnifierEllipse.Width -= y;
                                    magnifierEllipse.Height -= y;
                                    magnifierbord.Width -= y;
                                    magnifierbord.Height -= y;
                                    r.Width = r.Width - y;
                                    r.Height = r.Height - y;
                                    r.X = r.X + y / 2;
                                    r.Y = r.Y + y;
                                    Canvas.SetLeft(magnifierCanvas, Canvas.GetLeft(magnifierCanvas) + y / 2);
                                    Canvas.SetTop(magnifierCanvas, Canvas.GetTop(magnifierCanvas) + y);

                                    // The right edge moves left y/2 and the centre down y/2, and
                                    // Image_1 follows both.
                                    Canvas.SetLeft(Image_1, Canvas.GetLeft(Image_1) - y / 2);
                                    Canvas.SetTop(Image_1, Canvas.GetTop(Image_1) + y / 2);

                                    Canvas.SetTop(top, Canvas.GetTop(top) + y);
                                    Canvas.SetLeft(left, Canvas.GetLeft(left) + y / 2);
                                    Canvas.SetTop(left, Canvas.GetTop(left) + y / 2);

                                    Canvas.SetLeft(right, Canvas.GetLeft(right) - y / 2);
                                    Canvas.SetTop(right, Canvas.GetTop(right) + y / 2);
                                    oldpt = pt;
                                    vb.Viewbox = r;
                                    right.Visibility = System.Windows.Visibility.Visible;
                                    left.Visibility = System.Windows.Visibility.Visible;
                                    top.Visibility = System.Windows.Visibility.Visible;
                                    Image_1.Visibility = System.Windows.Visibility.Visible;
                                }
                                else
                                {
                                    iszoom = false; img_name = string.Empty; oldpt = new Point();
                                }
                                break;
                            case "bottom":
                                // Dragging the bottom handle down by y grows the ellipse by y,
                                // down to a minimum of 100. The top edge stays and the left edge
                                // moves left y/2 to hold the horizontal centre.
                                if (magnifierEllipse.Width + y >= 100 && magnifierEllipse.Height + y >= 100)
                                {
                                    magnifierEllipse.Width += y;
                                    magnifierEllipse.Height += y;
                                    magnifierbord.Width += y;
                                    magnifierbord.Height += y;
                                    r.Width = r.Width + y;
                                    r.Height = r.Height + y;
                                    r.X = r.X - y / 2;
                                    Canvas.SetLeft(magnifierCanvas, Canvas.GetLeft(magnifierCanvas) - y / 2);
                                    // The centre moves down y/2 and the right edge right y/2, so
                                    // Image_1 and the side handles shift by that much.
                                    Canvas.SetTop(Image_1, Canvas.GetTop(Image_1) + y / 2);
                                    Canvas.SetLeft(Image_1, Canvas.GetLeft(Image_1) + y / 2);
                                    Canvas.SetTop(bottom, Canvas.GetTop(bottom) + y);
                                    Canvas.SetLeft(left, Canvas.GetLeft(left) - y / 2);
                                    Canvas.SetTop(left, Canvas.GetTop(left) + y / 2);
                                    Canvas.SetLeft(right, Canvas.GetLeft(right) + y / 2);
                                    Canvas.SetTop(right, Canvas.GetTop(right) + y / 2);
                                    oldpt = pt;
                                    vb.Viewbox = r;
                                    bottom.Visibility = System.Windows.Visibility.Visible;
                                    left.Visibility = System.Windows.Visibility.Visible;
                                    right.Visibility = System.Windows.Visibility.Visible;
                                    Image_1.Visibility = System.Windows.Visibility.Visible;

                                }
                                else
                                {
                                    iszoom = false; img_name = string.Empty; oldpt = new Point();
                                }
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors in a mouse move are logged and the move event is dropped.
                errcom.WriteLog(ex);
            }
        }

        /// <summary>
        /// Shared by the edge handles. The sender's Name says which edge to resize, and the press
        /// point starts the delta measurement.
        /// </summary>
        private void left_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Image image = (Image)sender;
            img_name = image.Name;
            oldpt = e.GetPosition(null);
            iszoom = true;
        }

        private void left_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Same reset as Window_MouseUp, for a release over a handle.
            g_bmouseDownFlag = false;
            iszoom = false;
            img_name = string.Empty;
            oldpt = new Point();
        }

        //等比放大缩小
        private void mainGrid_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {

                // A wheel notch usually reports a Delta of 120, giving value 6 and y 3. Up grows
                // the ellipse by 6 and down shrinks it by 6.
                double value = e.Delta * 0.05;
                double y = e.Delta * 0.05 / 2;
                if (imageDemo.IsHitTestVisible)
                {
                    // The size must stay strictly above 100 here, while handle drags allow exactly
                    // 100; a notch that would cross it is ignored.
                    if (magnifierEllipse.Width + value > 100 && magnifierEllipse.Height + value > 100)
                    {
                        Rect r = vb.Viewbox;

                        magnifierEllipse.Width += value;
                        magnifierEllipse.Height += value;
                        magnifierbord.Width += value;
                        magnifierbord.Height += value;

                        r.Width = r.Width + value;

                        r.Height = r.Height + value;

                        // Moving the viewbox and the canvas up and left by half the growth keeps
                        // the magnifier centred where it was.
                        r.X = r.X - y;

                        r.Y = r.Y - y;

                        Canvas.SetLeft(magnifierCanvas, Canvas.GetLeft(magnifierCanvas) - y);

                        Canvas.SetTop(magnifierCanvas, Canvas.GetTop(magnifierCanvas) - y);

                        // Each handle moves outward by half the growth on its own axis, so it
                        // stays on its edge.
                        Canvas.SetLeft(left, Canvas.GetLeft(left) - y);

                        Canvas.SetLeft(right, Canvas.GetLeft(right) + y);

                        Canvas.SetTop(top, Canvas.GetTop(top) - y);

                        Canvas.SetTop(bottom, Canvas.GetTop(bottom) + y);

                        // Image_1 only follows the right edge here; its height is not adjusted.
                        Canvas.SetLeft(Image_1, Canvas.GetLeft(Image_1) + y);

                        vb.Viewbox = r;
                        left.Visibility = System.Windows.Visibility.Visible;
                        right.Visibility = System.Windows.Visibility.Visible;
                        bottom.Visibility = System.Windows.Visibility.Visible;
                        top.Visibility = System.Windows.Visibility.Visible;
                        Image_1.Visibility = System.Windows.Visibility.Visible;

                    }
                }
            }
            catch (Exception ex)
            {
                // Wheel errors are logged and the resize step is skipped.
                this.errcom.WriteLog(ex);
            }
        }
    }
}
