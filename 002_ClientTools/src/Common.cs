using System;
using System.IO;
using System.Runtime.InteropServices;

/// <summary>
/// The log and screen-size helpers shared by the toolbar and the three lens programs. Logs go to
/// log\yyyy-MM-dd.log under the program's folder.
/// </summary>
public class Common
{
    public struct DPI
    {
        public int dpiw;
        public int dpih;
    }

    [DllImport("user32.dll")]
    private static extern IntPtr GetDC(IntPtr hWnd);
    [DllImport("user32.dll")]
    private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
    [DllImport("gdi32.dll")]
    private static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

    /// <summary>
    /// The monitor thread and the UI thread both log, so writes take this lock.
    /// </summary>
    private static readonly object logLock = new object();

    private static string LogFolder
    {
        get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log"); }
    }

    public void WriteLog(Exception ex)
    {
        WriteLog(ex.ToString());
    }

    /// <summary>
    /// Appends the time and the text as one line. Logging happens inside catch blocks, so a failed
    /// write is swallowed.
    /// </summary>
    public void WriteLog(string text)
    {
        lock (logLock)
        {
            try
            {
                Directory.CreateDirectory(LogFolder);
                DateTime now = DateTime.Now;
                File.AppendAllText(Path.Combine(LogFolder, now.ToString("yyyy-MM-dd") + ".log"),
                    now.ToString("yyyy-MM-dd HH:mm:ss") + " " + text + Environment.NewLine);
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Deletes the logs last written more than 7 days ago. The toolbar calls it before its native
    /// init, so a failure is logged and not thrown.
    /// </summary>
    public void DeleLog()
    {
        try
        {
            if (!Directory.Exists(LogFolder))
            {
                return;
            }
            foreach (string file in Directory.GetFiles(LogFolder, "*.log"))
            {
                if (File.GetLastWriteTime(file) < DateTime.Now.AddDays(-7))
                {
                    File.Delete(file);
                }
            }
        }
        catch (Exception ex)
        {
            WriteLog(ex);
        }
    }

    /// <summary>
    /// The screen's size in device pixels (DESKTOPHORZRES by DESKTOPVERTRES).
    /// </summary>
    public static System.Drawing.Size GetDeviceCaps()
    {
        return new System.Drawing.Size(ScreenCaps(118), ScreenCaps(117));
    }

    /// <summary>
    /// The screen's dots per inch (LOGPIXELSX, LOGPIXELSY).
    /// </summary>
    public static DPI GetDevDPI()
    {
        DPI dpi;
        dpi.dpiw = ScreenCaps(88);
        dpi.dpih = ScreenCaps(90);
        return dpi;
    }

    private static int ScreenCaps(int index)
    {
        IntPtr hdc = GetDC(IntPtr.Zero);
        try
        {
            return GetDeviceCaps(hdc, index);
        }
        finally
        {
            ReleaseDC(IntPtr.Zero, hdc);
        }
    }
}
