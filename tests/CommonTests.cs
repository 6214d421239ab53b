/*
 * These tests cover the Common log helper. WriteLog writes to a file named after today's date in a
 * log folder under the test binaries' folder, and DeleLog deletes old files from that folder.
 * TodaysLog reads today's file back, or returns an empty string if it does not exist;
 * SetWhiteListTests also uses it to count netsh entries.
 */
using System;
using System.IO;
using Xunit;

// The tests share the log folder and ClientInfo.xml, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CommonTests
{
    static readonly string LogFolder = Path.Combine(AppContext.BaseDirectory, "log");

    internal static string TodaysLog()
    {
        string path = Path.Combine(LogFolder, DateTime.Now.ToString("yyyy-MM-dd") + ".log");
        return File.Exists(path) ? File.ReadAllText(path) : "";
    }

    [Fact]
    public void WriteLog_puts_a_string_and_an_exception_on_lines_of_todays_log()
    {
        Common common = new Common();
        string text = "loginstate:" + Guid.NewGuid();
        common.WriteLog(text);
        common.WriteLog(new InvalidOperationException("no ClientDll"));

        string[] lines = TodaysLog().Split(Environment.NewLine);
        // The logged string must end a line after a space, and that line's first 19 characters
        // must parse as a date and time.
        Assert.Contains(lines, l => l.EndsWith(" " + text) && DateTime.TryParse(l.Substring(0, 19), out _));
        // An exception is logged as its type name followed by its message.
        Assert.Contains(lines, l => l.EndsWith(" System.InvalidOperationException: no ClientDll"));
    }

    [Fact]
    public void DeleLog_removes_logs_older_than_seven_days_and_keeps_todays()
    {
        Common common = new Common();
        if (Directory.Exists(LogFolder))
        {
            Directory.Delete(LogFolder, true);
        }
        // The toolbar's first start has no log folder yet.
        common.DeleLog();
        // DeleLog must not throw when the folder is missing, and must not create it.
        Assert.False(Directory.Exists(LogFolder));

        common.WriteLog("today");
        string old = Path.Combine(LogFolder, DateTime.Now.AddDays(-8).ToString("yyyy-MM-dd") + ".log");
        File.WriteAllText(old, "old");
        // The name and the last write time are both eight days back, so the file counts as old
        // whichever one DeleLog reads.
        File.SetLastWriteTime(old, DateTime.Now.AddDays(-8));

        common.DeleLog();

        Assert.False(File.Exists(old));
        Assert.Contains("today", TodaysLog());
    }
}
