// Does the host's part with the stand-in: loads the add-in, opens the solution given, clicks the
// Tools item, asks the named command, closes the solution and unloads.
using System;
using System.IO;
using EnvDTE;
using Extensibility;
using ISExpDotNetCreateSetupAddIn;
using Microsoft.Office.Core;
using VisualStudioStandIn;

const string commandName = "ISExpDotNetCreateSetupAddIn.Connect.ISExpDotNetCreateSetupAddIn";
Host host = new Host();
Connect connect = new Connect();
// OnConnection takes the custom array by ref, so it needs a variable; here it is empty.
Array custom = new object[0];
connect.OnConnection(host.Dte, ext_ConnectMode.ext_cm_AfterStartup, null, ref custom);
CommandBarControl item = host.CommandBars["Tools"].Controls[0];
Console.WriteLine($"Loaded: Tools item \"{item.Caption}\", enabled: {item.Enabled}");
host.OpenSolution(args[0]);
Console.WriteLine($"Solution opened: enabled: {item.Enabled}");
// Host.Click raises Click only while the item is enabled, which the open solution made it.
host.Click(item);
// The setup file sits beside the solution with its extension swapped, e.g. Shop.sln gives
// Shop.setup.
string setup = Path.ChangeExtension(Path.GetFullPath(args[0]), ".setup");
Console.WriteLine($"Clicked: {setup}:");
Console.Write(File.ReadAllText(setup));
// Starts as Unsupported so the printed value shows what QueryStatus set.
vsCommandStatus status = vsCommandStatus.vsCommandStatusUnsupported;
object text = null, varIn = null, varOut = null;
bool handled = false;
connect.QueryStatus(commandName, vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref text);
connect.Exec(commandName, vsCommandExecOption.vsCommandExecOptionDoDefault, ref varIn, ref varOut, ref handled);
Console.WriteLine($"QueryStatus: {status}; Exec handled: {handled}");
host.CloseSolution();
Console.WriteLine($"Solution closed: enabled: {item.Enabled}");
connect.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
Console.WriteLine($"Unloaded: enabled: {item.Enabled}");
