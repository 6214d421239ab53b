/*
 * A topmost, full-screen WPF window shows a screenshot of the primary screen taken at startup,
 * with a circular lens over it. The lens is a VisualBrush whose Viewbox selects part of that
 * screenshot. Four corner handles and a close image sit around the lens, and every move, wheel
 * zoom or corner drag shifts the lens, the Viewbox and these elements by the same amounts so they
 * stay together. Mouse-down handlers record what is being dragged in shared fields,
 * Window_MouseMove applies the changes, and mouse-up handlers clear that state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Drawing;
using System.Windows.Interop;
using System.Windows.Forms;
using Point = System.Windows.Point;
using Image = System.Windows.Controls.Image;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;

namespace MagnifyingGlass
{
public partial class Window1 :Window
{
/// <summary>
/// Brush taken from magnifierEllipse.Fill in the constructor; every handler that pans or zooms
/// edits its Viewbox.
/// </summary>
private VisualBrush vb;
/// <summary>
/// Last mouse position in window coordinates during a drag; the zero point means no drag is in
/// progress.
/// </summary>
private Point oldpt;
/// <summary>
/// Set while a corner handle is being dragged to resize the lens.
/// </summary>
private bool iszoom;
/// <summary>
/// Bitmap size for the full-screen capture, read once by the static constructor.
/// </summary>
private static System.Drawing.Size DevSize;
/// <summary>
/// Primary screen size in pixels; divided by dpi/96 to get WPF units.
/// </summary>
private static System.Windows.Size ScreenSize;
/// <summary>
/// Set when a press lands inside the lens frame, which enables panning in Window_MouseMove.
/// </summary>
private bool g_bmouseDownFlag;
Common errcom = new Common();
/// <summary>
/// Name of the handle being dragged; Window_MouseMove switches on it to pick the resize case.
/// </summary>
string img_name = string.Empty;
private Common.DPI dpi = Common.GetDevDPI();
/// <summary>
/// Frees the GDI bitmap handle that Bitmap.GetHbitmap creates.
/// </summary>
[System.Runtime.InteropServices.DllImport("gdi32.dll")]
private static extern bool DeleteObject(IntPtr hObject);
/// <summary>
/// Runs once before any Window1 exists, so CopyScreen and the constructor can use both sizes.
/// </summary>
static Window1()
{
		DevSize = Common.GetDeviceCaps();
		System.Drawing.Rectangle bounds = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
		ScreenSize = new System.Windows.Size(bounds.Width, System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height);
}
public Window1()
{
		try
		{
				InitializeComponent();

				Topmost = true;
		
		// Converts pixels to WPF units, e.g. 1920 pixels at 144 dpi gives 1920 / 1.5 = 1280.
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
		Canvas.SetTop(imageDemo,0);
		
		
	       // The capture happens here, before the window has been shown.
	       imageDemo.Source = CopyScreen();

						imageDemo.Margin = new System.Windows.Thickness(0, 0, 0, 0);

						this.Left = 0;
						this.Top = 0;

						this.Width = ScreenSize.Width / (dpi.dpiw / 96f);
						this.Height = ScreenSize.Height / (dpi.dpih / 96f);

		Point pt = new Point();
						// The cursor position is in pixels, so it takes the same division as the sizes.
						pt.X = System.Windows.Forms.Control.MousePosition.X / (dpi.dpiw / 96f);
						pt.Y = System.Windows.Forms.Control.MousePosition.Y / (dpi.dpih / 96f);
		
						 Canvas.SetLeft(magnifierCanvas, pt.X - magnifierEllipse.Width/2);
			Canvas.SetTop(magnifierCanvas, pt.Y-magnifierEllipse.Height/2);
// Pointing the brush at imageDemo makes the lens show part of the screenshot instead of the live
// screen.
vb = (VisualBrush)magnifierEllipse.Fill;
vb.Visual = imageDemo;

						if (imageDemo.IsHitTestVisible)
						{
								
								// Centres the Viewbox on the cursor, e.g. with a 100x100 Viewbox
								// and the cursor at (500, 300), X and Y become 450 and 250.
								Rect r = vb.Viewbox;
								double ww = r.Width / 2;
								double hh = r.Height / 2;
								r.X = pt.X - ww;
								r.Y = pt.Y - hh;
					vb.Viewbox = r;
					
								Canvas.SetLeft(magnifierCanvas, pt.X - magnifierEllipse.Width / 2);
									Canvas.SetTop(magnifierCanvas, pt.Y -  magnifierEllipse.Height / 2);
								pt.X = System.Windows.Forms.Control.MousePosition.X / (dpi.dpiw / 96f);
						pt.Y = System.Windows.Forms.Control.MousePosition.Y / (dpi.dpih / 96f);
				// The close image starts 200 units to the right of the cursor, at the cursor's
				// height.
				Canvas.SetLeft(Image_1, pt.X + 200);
							Canvas.SetTop(Image_1, pt.Y);




						Image_1.Visibility = Visibility.Visible;

								// Each handle goes 10 units up and left of its corner of the
								// lens's bounding box; the wheel and drag code later move them by
								// relative offsets, so this start position must match the lens.
								Canvas.SetLeft(lefttop, pt.X - magnifierEllipse.Width / 2-10);
							Canvas.SetTop(lefttop, pt.Y - magnifierEllipse.Height / 2-10);
			Canvas.SetLeft(righttop, pt.X + magnifierEllipse.Width / 2-10);
							Canvas.SetTop(righttop, pt.Y - magnifierEllipse.Width/2-10);
			Canvas.SetLeft(leftbot, pt.X - magnifierEllipse.Width / 2-10);
							Canvas.SetTop(leftbot, pt.Y + magnifierEllipse.Height / 2-10);
								Canvas.SetLeft(rightbot, pt.X + magnifierEllipse.Width / 2-10);
							Canvas.SetTop(rightbot, pt.Y + magnifierEllipse.Height / 2-10);
				lefttop.Visibility = Visibility.Visible;
						righttop.Visibility =Visibility.Visible;
						leftbot.Visibility = Visibility.Visible;
						rightbot.Visibility = Visibility.Visible;
								}
				}
				catch (Exception e)
				{
						// Setup errors are logged rather than thrown, so the window can still open
						// in a partly set-up state.
						errcom.WriteLog(e);
				}
				
}
//截图
private static BitmapSource CopyScreen()
		{

		// Captures the screen from (0, 0) at DevSize into a 32-bit bitmap and converts it to a WPF
		// BitmapSource.
		using (Bitmap bitmap = new Bitmap(DevSize.Width, DevSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
		{
			using (Graphics g = Graphics.FromImage(bitmap))
			{

				
						
											
g.CopyFromScreen(0, 0, 0, 0, bitmap.Size);


				// The BitmapSource is built before the finally block frees the handle, so the
				// handle is released even if the conversion throws.
				IntPtr hBitmap = bitmap.GetHbitmap();
				try
				{
					return Imaging.CreateBitmapSourceFromHBitmap(
					hBitmap,
					IntPtr.Zero,
					Int32Rect.Empty,
					BitmapSizeOptions.FromEmptyOptions());
				}
				finally
				{
					DeleteObject(hBitmap);
				}
			}
		}
}
/// <summary>
/// Same as the full capture, but copies the region whose top-left corner is (left, top) into a
/// bitmap of the given size.
/// </summary>
private static BitmapSource CopyScreen(int left, int top, int width, int height)
		{

		using (Bitmap bitmap = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
		{
			using (Graphics g = Graphics.FromImage(bitmap))
			{

																
g.CopyFromScreen(left, top, 0, 0, bitmap.Size);


				IntPtr hBitmap = bitmap.GetHbitmap();
				try
				{
					return Imaging.CreateBitmapSourceFromHBitmap(
					hBitmap,
					IntPtr.Zero,
					Int32Rect.Empty,
					BitmapSizeOptions.FromEmptyOptions());
				}
				finally
				{
					DeleteObject(hBitmap);
				}
			}
		}
}
private void ExitClick(object sender,RoutedEventArgs e)
{
Close();
}
/// <summary>
/// Sets the Viewbox to a d x d square from txtTargetSize, keeping its top-left corner, so the zoom
/// is not centred.
/// </summary>
private void ZoomChanged(object sender, EventArgs e)
{
		if (magnifierEllipse != null)
		{
				Rect r = vb.Viewbox;
				double d;
				// Text that is not a number, or is negative, leaves the Viewbox unchanged.
				if (!double.TryParse(txtTargetSize.Text, out d) || d < 0)
				{
						return;
				}
				r.Width = d;
				r.Height = d;
				vb.Viewbox = r;
		}
}

private void sliderTargetSize_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
{

}

private void imageDemo_MouseDown(object sender, MouseButtonEventArgs e)
{
	// The press counts as inside the frame only if it lies right of and below lefttop's origin and
	// left of and above rightbot's origin.
	Point p0 = e.GetPosition(lefttop);
			Point p1 = e.GetPosition(rightbot);
			
			if (p0.X > 0 && p0.Y > 0 && p1.X < 0 & p1.Y < 0)
			{
					g_bmouseDownFlag = true;
						// Window coordinates are stored so Window_MouseMove can compare them with
						// positions it reads the same way.
						oldpt = e.GetPosition(null);
			}
		
		
}

private void imageDemo_MouseUp(object sender, MouseButtonEventArgs e)
{
	// Resetting oldpt to the zero point stops any further panning.
	g_bmouseDownFlag = false;
												oldpt = new Point();
	
}
private void Image_1_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
{
}
/// <summary>
/// A left click on the close image closes the window.
/// </summary>
private void Image_1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
{Close(); }
private void imageDemo_MouseWheel(object sender, MouseWheelEventArgs e)
{
try
{
double r = e.Delta*0.05; //zoom value 
		// Half the size change; shifting by it keeps the lens centred, e.g. a Delta of 120 gives r
		// = 6 and r1 = 3, so the lens grows by 6 and moves 3 up and left.
		double r1 = e.Delta*0.05 / 2; 



			if (imageDemo.IsHitTestVisible)
			{
		// Scrolling is ignored if either side would drop to 100 or less.
		if (magnifierEllipse.Width + r > 100 && magnifierEllipse.Height + r > 100)
			{
	Rect rv = vb.Viewbox;
	magnifierEllipse.Width += r;
					magnifierEllipse.Height += r;
					magnifierbord.Width += r;
					magnifierbord.Height += r;
					
					rv.Width += r;
					rv.Height += r;
					// Moving the Viewbox by half its growth keeps the captured area centred under
					// the lens.
					rv.X -= r1;
					rv.Y -= r1;
		vb.Viewbox = rv;
				Canvas.SetLeft(magnifierCanvas, Canvas.GetLeft(magnifierCanvas) - r1);
					Canvas.SetTop(magnifierCanvas, Canvas.GetTop(magnifierCanvas) - r1);
							Canvas.SetLeft(lefttop, Canvas.GetLeft(lefttop) - r1);
							Canvas.SetTop(lefttop, Canvas.GetTop(lefttop) - r1);
							Canvas.SetLeft(leftbot, Canvas.GetLeft(leftbot) - r1);
							Canvas.SetTop(leftbot, Canvas.GetTop(leftbot) + r1);
							Canvas.SetLeft(righttop, Canvas.GetLeft(righttop) + r1);
							Canvas.SetTop(righttop, Canvas.GetTop(righttop) - r1);
							Canvas.SetLeft(rightbot, Canvas.GetLeft(rightbot) + r1);
							Canvas.SetTop(rightbot, Canvas.GetTop(rightbot) + r1);
							// Only the horizontal position of the close image changes, so it
							// follows the lens's right edge.
							Canvas.SetLeft(Image_1, Canvas.GetLeft(Image_1) + r1);
								lefttop.Visibility = Visibility.Visible;
						righttop.Visibility =Visibility.Visible;
						leftbot.Visibility = Visibility.Visible;
						rightbot.Visibility = Visibility.Visible;
				Image_1.Visibility =Visibility.Visible;


				}
				}
				}
				catch (Exception exp)
				{
						errcom.WriteLog(exp);
				}
}
private void Window_MouseMove(object sender, MouseEventArgs e)//移动鼠标
{try
{

			Point p1 = e.GetPosition(null);
			// Panning needs the left button held, a press recorded inside the frame, and a
			// non-zero oldpt; a press exactly at x = 0 or y = 0 counts as no press.
			if (e.LeftButton == MouseButtonState.Pressed && oldpt.X != 0 && oldpt.Y != 0 && g_bmouseDownFlag && imageDemo.IsHitTestVisible)
			{	
			double dx = p1.X - oldpt.X;
			double dy = p1.Y - oldpt.Y;
			Rect r = vb.Viewbox;
			r.X += dx;
			
			r.Y += dy;
			vb.Viewbox = r;
		Canvas.SetLeft(magnifierCanvas, Canvas.GetLeft(magnifierCanvas) + dx);
					Canvas.SetTop(magnifierCanvas, Canvas.GetTop(magnifierCanvas) + dy);
					
							Canvas.SetLeft(lefttop, Canvas.GetLeft(lefttop) + dx);
							Canvas.SetTop(lefttop, Canvas.GetTop(lefttop) + dy);
							Canvas.SetLeft(leftbot, Canvas.GetLeft(leftbot) + dx);
							Canvas.SetTop(leftbot, Canvas.GetTop(leftbot) + dy);
							Canvas.SetLeft(righttop, Canvas.GetLeft(righttop) + dx);
							Canvas.SetTop(righttop, Canvas.GetTop(righttop) + dy);
							Canvas.SetLeft(rightbot, Canvas.GetLeft(rightbot) + dx);
							Canvas.SetTop(rightbot, Canvas.GetTop(rightbot) + dy);
							Canvas.SetLeft(Image_1, Canvas.GetLeft(Image_1) + dx);
							Canvas.SetTop(Image_1, Canvas.GetTop(Image_1) + dy);
							// Storing the current point makes each move event apply only the
							// change since the previous event.
							oldpt = p1;
										lefttop.Visibility = Visibility.Visible;
						righttop.Visibility =Visibility.Visible;
						leftbot.Visibility = Visibility.Visible;
						rightbot.Visibility = Visibility.Visible;
				Image_1.Visibility =Visibility.Visible;
			}
			else if (e.LeftButton == MouseButtonState.Pressed && iszoom && oldpt.X != 0 && oldpt.Y!=0 && !string.IsNullOrEmpty(img_name))
			{
			// Deltas are measured from the press on the handle, or from the last applied move.
			double dx = p1.X - oldpt.X;
			
			double dy = p1.Y - oldpt.Y;
			Rect r = vb.Viewbox;
			switch (img_name)
			{
			case "rightbot":
			// Dragging rightbot keeps the top-left fixed, and width and height grow by dx and dy;
			// the Viewbox grows by the same amounts from the same corner.
			if (magnifierEllipse.Width + dx >= 100 && magnifierEllipse.Height + dy >= 100)
			{
			magnifierEllipse.Width += dx;
					magnifierEllipse.Height += dy;
					magnifierbord.Width += dx;
					magnifierbord.Height += dy;
					r.Width += dx;
					r.Height += dy;
						
							Canvas.SetLeft(Image_1, (Canvas.GetLeft(Image_1) + dx));
							Canvas.SetTop(Image_1, (Canvas.GetTop(Image_1)  + dy / 2));
							
							Canvas.SetLeft(righttop, (Canvas.GetLeft(righttop) + dx));
							
						
							Canvas.SetTop(leftbot, (Canvas.GetTop(leftbot) + dy));
							Canvas.SetLeft(rightbot, (Canvas.GetLeft(rightbot) + dx));
							Canvas.SetTop(rightbot, (Canvas.GetTop(rightbot) + dy));
							oldpt = p1;
								vb.Viewbox = r;
						lefttop.Visibility = Visibility.Visible;
						righttop.Visibility = Visibility.Visible;
						leftbot.Visibility = Visibility.Visible;
						rightbot.Visibility = Visibility.Visible;
						Image_1.Visibility = Visibility.Visible;
				}
				else
				{
					// Shrinking below 100 ends the resize, so the handle must be pressed again to
					// continue.
					iszoom = false;
						img_name = string.Empty;
												oldpt = new Point();
												
												}
				
				break;


				case "leftbot":
				// Dragging leftbot moves the left edge, e.g. dx = 5 narrows a 200-wide lens to 195
				// and moves it 5 to the right.
				if (magnifierEllipse.Width - dx >= 100 && magnifierEllipse.Height + dy >= 100)
			{
			magnifierEllipse.Width-=dx;
					magnifierEllipse.Height += dy;
					magnifierbord.Width -= dx;
					magnifierbord.Height += dy;
					r.Width -= dx;
					r.Height += dy;
					// Shifting the Viewbox by dx keeps its right edge fixed, matching the lens's
					// fixed right edge.
					r.X += dx;
						Canvas.SetLeft(magnifierCanvas, (Canvas.GetLeft(magnifierCanvas) + dx));
							Canvas.SetTop(Image_1, (Canvas.GetTop(Image_1) + dy / 2));
							Canvas.SetTop(rightbot, (Canvas.GetTop(rightbot) + dy));
							Canvas.SetLeft(lefttop, (Canvas.GetLeft(lefttop) + dx));
							Canvas.SetLeft(leftbot, (Canvas.GetLeft(leftbot) + dx));
							Canvas.SetTop(leftbot, (Canvas.GetTop(leftbot) + dy));
							oldpt = p1;
								vb.Viewbox = r;
					lefttop.Visibility = Visibility.Visible;
						righttop.Visibility = Visibility.Visible;
						leftbot.Visibility = Visibility.Visible;
						rightbot.Visibility = Visibility.Visible;
						Image_1.Visibility = Visibility.Visible;
				}
				else
				{
					iszoom = false;
						img_name = string.Empty;
												oldpt = new Point();
												
												}
				
				break;
				
				
				case "righttop":
				// Dragging righttop moves the top edge, so height changes by -dy and the lens and
				// Viewbox move down by dy.
				if (magnifierEllipse.Width + dx >= 100 && magnifierEllipse.Height - dy >= 100)
			{
			magnifierEllipse.Width += dx;
					magnifierEllipse.Height -= dy;
					magnifierbord.Width += dx;
					magnifierbord.Height -= dy;
					r.Width += dx;
					r.Height -= dy;
					r.Y += dy;
					Canvas.SetTop(magnifierCanvas, (Canvas.GetTop(magnifierCanvas) + dy));
							Canvas.SetLeft(Image_1, (Canvas.GetLeft(Image_1) + dx));
							Canvas.SetTop(Image_1, (Canvas.GetTop(Image_1) + dy / 2));
							Canvas.SetTop(lefttop, (Canvas.GetTop(lefttop) + dy));
							Canvas.SetLeft(rightbot, (Canvas.GetLeft(rightbot) + dx));
							Canvas.SetLeft(righttop, (Canvas.GetLeft(righttop) + dx));
							Canvas.SetTop(righttop, (Canvas.GetTop(righttop) + dy));
							oldpt = p1;
								vb.Viewbox = r;
					lefttop.Visibility = Visibility.Visible;
						righttop.Visibility = Visibility.Visible;
						leftbot.Visibility = Visibility.Visible;
						rightbot.Visibility = Visibility.Visible;
						Image_1.Visibility = Visibility.Visible;
				}
				else
				{
					iszoom = false;
						img_name = string.Empty;
												oldpt = new Point();
												
												}
				
				break;
				
					
					case "lefttop":
					// Dragging lefttop moves both the left and top edges, so the bottom-right
					// corner stays fixed.
					if (magnifierEllipse.Width - dx >= 100 && magnifierEllipse.Height - dy >= 100)
			{
			magnifierEllipse.Width-=dx;
					magnifierEllipse.Height -= dy;
					magnifierbord.Width -=dx;
					magnifierbord.Height -= dy;
					r.Width -= dx;
					r.Height -= dy;
					// X and Y shift by the drag so the Viewbox's bottom-right corner stays in
					// place.
					r.X += dx;
					r.Y += dy;
						Canvas.SetLeft(magnifierCanvas, (Canvas.GetLeft(magnifierCanvas) + dx));
							Canvas.SetTop(magnifierCanvas, (Canvas.GetTop(magnifierCanvas) + dy));
							Canvas.SetTop(Image_1, (Canvas.GetTop(Image_1) + dy / 2));
							Canvas.SetTop(righttop, (Canvas.GetTop(righttop) + dy));
							Canvas.SetLeft(leftbot, (Canvas.GetLeft(leftbot) + dx));
							Canvas.SetLeft(lefttop, (Canvas.GetLeft(lefttop) + dx));
								Canvas.SetTop(lefttop, (Canvas.GetTop(lefttop) + dy));
							oldpt = p1;
								vb.Viewbox = r;
					lefttop.Visibility = Visibility.Visible;
						righttop.Visibility = Visibility.Visible;
						leftbot.Visibility = Visibility.Visible;
						rightbot.Visibility = Visibility.Visible;
						Image_1.Visibility = Visibility.Visible;
				}
				else
				{
					iszoom = false;
						img_name = string.Empty;
												oldpt = new Point();
												
												}
				
				break;
				
				default: break;
			
			}

			}
			}
			catch (Exception ex)
			{
					errcom.WriteLog(ex);
			}
}

/// <summary>
/// Starts a corner resize for whichever Image raised the event; its Name selects the case in
/// Window_MouseMove.
/// </summary>
private void rightbot_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
{
Image btn = (Image)sender;
img_name = btn.Name;
											oldpt = e.GetPosition(null);
											iszoom = true;
}
/// <summary>
/// Releasing the button anywhere in the window ends both panning and resizing.
/// </summary>
private void Window_MouseUp(object sender, MouseButtonEventArgs e)
{
g_bmouseDownFlag = false;
		iszoom = false;
				img_name = string.Empty;
										oldpt = new Point();
}
}
}
