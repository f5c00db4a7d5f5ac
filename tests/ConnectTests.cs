/*
 * Tests call Connect's ribbon callbacks with RibbonControls whose Context is an Explorer holding
 * chosen items, and read the worker's tab-separated arguments back from worker.log. Launched
 * deletes the log, runs the click, requires that no message box appeared, then polls until a whole
 * line is written. ShowsBox runs a WinForms timer that closes open forms and records whether any
 * appeared. Tests sharing the log must not run in parallel.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Ralridex.OutlookAIReply;
using Xunit;

// One class, so the tests that share worker.log run one after another.
public class ConnectTests
{
    /// <summary>
    /// The worker appends to worker.log in its working directory; the tests look for it beside
    /// Connect's assembly.
    /// </summary>
    static readonly string Log = Path.Combine(Path.GetDirectoryName(typeof(Connect).Assembly.Location), "worker.log");

    static RibbonControl Window(params object[] selected)
    {
        var explorer = new Explorer();
        // Selection is a List<object>, so non-mail items can be added to test refusals.
        explorer.Selection.AddRange(selected);
        return new RibbonControl { Context = explorer };
    }

    static MailItem Mail() { return new MailItem { EntryID = "E1", Parent = new MAPIFolder { StoreID = "S1" } }; }

    // The worker's arguments for the launch that click makes.
    static string[] Launched(Action click)
    {
        // Deleted first so a line from an earlier launch can't be read as this one.
        File.Delete(Log);
        Assert.False(ShowsBox(click));
        string text = "";
        // Polls every 100 ms, at most 100 times (about 10 s), until the trailing newline shows the
        // line is complete; otherwise the partial text goes on to the assertion.
        for (int i = 0; i < 100 && !text.EndsWith("\n"); i++)
        {
            Thread.Sleep(100);
            if (File.Exists(Log)) text = File.ReadAllText(Log);
        }
        // For example, "--ai-worker\tE1\tS1\n" becomes ["--ai-worker", "E1", "S1"].
        return text.TrimEnd('\n').Split('\t');
    }

    // Whether click showed a message box, which a timer closes.
    static bool ShowsBox(Action click)
    {
        bool shown = false;
        using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
        {
            // The timer ticks only while click is pumping messages; ToList copies OpenForms first
            // because closing a form changes that collection.
            timer.Tick += (s, e) => { foreach (Form box in System.Windows.Forms.Application.OpenForms.Cast<Form>().ToList()) { shown = true; box.Close(); } };
            timer.Start();
            click();
        }
        return shown;
    }

    [Fact]
    public void RibbonButtonsCallPublicCallbacks()
    {
        var connect = new Connect();
        foreach (string ribbon in new[] { "Microsoft.Outlook.Explorer", "Microsoft.Outlook.Mail.Compose" })
            foreach (var button in XDocument.Parse(connect.GetCustomUI(ribbon)).Descendants().Where(e => e.Name.LocalName == "button"))
                Assert.NotNull(typeof(Connect).GetMethod((string)button.Attribute("onAction"), new[] { typeof(IRibbonControl) }));
        Assert.Contains("label=\"AI Polish\"", connect.GetCustomUI("Microsoft.Outlook.Mail.Compose"));
        // A ribbon id without a ribbon must give an empty string.
        Assert.Equal("", connect.GetCustomUI("Microsoft.Outlook.Mail.Read"));
    }

    [Fact]
    public void AIReplyHandsOnTheSelectedMessage()
    {
        var connect = new Connect();
        Assert.Equal(new[] { "--ai-worker", "E1", "S1" }, Launched(() => connect.OnAIReply(Window(Mail()))));
        var meeting = new MeetingItem { EntryID = "M1", Parent = new MAPIFolder { StoreID = "Store 2" } };
        Assert.Equal(new[] { "--ai-worker", "M1", "Store 2" }, Launched(() => connect.OnAIReply(Window(meeting))));
    }

    [Fact]
    public void AIReplyFallsBackToTheActiveExplorerWhileConnected()
    {
        var connect = new Connect();
        Array custom = new object[0];
        var application = new Microsoft.Office.Interop.Outlook.Application { Explorer = (Explorer)Window(Mail()).Context };
        connect.OnConnection(application, 0, null, ref custom);
        // A Context that is not an Explorer makes OnAIReply use the application's active explorer,
        // which works only until OnDisconnection.
        var control = new RibbonControl { Context = "not an explorer" };
        Assert.Equal(new[] { "--ai-worker", "E1", "S1" }, Launched(() => connect.OnAIReply(control)));
        connect.OnDisconnection(0, ref custom);
        Assert.True(ShowsBox(() => connect.OnAIReply(control)));
    }

    [Fact]
    public void ToolButtonsStartTheWorkerInTheirMode()
    {
        var connect = new Connect();
        var control = new RibbonControl();
        Assert.Equal(new[] { "--ai-worker", "--polish" }, Launched(() => connect.OnPolish(control)));
        Assert.Equal(new[] { "--ai-worker", "--settings" }, Launched(() => connect.OnSettings(control)));
        Assert.Equal(new[] { "--ai-worker", "--activate" }, Launched(() => connect.OnActivate(control)));
    }

    [Fact]
    public void AIReplyRefusesWhatItCannotHandOn()
    {
        var connect = new Connect();
        File.Delete(Log);
        // No context, empty selection, two items, a non-mail item, and a mail whose Parent is no
        // folder must each show a box.
        foreach (var control in new[] { new RibbonControl(), Window(), Window(Mail(), Mail()), Window("a note"), Window(new MailItem { EntryID = "E1", Parent = "no folder" }) })
            Assert.True(ShowsBox(() => connect.OnAIReply(control)));
        // Gives any launch that happened anyway time to write the log.
        Thread.Sleep(2000);
        Assert.False(File.Exists(Log));
    }
}
