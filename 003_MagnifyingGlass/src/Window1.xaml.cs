/*
 * Shows a frozen full-screen capture of the desktop with a round lens that enlarges part of it.
 * The lens can be dragged, resized by four edge handles, and zoomed with the wheel or a size text
 * box. The constructor captures the screen through GDI+ into a BitmapSource, sizes the window and
 * image to the screen in DPI-scaled units, and centres the lens and its handles on the pointer.
 * The lens is filled by a VisualBrush that paints the capture image, so the brush's Viewbox, in
 * the image's coordinates, picks the area shown enlarged. The mouse handlers share oldpt as the
 * last applied pointer position, with (0,0) meaning unset, together with separate flags for
 * dragging and for resizing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MagnifyingGlass
{
    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class Window1 : Window
    {
        /// <summary>
        /// Brush taken from the lens ellipse's Fill. Every pan, resize and zoom works by replacing
        /// its Viewbox, which is a Rect value, so each handler edits a copy and assigns it back.
        /// </summary>
        System.Windows.Media.VisualBrush vb;
        /// <summary>
        /// Logger for exceptions caught in the constructor and in the mouse handlers; those
        /// handlers swallow the errors after logging them.
        /// </summary>
        Common errcom = new Common();
        /// <summary>
        /// Name of the handle image pressed in i_left_MouseDown; it selects the branch in
        /// Window_MouseMove. An empty value means no resize is in progress.
        /// </summary>
        string img_name = string.Empty;
        /// <summary>
        /// Last pointer position, in window coordinates, at which a drag or resize step was
        /// applied. Handlers treat X or Y equal to 0 as unset, and the mouse-up handler resets it
        /// to (0,0).
        /// </summary>
        Point oldpt;
        /// <summary>
        /// True between a handle press and the end of that resize drag.
        /// </summary>
        bool iszoom = false;
        /// <summary>
        /// Lens-to-Viewbox width ratio captured at a handle press. Resizing divides the new lens
        /// size by it so the magnification stays the same while the lens grows or shrinks.
        /// </summary>
        double zoom;
        /// <summary>
        /// Pixel size of the capture bitmap, whatever Common.GetDeviceCaps returns. It is computed
        /// once for the class.
        /// </summary>
        static System.Drawing.Size DevSize = Common.GetDeviceCaps();
        /// <summary>
        /// Horizontal and vertical DPI used to convert screen pixels into WPF units of 1/96 inch.
        /// </summary>
        Common.DPI dpi = Common.GetDevDPI();
        /// <summary>
        /// Primary screen bounds as WinForms reports them, in pixels, before the DPI conversion.
        /// </summary>
        static System.Windows.Size ScreenSize = new Size(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width, System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height);
        /// <summary>
        /// Frees the GDI bitmap handle made by Bitmap.GetHbitmap, which the garbage collector does
        /// not release.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        static extern bool DeleteObject(IntPtr hObject);
        #region 생성자
        public Window1()
        {
            try
            {
                InitializeComponent();
                ShowInTaskbar = false;

                // Dividing by dpi/96 turns pixels into WPF units; with 1920 pixels at 144 DPI the
                // width is 1920 / 1.5 = 1280. The window, grid, panel and image all get this size,
                // so canvas coordinates line up with image coordinates.
                this.Width = ScreenSize.Width / ((dpi.dpiw) / 96f);
                this.Height = ScreenSize.Height / ((dpi.dpih) / 96f);
                mainGrid.Width = ScreenSize.Width / ((dpi.dpiw) / 96f);
                mainGrid.Height = ScreenSize.Height / ((dpi.dpih) / 96f);

                StackPannel.Width = ScreenSize.Width / ((dpi.dpiw) / 96f);
                StackPannel.Height = ScreenSize.Height / ((dpi.dpih) / 96f);
                imageDemo.Width = ScreenSize.Width / ((dpi.dpiw) / 96f);
                imageDemo.Height = ScreenSize.Height / ((dpi.dpih) / 96f);

                Canvas.SetLeft(imageDemo, 0);
                Canvas.SetTop(imageDemo, 0);
                // Capture the screen before the window is shown, so the window itself does not
                // appear in the image.
                imageDemo.Source = CopyScreen();//Device해상도의 스크린 캡쳐

                imageDemo.Margin = new Thickness(0, 0, 0, 0);
                this.Left = 0;
                this.Top = 0;
                this.Width = ScreenSize.Width / ((dpi.dpiw) / 96f);
                this.Height = ScreenSize.Height / ((dpi.dpih) / 96f);
                System.Windows.Point pos = new Point(0, 0);
                // Control.MousePosition is in screen pixels, so it is divided by the DPI scale like
                // the sizes above to give a canvas coordinate.
                pos.X = System.Windows.Forms.Control.MousePosition.X / ((dpi.dpiw) / 96f);
                pos.Y = System.Windows.Forms.Control.MousePosition.Y / ((dpi.dpih) / 96f); //마우스 포인트
                // Place the lens so its centre lies on the pointer; the canvas left/top is its
                // corner, hence the half-width subtraction.
                Canvas.SetLeft(magnifierCanvas, pos.X - magnifierEllipse.Width / 2);
                Canvas.SetTop(magnifierCanvas, pos.Y - magnifierEllipse.Height / 2);


                // This cast depends on the ellipse's Fill being a VisualBrush in the markup; any
                // other brush throws here, and the error is logged.
                vb = (System.Windows.Media.VisualBrush)magnifierEllipse.Fill;

                // Painting the brush from imageDemo makes Viewbox coordinates equal to image and
                // canvas coordinates, which the pan code relies on by adding the same offsets to
                // both.
                vb.Visual = imageDemo;

                if (imageDemo.IsHitTestVisible) //돋보기 호출이 가능하면
                {
                    //Visual Brush 레이아웃을 결정 하는 Rect 다각형 선언.
                    // The Viewbox starts at 100x100 while the lens is 200x200, so the capture is
                    // drawn at twice its size.
                    Rect rect = vb.Viewbox;
                    // Shift the Viewbox by half its size so its centre sits on the pointer; for a
                    // 100x100 Viewbox and a pointer at (500, 300), X = 450 and Y = 250.
                    double w = rect.Width / 2;
                    double h = rect.Height / 2;
                    rect.X = pos.X - w;
                    rect.Y = pos.Y - h;
                    vb.Viewbox = rect;
                    Canvas.SetLeft(magnifierCanvas, pos.X - magnifierEllipse.Width / 2);
                    Canvas.SetTop(magnifierCanvas, pos.Y - magnifierEllipse.Height / 2);
                }


                // The pointer is read again, and the handles are placed around this position.
                pos.X = System.Windows.Forms.Control.MousePosition.X / ((dpi.dpiw) / 96f);
                pos.Y = System.Windows.Forms.Control.MousePosition.Y / ((dpi.dpih) / 96f); //마우스 포인트
                double half = magnifierEllipse.Width / 2;
                // Image_1 sits just right of the lens and 15 units below its centre line.
                Canvas.SetLeft(Image_1, pos.X + half);
                Canvas.SetTop(Image_1, pos.Y + 15);
                // Each edge handle is set 10 units before the edge point it marks on both axes.
                // Because of this, later code adds 10 to i_top's left to get the lens centre X,
                // and 10 to i_left's top to get the centre Y.
                Canvas.SetLeft(i_left, pos.X - half - 10);
                Canvas.SetTop(i_left, pos.Y - 10);
                Canvas.SetLeft(i_top, pos.X - 10);
                Canvas.SetTop(i_top, pos.Y - half - 10);
                Canvas.SetLeft(i_right, pos.X + half - 10);
                Canvas.SetTop(i_right, pos.Y - 10);
                Canvas.SetLeft(i_bottom, pos.X - 10);
                Canvas.SetTop(i_bottom, pos.Y + half - 10);

                Image_1.Visibility = Visibility.Visible;
                i_left.Visibility = Visibility.Visible;
                i_top.Visibility = Visibility.Visible;
                i_right.Visibility = Visibility.Visible;
                i_bottom.Visibility = Visibility.Visible;

            }
            catch (Exception ex)
            {
                errcom.WriteLog(ex);
            }
        }
        #endregion
        #region 캡쳐(해상도에 맞게캡쳐)
        /// <summary>
        /// Copies the screen from its origin into a 32-bit ARGB GDI+ bitmap of DevSize and converts
        /// it to a WPF BitmapSource through an HBITMAP.
        /// </summary>
        static BitmapSource CopyScreen()
        {
            using (System.Drawing.Bitmap screenShot = new System.Drawing.Bitmap(DevSize.Width, DevSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
            {
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(screenShot))
                {
                    // Source and destination origins are both (0,0), so the whole DevSize area
                    // from the top-left of the screen is copied.
                    g.CopyFromScreen(0, 0, 0, 0, screenShot.Size);
                    IntPtr hBitmap = screenShot.GetHbitmap();
                    try
                    {
                        return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty,
                                                                                    System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                    }
                    finally
                    {
                        // Runs whether or not the conversion throws, so each GetHbitmap handle is
                        // deleted exactly once.
                        DeleteObject(hBitmap);
                    }
                }
            }
        }
        /// <summary>
        /// Same conversion as the parameterless overload, but the copy takes width x height pixels
        /// starting at screen point (left, top), placed at the bitmap's origin.
        /// </summary>
        static BitmapSource CopyScreen(int left, int top, int width, int height)
        {
            using (System.Drawing.Bitmap screenShot = new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
            {
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(screenShot))
                {
                    g.CopyFromScreen(left, top, 0, 0, screenShot.Size);
                    IntPtr hBitmap = screenShot.GetHbitmap();
                    try
                    {
                        return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty,
                                                                                    System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                    }
                    finally
                    {
                        DeleteObject(hBitmap);
                    }
                }
            }
        }
        #endregion

        #region 창 닫기
        private void ExitClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion
        #region 돋보기 크기변경
        private void ZoomChanged(object sender, EventArgs e)
        {
            if (magnifierEllipse != null)
            {

                Rect rec = vb.Viewbox;

                double d;
                // Non-numeric text and sizes of 0 or less are ignored. A number sets both Viewbox
                // sides around the same centre, so a smaller value magnifies more.
                if (!double.TryParse(txtTargetSize.Text, out d) || d <= 0)
                {
                    return;
                }

                // Keeps the Viewbox centre fixed while its size changes: a 100x100 Viewbox at
                // (10,10) with d = 50 moves to (35,35), and its centre stays at (60,60).
                rec.X = rec.X + (rec.Width - d) / 2;
                rec.Y = rec.Y + (rec.Height - d) / 2;
                rec.Width = d;
                rec.Height = d;
                vb.Viewbox = rec;
            }
        }
        #endregion
        #region 마우스 이동
        private void OnMoveOverMainUI(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }
        #region 마우스 무브
        /// <summary>
        /// Pans the lens while the left button is held after a press inside the circle. The
        /// Viewbox, the lens and all five overlay images move by the same pointer offset.
        /// </summary>
        private void imageDemo_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                Point pt = e.GetPosition(null);
                // oldpt being non-zero guards against a stale or reset start point, and
                // g_bmouseDownFlag is set only by a press inside the lens.
                if (e.LeftButton == MouseButtonState.Pressed && oldpt.X != 0 && oldpt.Y != 0
                    && g_bmouseDownFlag && imageDemo.IsHitTestVisible)
                {
                    double offsetX;
                    double offsetY;
                    offsetX = pt.X - oldpt.X;
                    offsetY = pt.Y - oldpt.Y;

                    // These four checks block a step that would push the lens centre (i_top left +
                    // 10, i_left top + 10) past the window's left, right, top or bottom edge while
                    // moving that way. For example, with the centre at x = 5 and offsetX = -8, the
                    // step is rejected.
                    if (!(Canvas.GetLeft(i_top) + offsetX + 10 <= 0 && offsetX < 0))
                    {
                        if (!(Canvas.GetLeft(i_top) + offsetX + 10 >= Width && offsetX > 0))
                        {
                            if (!(Canvas.GetTop(i_left) + offsetY + 10 <= 0 && offsetY < 0))
                            {
                                if (!(Canvas.GetTop(i_left) + offsetY + 10 >= Height && offsetY > 0))
                                {

                                    // Since the brush is painted from the image at canvas origin,
                                    // adding the pointer offset to the Viewbox keeps the enlarged
                                    // area centred under the lens.
                                    Rect rect = vb.Viewbox;

                                    rect.X = rect.X + offsetX;
                                    rect.Y = rect.Y + offsetY;

                                    vb.Viewbox = rect;

                                    Canvas.SetLeft(magnifierCanvas, Canvas.GetLeft(magnifierCanvas) + offsetX);
                                    Canvas.SetTop(magnifierCanvas, Canvas.GetTop(magnifierCanvas) + offsetY);
                                    Canvas.SetLeft(i_left, Canvas.GetLeft(i_left) + offsetX);
                                    Canvas.SetTop(i_left, Canvas.GetTop(i_left) + offsetY);
                                    Canvas.SetLeft(i_right, Canvas.GetLeft(i_right) + offsetX);
                                    Canvas.SetTop(i_right, Canvas.GetTop(i_right) + offsetY);
                                    Canvas.SetLeft(i_top, Canvas.GetLeft(i_top) + offsetX);
                                    Canvas.SetTop(i_top, Canvas.GetTop(i_top) + offsetY);
                                    Canvas.SetLeft(i_bottom, Canvas.GetLeft(i_bottom) + offsetX);
                                    Canvas.SetTop(i_bottom, Canvas.GetTop(i_bottom) + offsetY);
                                    Canvas.SetLeft(Image_1, Canvas.GetLeft(Image_1) + offsetX);
                                    Canvas.SetTop(Image_1, Canvas.GetTop(Image_1) + offsetY);


                                    // oldpt only advances when a step is applied, so a rejected
                                    // step's movement is carried into the next offset rather than
                                    // dropped.
                                    oldpt = pt;


                                    i_left.Visibility = Visibility.Visible;
                                    i_right.Visibility = Visibility.Visible;
                                    i_bottom.Visibility = Visibility.Visible;
                                    i_top.Visibility = Visibility.Visible;
                                    Image_1.Visibility = Visibility.Visible;//흐려지는 이미지 방지
                                }
                            }
                        }
                    }



                }
            }
            catch (Exception ex)
            {
                errcom.WriteLog(ex);
            }
        }
        #endregion

        #region 마우스 다운,마우스 업


        Point oldpos;
        bool g_bmouseDownFlag = false;
        /// <summary>
        /// Starts a lens drag only if the press lands inside the circle; the drag itself happens in
        /// imageDemo_MouseMove.
        /// </summary>
        private void imageDemo_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // x1 is the pointer's vertical offset from i_left's top edge, and j1 is its horizontal
            // offset from i_top's left edge. Both of those edges lie 10 units before the lens
            // centre lines.
            Point i_left_position = e.GetPosition(i_left);
            double x1 = i_left_position.Y;
            Point i_top_position = e.GetPosition(i_top);
            double j1 = i_top_position.X;


            // lenth is the distance from the point (centre X - 10, centre Y - 10), formed by the
            // two handle edges.
            double lenth = Math.Sqrt(Math.Pow(Math.Abs(x1), 2) + Math.Pow(Math.Abs(j1), 2));//마우스 중심 좌표계산

            // Compared with the lens radius; a press farther out leaves the flag unset, so moving
            // does not pan.
            if (lenth <= magnifierEllipse.Width / 2)//원모양 클릭시 돋보기 확대
            {
                oldpt = e.GetPosition(null);

                g_bmouseDownFlag = true;
            }

        }

        /// <summary>
        /// Ends a lens drag; imageDemo_MouseMove checks this flag on every move.
        /// </summary>
        private void imageDemo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            g_bmouseDownFlag = false;//업에서 g_bmouseDownFlag 마우스 다운 플래그 초기화 
        }


        private void imageDemo_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        #endregion
        #region 돋보기 슬라이드바 불필요
        private void sliderTargetSize_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }
        #endregion
        #region 마우스 다운,마우스 업2



        /// <summary>
        /// A right-button release also ends a lens drag.
        /// </summary>
        private void imageDemo_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            g_bmouseDownFlag = false;
        }

        private void Image_1_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {

        }
        /// <summary>
        /// Clicking Image_1 closes the magnifier window, as ExitClick does.
        /// </summary>
        private void Image_1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }
        private void imageDemo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }
        #endregion

        #endregion
        # region 좌상우하 돋보기 컨트롤
        /// <summary>
        /// Starts a resize from whichever edge handle was pressed; the sender's Name is stored and
        /// later selects the matching case in Window_MouseMove.
        /// </summary>
        private void i_left_MouseDown(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Controls.Image img = sender as System.Windows.Controls.Image;
            img_name = img.Name;
            oldpt = e.GetPosition(null);

            iszoom = true;
            // With a 200-wide lens and a 100-wide Viewbox, zoom = 2. Because this is taken at each
            // press, a wheel zoom done earlier carries into the resize.
            zoom = magnifierEllipse.Width / vb.Viewbox.Width;
        }
        /// <summary>
        /// Resizes the lens while a handle is dragged. The edge under the pointer follows it, the
        /// opposite edge stays fixed, and the perpendicular axis grows by half the offset on each
        /// side, keeping the lens square. The Viewbox is then resized by zoom and recentred on the
        /// lens.
        /// </summary>
        private void Window_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                Point pt = e.GetPosition(null);
                // Every pointer move reaches this handler, but only an active handle drag with a
                // set start point resizes.
                if (e.LeftButton == MouseButtonState.Pressed && iszoom && oldpt.X != 0 && oldpt.Y != 0
                     && !string.IsNullOrEmpty(img_name))
                {
                    double offsetX;
                    double offsetY;
                    offsetX = pt.X - oldpt.X;
                    offsetY = pt.Y - oldpt.Y;
                    Rect rect = vb.Viewbox;
                    switch (img_name)
                    {
                        case "i_left":
                            {
                                // Dragging i_left to the left (negative offsetX) enlarges the
                                // lens. A step that would make the border smaller than 100 is
                                // rejected.
                                if (((this.magnifierbord.Width - offsetX >= 100) && (this.magnifierbord.Height - offsetX >= 100)))
                                {
                                    // Rejects a step that would put the new lens centre X (i_top
                                    // left + offsetX/2 + 10) at or past the window's right edge.
                                    if (!(Canvas.GetLeft(i_top) + offsetX / 2 + 10 >= Width))
                                    {

                                        // Width and height change by the same amount, so the
                                        // ellipse and border stay square.
                                        magnifierEllipse.Width = (this.magnifierEllipse.Width - offsetX);
                                        magnifierEllipse.Height = (this.magnifierEllipse.Height - offsetX);
                                        magnifierbord.Width = (this.magnifierbord.Width - offsetX);
                                        magnifierbord.Height = (this.magnifierbord.Height - offsetX);
                                        // A lens of 220 with zoom 2 gives a 110x110 Viewbox, so
                                        // the magnification stays 2.
                                        rect.Width = this.magnifierEllipse.Width / zoom;
                                        rect.Height = this.magnifierEllipse.Height / zoom;


                                        // The left edge follows the pointer. Top moves by half the
                                        // offset, so with offsetX = -20 the lens grows 10 units up
                                        // and 10 down, and its centre Y stays put.
                                        Canvas.SetLeft(magnifierCanvas, Canvas.GetLeft(magnifierCanvas) + offsetX);
                                        Canvas.SetTop(magnifierCanvas, Canvas.GetTop(magnifierCanvas) + offsetX / 2);
                                        // Recentres the Viewbox on the lens centre. Width and
                                        // height are kept equal, so rect.Width/2 also serves for
                                        // the vertical offset.
                                        rect.X = Canvas.GetLeft(magnifierCanvas) + magnifierbord.Width / 2 - rect.Width / 2;
                                        rect.Y = Canvas.GetTop(magnifierCanvas) + magnifierbord.Height / 2 - rect.Width / 2;

                                        Canvas.SetLeft(i_left, Canvas.GetLeft(i_left) + offsetX);


                                        Canvas.SetLeft(i_top, Canvas.GetLeft(i_top) + offsetX / 2);

                                        Canvas.SetTop(i_top, Canvas.GetTop(i_top) + offsetX / 2);

                                        Canvas.SetLeft(i_bottom, Canvas.GetLeft(i_bottom) + offsetX / 2);
                                        Canvas.SetTop(i_bottom, Canvas.GetTop(i_bottom) - offsetX / 2);


                                        // The resize is applied, so the next step measures from
                                        // here, and the method returns with the resize still
                                        // active.
                                        oldpt = pt;
                                        vb.Viewbox = rect;

                                        i_left.Visibility = Visibility.Visible;
                                        i_top.Visibility = Visibility.Visible;
                                        i_bottom.Visibility = Visibility.Visible;
                                        return;
                                    }
                                }
                            }
                            // Reached only when a check rejects the step; control falls to the
                            // reset below, which ends the resize until a handle is pressed again.
                            break;
                        case "i_right":
                            {
                                // Mirror of i_left: dragging right (positive offsetX) enlarges.
                                // The left edge stays fixed, so only the top, the right-side
                                // images and the centre handles move.
                                if (((this.magnifierbord.Width + offsetX >= 100) && (this.magnifierbord.Height + offsetX >= 100)))
                                {
                                    if (!(Canvas.GetLeft(i_top) + offsetX / 2 + 10 <= 0))
                                    {

                                        magnifierEllipse.Width = (this.magnifierEllipse.Width + offsetX);
                                        magnifierEllipse.Height = (this.magnifierEllipse.Height + offsetX);
                                        magnifierbord.Width = (this.magnifierbord.Width + offsetX);
                                        magnifierbord.Height = (this.magnifierbord.Height + offsetX);
                                        rect.Width = this.magnifierEllipse.Width / zoom;
                                        rect.Height = this.magnifierEllipse.Height / zoom;

                                        // The lens grows by offsetX, so its top rises by half of
                                        // it to keep the centre Y fixed.
                                        Canvas.SetTop(magnifierCanvas, Canvas.GetTop(magnifierCanvas) - offsetX / 2);
                                        Canvas.SetLeft(Image_1, Canvas.GetLeft(Image_1) + offsetX);
                                        Canvas.SetLeft(i_right, Canvas.GetLeft(i_right) + offsetX);
                                        Canvas.SetLeft(i_top, Canvas.GetLeft(i_top) + offsetX / 2);
                                        Canvas.SetTop(i_top, Canvas.GetTop(i_top) - offsetX / 2);
                                        Canvas.SetLeft(i_bottom, Canvas.GetLeft(i_bottom) + offsetX / 2);

                                        Canvas.SetTop(i_bottom, Canvas.GetTop(i_bottom) + offsetX / 2);

                                        rect.X = Canvas.GetLeft(magnifierCanvas) + magnifierbord.Width / 2 - rect.Width / 2;
                                        rect.Y = Canvas.GetTop(magnifierCanvas) + magnifierbord.Height / 2 - rect.Width / 2;
                                        oldpt = pt;
                                        vb.Viewbox = rect;

                                        i_left.Visibility = Visibility.Visible;
                                        i_top.Visibility = Visibility.Visible;
                                        i_bottom.Visibility = Visibility.Visible;
                                        Image_1.Visibility = Visibility.Visible;
                                        return;
                                    }
                                }
                            }
                            break;
                        case "i_top":
                            {
                                // Vertical counterpart of i_left: dragging i_top up (negative
                                // offsetY) enlarges. The bottom edge stays fixed and the
                                // horizontal extent grows by half the offset on each side.
                                if (((this.magnifierbord.Width - offsetY >= 100) && (this.magnifierbord.Height - offsetY >= 100)))
                                {
                                    if (!(Canvas.GetTop(i_left) + offsetY / 2 + 10 >= Height))
                                    {

                                        magnifierEllipse.Width = (this.magnifierEllipse.Width - offsetY);
                                        magnifierEllipse.Height = (this.magnifierEllipse.Height - offsetY);
                                        magnifierbord.Width = (this.magnifierbord.Width - offsetY);
                                        magnifierbord.Height = (this.magnifierbord.Height - offsetY);
                                        rect.Width = this.magnifierEllipse.Width / zoom;
                                        rect.Height = this.magnifierEllipse.Height / zoom;

                                        // The top edge follows the pointer, and left shifts by
                                        // half to keep the centre X fixed. i_left, i_right and
                                        // Image_1 move by half to the new centre Y and side edges.
                                        Canvas.SetLeft(magnifierCanvas, Canvas.GetLeft(magnifierCanvas) + offsetY / 2);
                                        Canvas.SetTop(magnifierCanvas, Canvas.GetTop(magnifierCanvas) + offsetY);
                                        Canvas.SetLeft(Image_1, Canvas.GetLeft(Image_1) - offsetY / 2);
                                        Canvas.SetTop(Image_1, Canvas.GetTop(Image_1) + offsetY / 2);
                                        Canvas.SetLeft(i_right, Canvas.GetLeft(i_right) - offsetY / 2);
                                        Canvas.SetTop(i_right, Canvas.GetTop(i_right) + offsetY / 2);

                                        Canvas.SetLeft(i_left, Canvas.GetLeft(i_left) + offsetY / 2);
                                        Canvas.SetTop(i_left, Canvas.GetTop(i_left) + offsetY / 2);
                                        Canvas.SetTop(i_top, Canvas.GetTop(i_top) + offsetY);
                                        rect.X = Canvas.GetLeft(magnifierCanvas) + magnifierbord.Width / 2 - rect.Width / 2;
                                        rect.Y = Canvas.GetTop(magnifierCanvas) + magnifierbord.Height / 2 - rect.Width / 2;
                                        oldpt = pt;
                                        vb.Viewbox = rect;

                                        i_left.Visibility = Visibility.Visible;
                                        i_top.Visibility = Visibility.Visible;
                                        i_top.Visibility = Visibility.Visible;
                                        Image_1.Visibility = Visibility.Visible;
                                        return;

                                    }
                                }
                            }
                            break;
                        // Mirror of i_top: dragging down (positive offsetY) enlarges, with the top
                        // edge fixed.
                        case "i_bottom":
                            {
                                if (((this.magnifierbord.Width + offsetY >= 100) && (this.magnifierbord.Height + offsetY >= 100)))
                                {
                                    if (!(Canvas.GetTop(i_left) + offsetY / 2 + 10 <= 0))
                                    {

                                        magnifierEllipse.Width = (this.magnifierEllipse.Width + offsetY);
                                        magnifierEllipse.Height = (this.magnifierEllipse.Height + offsetY);
                                        magnifierbord.Width = (this.magnifierbord.Width + offsetY);
                                        magnifierbord.Height = (this.magnifierbord.Height + offsetY);
                                        rect.Width = this.magnifierEllipse.Width / zoom;
                                        rect.Height = this.magnifierEllipse.Height / zoom;

                                        // The lens grows by offsetY, so its left moves back by
                                        // half of it to keep the centre X fixed.
                                        Canvas.SetLeft(magnifierCanvas, Canvas.GetLeft(magnifierCanvas) - offsetY / 2);
                                        Canvas.SetLeft(Image_1, Canvas.GetLeft(Image_1) + offsetY / 2);
                                        Canvas.SetTop(Image_1, Canvas.GetTop(Image_1) + offsetY / 2);
                                        Canvas.SetLeft(i_right, Canvas.GetLeft(i_right) + offsetY / 2);
                                        Canvas.SetTop(i_right, Canvas.GetTop(i_right) + offsetY / 2);

                                        Canvas.SetLeft(i_left, Canvas.GetLeft(i_left) - offsetY / 2);
                                        Canvas.SetTop(i_left, Canvas.GetTop(i_left) + offsetY / 2);
                                        Canvas.SetTop(i_bottom, Canvas.GetTop(i_bottom) + offsetY);
                                        rect.X = Canvas.GetLeft(magnifierCanvas) + magnifierbord.Width / 2 - rect.Width / 2;
                                        rect.Y = Canvas.GetTop(magnifierCanvas) + magnifierbord.Height / 2 - rect.Width / 2;
                                        oldpt = pt;
                                        vb.Viewbox = rect;

                                        i_left.Visibility = Visibility.Visible;
                                        i_top.Visibility = Visibility.Visible;
                                        i_top.Visibility = Visibility.Visible;
                                        Image_1.Visibility = Visibility.Visible;
                                        return;
                                    }
                                }
                            }
                            break;
                        default:
                            return;

                    }
                    // Any rejected step ends the resize and clears the start point; an unknown
                    // handle name returns earlier without clearing.
                    iszoom = false;
                    img_name = string.Empty;
                    oldpt = new Point();
                }
            }
            catch (Exception ex)
            {
                errcom.WriteLog(ex);
            }
        }
        /// <summary>
        /// Any button release anywhere in the window ends both a lens drag and a handle resize, and
        /// resets oldpt to its unset value.
        /// </summary>
        private void Window_MouseUp(object sender, MouseButtonEventArgs e)
        {
            g_bmouseDownFlag = false;//마우스 다운 플래그 초기화
            iszoom = false;
            img_name = string.Empty;
            oldpt = new Point();

        }

        # endregion
        #region 돋보기 마우스 줌인 줌아웃(과도함 10%)
        /// <summary>
        /// Zooms by changing the Viewbox size by 0.05 units per wheel delta unit. One standard
        /// 120-delta notch changes each side by 6 units, and a forward notch shrinks the Viewbox,
        /// which enlarges the view.
        /// </summary>
        private void imageDemo_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {

                Rect rec = vb.Viewbox;
                if (imageDemo.IsHitTestVisible)//돋보기 호출이 가능하며
                {

                    // Accepts a step only if the new Viewbox height stays between 1/20 of the lens
                    // height and the full lens height, which keeps magnification between 1x and
                    // 20x. The width must also stay above 1 and below the lens width.
                    if ((rec.Height - e.Delta * 0.05 <= magnifierEllipse.Height) && ((rec.Height - e.Delta * 0.05) * 20 >= magnifierEllipse.Height))//돋보기 가 상황에따라 배수로만 확대 축소되게 방지
                        if ((rec.Width - e.Delta * 0.05 < magnifierEllipse.Width) &&
                           (rec.Width - e.Delta * 0.05 > 1) && ((rec.Width - e.Delta * 0.05 <= magnifierEllipse.Width)))//오류방지
                        {
                            // Example: a 100x100 Viewbox at (450, 250) with delta 120 becomes
                            // 94x94 at (453, 253), so its centre stays at (500, 300).
                            rec.Width = rec.Width - e.Delta * 0.05;
                            rec.Height = rec.Height - e.Delta * 0.05;
                            // Moves the origin by half the size change so the zoom stays centred
                            // on the same image point.
                            rec.X = rec.X + e.Delta / 2.0 * 0.05;
                            rec.Y = rec.Y + e.Delta / 2.0 * 0.05;
                        }
                    // Assigned whether or not the step passed the checks; a rejected step leaves
                    // the rectangle unchanged.
                    vb.Viewbox = rec;
                }
            }
            catch (Exception ex)
            {
                errcom.WriteLog(ex);
            }

        }
        #endregion
    }
}
