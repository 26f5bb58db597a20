// Stand-in for Microsoft.Office.Core (office.dll), which no registry serves here: only the
// command bar members that the add-in calls, kept in memory.
using System.Collections.Generic;

namespace Microsoft.Office.Core
{
    public enum MsoControlType { msoControlButton = 1 }

    /// <summary>The host's command bars, found by name.</summary>
    public class CommandBars : Dictionary<string, CommandBar>
    {
    }

    public class CommandBar
    {
        public CommandBarControls Controls { get; } = new CommandBarControls();
    }

    /// <summary>A bar's controls; Add creates, keeps and returns a new control.</summary>
    public class CommandBarControls : List<CommandBarControl>
    {
        public CommandBarControl Add(MsoControlType type, object id, object parameter, object before, object temporary)
        {
            CommandBarControl control = new CommandBarControl();
            Add(control);
            return control;
        }
    }

    public class CommandBarControl
    {
        public string Caption { get; set; }
        public bool Enabled { get; set; } = true;
    }
}
