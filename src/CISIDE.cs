using System.IO;
using System.Text;
using EnvDTE;

namespace IsExpDotNetLibrary
{
    /// <summary>Creates the setup project for the solution that is open in the host.</summary>
    public class CISIDE
    {
        /// <summary>Writes the setup project beside the solution file: same base name, extension
        /// .setup, the product line and then one primary output line a project.</summary>
        /// <param term='applicationObject'>The host's automation object (_DTE).</param>
        public void CreateSetup(object applicationObject)
        {
            Solution solution = ((_DTE)applicationObject).Solution;
            StringBuilder setup = new StringBuilder();
            setup.AppendLine("Product=" + Path.GetFileNameWithoutExtension(solution.FullName));
            foreach (Project project in solution.Projects)
            {
                setup.AppendLine("PrimaryOutput=" + project.Name + "|" + project.FullName);
            }
            File.WriteAllText(Path.ChangeExtension(solution.FullName, ".setup"), setup.ToString());
        }
    }
}
