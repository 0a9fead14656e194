// Stand-in for the host framework's zip and XML helpers, handing on to System.IO.Compression and
// XmlSerializer.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Serialization;

namespace DALMELIO.Framework
{
    public static class ZipHelper
    {
        /// <summary>Extracts the first entry named <paramref name="fileName"/>; its path, or null when there is none.</summary>
        public static string UnZipFindOneFile(string zipFile, string targetFolder, string fileName)
        {
            using (var zip = ZipFile.OpenRead(zipFile))
            {
                var entry = zip.Entries.FirstOrDefault(e => string.Equals(Path.GetFileName(e.FullName), fileName, StringComparison.OrdinalIgnoreCase));
                return entry == null ? null : Extract(entry, targetFolder);
            }
        }

        /// <summary>Whether the file is a zip whose entries can all be read.</summary>
        public static bool CheckZip(string zipFile)
        {
            try
            {
                using (var zip = ZipFile.OpenRead(zipFile))
                {
                    foreach (var entry in zip.Entries)
                    {
                        using (var stream = entry.Open())
                        {
                            stream.CopyTo(Stream.Null);
                        }
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static void UnZipFile(string zipFile, string targetFolder)
        {
            using (var zip = ZipFile.OpenRead(zipFile))
            {
                foreach (var entry in zip.Entries.Where(e => e.Name.Length > 0))
                {
                    Extract(entry, targetFolder);
                }
            }
        }

        private static string Extract(ZipArchiveEntry entry, string targetFolder)
        {
            var target = Path.Combine(targetFolder, entry.FullName);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            entry.ExtractToFile(target, true);
            return target;
        }
    }

    public static class XmlSchemaHelper
    {
        public static T DESerializer<T>(string xmlText)
        {
            using (var reader = new StringReader(xmlText))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}
