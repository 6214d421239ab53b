/*
 * These tests check how SetWhiteList reads ClientInfo.xml, which sits in the parent of the test
 * binaries' folder. EntryFun raises ChangeButtonStateEvent with Type 1 or 0 from the zbkt flag and
 * sets the static iszbkt. getBeforeWhiteList takes the login state, and getWhiteList reads the
 * file again. xUnit calls Dispose after each test, which deletes the file so no test sees
 * another's ClientInfo.xml.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using ClientTools;
using Xunit;

public class SetWhiteListTests : IDisposable
{
    // Where the toolbar finds it: the folder above plugins.
    static readonly string ClientInfo = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "ClientInfo.xml"));

    public void Dispose()
    {
        File.Delete(ClientInfo);
    }

    static int EntryFunType()
    {
        SetWhiteList sw = new SetWhiteList();
        // -1 stays only if the event is never raised.
        int type = -1;
        sw.ChangeButtonStateEvent += (sender, e) => type = e.Type;
        sw.EntryFun();
        return type;
    }

    [Fact]
    public void EntryFun_with_zbkt_1_shows_the_paper_pen_button()
    {
        File.WriteAllText(ClientInfo, "<root><clientType>pad</clientType><zbkt>1</zbkt></root>");

        Assert.Equal(1, EntryFunType());
        Assert.True(SetWhiteList.iszbkt);
    }

    [Fact]
    public void EntryFun_without_ClientInfo_hides_the_paper_pen_button()
    {
        File.Delete(ClientInfo);
        // It is set to true first, so the test proves EntryFun clears it.
        SetWhiteList.iszbkt = true;

        Assert.Equal(0, EntryFunType());
        Assert.False(SetWhiteList.iszbkt);
    }

    [Fact]
    public void getWhiteList_reads_the_paper_pen_flag_that_ClientInfo_has_at_the_login()
    {
        File.WriteAllText(ClientInfo, "<root><zbkt>0</zbkt></root>");
        SetWhiteList sw = new SetWhiteList();
        sw.getBeforeWhiteList();
        int type = -1;
        sw.ChangeButtonStateEvent += (sender, e) => type = e.Type;
        sw.EntryFun();
        Assert.Equal(0, type);

        File.WriteAllText(ClientInfo, "<root><zbkt>1</zbkt></root>");
        // The handler added before EntryFun is still attached, so the new zbkt value moves type
        // from 0 to 1.
        sw.getWhiteList();

        Assert.Equal(1, type);
        Assert.True(SetWhiteList.iszbkt);
    }

    [Fact]
    public void getWhiteList_calls_netsh_only_when_ClientInfo_lists_addresses()
    {
        // netsh is not on this machine, so each call shows as a logged failure to start it.
        Func<int> netshFailures = () => Regex.Matches(CommonTests.TodaysLog(), "netsh").Count;

        File.WriteAllText(ClientInfo, "<root><zbkt>0</zbkt></root>");
        SetWhiteList none = new SetWhiteList();
        none.getBeforeWhiteList();
        // The log is shared with the other tests and earlier runs, so only the change in the count
        // is compared.
        int before = netshFailures();
        none.getWhiteList();
        Assert.Equal(before, netshFailures());

        // The list holds two entries: one single address and one CIDR range.
        File.WriteAllText(ClientInfo, "<root><whiteList>198.51.100.7, 203.0.113.0/24</whiteList></root>");
        SetWhiteList kept = new SetWhiteList();
        kept.getBeforeWhiteList();
        kept.getWhiteList();
        Assert.True(netshFailures() > before);
        kept.removeWhiteList();
    }
}
