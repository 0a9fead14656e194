// Stand-in for the host workbench's solution service: a bid solution is a folder (WorkDir) made from
// the module's solution template, its data saved as Data.xml there.
using System;
using System.IO;
using System.Xml.Serialization;

namespace DALMELIO.Framework
{
    public class SlnService
    {
        public Solution CurrentSln { get; set; }

        /// <summary>The module's solution template: Templates\&lt;Template&gt; beside the module's assembly.</summary>
        private static string TemplateDir(GRegionModule module)
        {
            var assembly = new Uri(module.GetType().Assembly.CodeBase).LocalPath;
            return Path.Combine(Path.GetDirectoryName(assembly), "Templates", module.Template);
        }

        /// <summary>Makes a new solution folder from the module's template and opens it.</summary>
        public Solution NewSln(GRegionModule module, string workDir)
        {
            CopyFolder(TemplateDir(module), workDir);
            return OpenSln(module, workDir);
        }

        /// <summary>Opens a solution folder: its Data.xml becomes the module's current model.</summary>
        public Solution OpenSln(GRegionModule module, string workDir)
        {
            workDir = Path.GetFullPath(workDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            var sln = new Solution { WorkDir = workDir, SlnName = Path.GetFileName(workDir), FullName = workDir, Module = module };
            var model = module.CreateModel();
            var data = Path.Combine(workDir, Solution.DataFile);
            if (model != null && File.Exists(data))
            {
                using (var stream = File.OpenRead(data))
                {
                    model = (DataModelBase)new XmlSerializer(model.GetType()).Deserialize(stream);
                }
                model.MakeCurrent();
            }
            CurrentSln = sln;
            return sln;
        }

        public void SaveSln()
        {
            CurrentSln.SaveData();
        }

        private static void CopyFolder(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (var dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
            {
                Directory.CreateDirectory(Path.Combine(to, dir.Substring(from.Length + 1)));
            }
            foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                File.Copy(file, Path.Combine(to, file.Substring(from.Length + 1)), true);
            }
        }
    }

    public class Solution
    {
        internal const string DataFile = "Data.xml";

        public string WorkDir { get; set; }

        public string SlnName { get; set; }

        /// <summary>The solution's full path: its folder.</summary>
        public string FullName { get; set; }

        public GRegionModule Module { get; set; }

        /// <summary>Writes the current model to Data.xml in the work folder.</summary>
        public void SaveData()
        {
            var model = DataModelBase.Active;
            if (model == null) return;
            var temp = Path.Combine(WorkDir, DataFile + ".tmp");
            using (var stream = File.Create(temp))
            {
                new XmlSerializer(model.GetType()).Serialize(stream, model);
            }
            File.Copy(temp, Path.Combine(WorkDir, DataFile), true);
            File.Delete(temp);
        }
    }
}
