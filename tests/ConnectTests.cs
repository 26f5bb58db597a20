using System;
using System.Diagnostics;
using System.IO;
using System.Resources;
using EnvDTE;
using Extensibility;
using ISExpDotNetCreateSetupAddIn;
using Microsoft.Office.Core;
using VisualStudioStandIn;
using Xunit;

public class ConnectTests
{
    const string CommandName = "ISExpDotNetCreateSetupAddIn.Connect.ISExpDotNetCreateSetupAddIn";
    readonly Host m_host = new Host();
    readonly Connect m_connect = new Connect();
    readonly string m_sln;
    /// <summary>
    /// A field because OnConnection and OnDisconnection take it by ref.
    /// </summary>
    Array m_custom = new object[0];

    public ConnectTests()
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        m_sln = Path.Combine(dir, "Shop.sln");
        // Two project lines in the form OpenSolution's pattern matches: names Web and Data, with
        // backslashed paths relative to the solution's folder.
        File.WriteAllText(m_sln,
            "Project(\"{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}\") = \"Web\", \"Web\\Web.csproj\", \"{A}\"\nEndProject\n" +
            "Project(\"{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}\") = \"Data\", \"lib\\Data\\Data.csproj\", \"{B}\"\nEndProject\n");
    }

    string SetupFile => Path.ChangeExtension(m_sln, ".setup");
    CommandBarControl Item => Assert.Single(m_host.CommandBars["Tools"].Controls);

    void Load()
    {
        m_connect.OnConnection(m_host.Dte, ext_ConnectMode.ext_cm_AfterStartup, null, ref m_custom);
    }

    [Fact]
    public void LoadWithNoSolutionAddsOneDisabledItemWithTheResourceCaption()
    {
        Load();
        // Loading twice must still leave a single item, with the caption read from the add-in's
        // resources.
        Load();
        string caption = new ResourceManager("ISExpDotNetCreateSetupAddIn.ISDotNetCreateResource", typeof(Connect).Assembly).GetString("MenuItemCaption");
        Assert.False(string.IsNullOrEmpty(caption));
        Assert.Equal(caption, Item.Caption);
        Assert.False(Item.Enabled);
        // The host does not click a disabled item, so no setup file appears.
        m_host.Click(Item);
        Assert.False(File.Exists(SetupFile));
    }

    [Fact]
    public void SolutionOpenAtLoadOrOpenedAfterEnablesTheItem()
    {
        m_host.OpenSolution(m_sln);
        Load();
        Assert.True(Item.Enabled);

        // A second host covers the other order: here the Opened event, not the load, has to enable
        // the item.
        Host later = new Host();
        new Connect().OnConnection(later.Dte, ext_ConnectMode.ext_cm_AfterStartup, null, ref m_custom);
        later.OpenSolution(m_sln);
        Assert.True(later.CommandBars["Tools"].Controls[0].Enabled);
    }

    [Fact]
    public void ClickWritesTheSetupProjectBesideTheSolution()
    {
        Load();
        m_host.OpenSolution(m_sln);
        m_host.Click(Item);
        string dir = Path.GetDirectoryName(m_sln);
        // Product comes from Shop.sln's base name, and each path is resolved under the temp folder
        // with the platform's separators.
        Assert.Equal(new[] {
            "Product=Shop",
            "PrimaryOutput=Web|" + Path.Combine(dir, "Web", "Web.csproj"),
            "PrimaryOutput=Data|" + Path.Combine(dir, "lib", "Data", "Data.csproj") }, File.ReadAllLines(SetupFile));

        // A setup that cannot be written is reported, not lost.
        File.Delete(SetupFile);
        // A directory at the setup path makes the write throw UnauthorizedAccessException; trace
        // output is captured in report and the old listeners are put back afterwards.
        Directory.CreateDirectory(SetupFile);
        TraceListener[] listeners = new TraceListener[Trace.Listeners.Count];
        Trace.Listeners.CopyTo(listeners, 0);
        StringWriter report = new StringWriter();
        Trace.Listeners.Clear();
        Trace.Listeners.Add(new TextWriterTraceListener(report));
        try { m_host.Click(Item); }
        finally { Trace.Listeners.Clear(); Trace.Listeners.AddRange(listeners); }
        Assert.Contains("UnauthorizedAccessException", report.ToString());
    }

    [Fact]
    public void CloseDisablesAndUnhooksUntilTheNextOpen()
    {
        Load();
        m_host.OpenSolution(m_sln);
        m_host.CloseSolution();
        Assert.False(Item.Enabled);
        // Raises Click straight on the events object, past the host's enabled check, to show the
        // handler was unhooked.
        HostObject.Of(m_host.Dte.Events.get_CommandBarEvents(Item)).Raise("Click", Item, false, false);
        Assert.False(File.Exists(SetupFile));

        m_host.OpenSolution(m_sln);
        Assert.True(Item.Enabled);
        m_host.Click(Item);
        Assert.True(File.Exists(SetupFile));
    }

    [Fact]
    public void DisconnectDisablesAndStopsListeningToOpened()
    {
        m_host.OpenSolution(m_sln);
        Load();
        // After disconnecting, reopening the solution must not enable the item again.
        m_connect.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref m_custom);
        Assert.False(Item.Enabled);
        m_host.CloseSolution();
        m_host.OpenSolution(m_sln);
        Assert.False(Item.Enabled);
    }

    [Fact]
    public void NamedCommandIsEnabledAndHandledOnlyForItsNameAndDefaultExecution()
    {
        // Both status and handled start at the opposite of the expected result, so each assertion
        // shows what the call set.
        vsCommandStatus status = vsCommandStatus.vsCommandStatusUnsupported;
        object text = null, varIn = null, varOut = null;
        m_connect.QueryStatus("Other.Command", vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref text);
        Assert.Equal(vsCommandStatus.vsCommandStatusUnsupported, status);
        m_connect.QueryStatus(CommandName, vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref text);
        Assert.Equal(vsCommandStatus.vsCommandStatusEnabled | vsCommandStatus.vsCommandStatusSupported, status);

        bool handled = true;
        m_connect.Exec("Other.Command", vsCommandExecOption.vsCommandExecOptionDoDefault, ref varIn, ref varOut, ref handled);
        Assert.False(handled);
        // The right name with PromptUser is still not handled; only DoDefault is.
        m_connect.Exec(CommandName, vsCommandExecOption.vsCommandExecOptionPromptUser, ref varIn, ref varOut, ref handled);
        Assert.False(handled);
        m_connect.Exec(CommandName, vsCommandExecOption.vsCommandExecOptionDoDefault, ref varIn, ref varOut, ref handled);
        Assert.True(handled);
    }
}
