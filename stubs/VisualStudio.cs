// Stand-in for Visual Studio, the host that loads the add-in: it does not run here and is not
// rebuilt. One DispatchProxy class answers the real EnvDTE interfaces from a table of members.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using EnvDTE;
using Microsoft.Office.Core;

namespace VisualStudioStandIn
{
    /// <summary>An automation object: get_X answers X, add_X and remove_X combine or remove the
    /// handlers kept under X, GetEnumerator enumerates Items.</summary>
    public class HostObject : DispatchProxy
    {
        public Dictionary<string, object> Members = new Dictionary<string, object>();

        public static T Create<T>(params (string, object)[] members) where T : class
        {
            T proxy = DispatchProxy.Create<T, HostObject>();
            foreach ((string name, object value) in members)
            {
                Of(proxy).Members[name] = value;
            }
            return proxy;
        }

        public static HostObject Of(object proxy)
        {
            return (HostObject)proxy;
        }

        /// <summary>Fires the handlers kept under the event's name.</summary>
        public void Raise(string name, params object[] args)
        {
            Members.TryGetValue(name, out object handlers);
            (handlers as Delegate)?.DynamicInvoke(args);
        }

        protected override object Invoke(MethodInfo method, object[] args)
        {
            if (method.Name == "GetEnumerator")
            {
                return ((IEnumerable)Members["Items"]).GetEnumerator();
            }
            string name = method.Name.Substring(method.Name.IndexOf('_') + 1);
            Members.TryGetValue(name, out object value);
            if (method.Name.StartsWith("add_"))
            {
                Members[name] = Delegate.Combine((Delegate)value, (Delegate)args[0]);
            }
            else if (method.Name.StartsWith("remove_"))
            {
                Members[name] = Delegate.Remove((Delegate)value, (Delegate)args[0]);
            }
            return value;
        }
    }

    /// <summary>The host: a Tools command bar and no solution open at the start.</summary>
    public class Host
    {
        public CommandBars CommandBars = new CommandBars { ["Tools"] = new CommandBar() };
        public _DTE Dte;
        private HostObject m_solution = HostObject.Of(HostObject.Create<Solution>(("IsOpen", false)));
        private HostObject m_solutionEvents = HostObject.Of(HostObject.Create<SolutionEvents>());
        private HostObject m_commandBarEvents = HostObject.Of(HostObject.Create<CommandBarEvents>());

        public Host()
        {
            Events events = HostObject.Create<Events>(("SolutionEvents", m_solutionEvents), ("CommandBarEvents", m_commandBarEvents));
            Dte = HostObject.Create<_DTE>(("CommandBars", CommandBars), ("Events", events), ("Solution", m_solution));
        }

        /// <summary>Reads the .sln's project lines into Projects, then raises Opened.</summary>
        public void OpenSolution(string path)
        {
            path = Path.GetFullPath(path);
            List<Project> projects = new List<Project>();
            foreach (Match line in Regex.Matches(File.ReadAllText(path), "^Project\\(\"[^\"]*\"\\) = \"([^\"]*)\", \"([^\"]*)\"", RegexOptions.Multiline))
            {
                string file = Path.Combine(Path.GetDirectoryName(path), line.Groups[2].Value.Replace('\\', Path.DirectorySeparatorChar));
                projects.Add(HostObject.Create<Project>(("Name", line.Groups[1].Value), ("FullName", Path.GetFullPath(file))));
            }
            m_solution.Members["Projects"] = HostObject.Create<Projects>(("Items", projects));
            m_solution.Members["FullName"] = path;
            m_solution.Members["IsOpen"] = true;
            m_solutionEvents.Raise("Opened");
        }

        /// <summary>Raises the control's Click, as a menu does, only while it is enabled.</summary>
        public void Click(CommandBarControl control)
        {
            if (control.Enabled)
            {
                m_commandBarEvents.Raise("Click", control, false, false);
            }
        }

        public void CloseSolution()
        {
            m_solution.Members["IsOpen"] = false;
            m_solutionEvents.Raise("AfterClosing");
        }
    }
}
