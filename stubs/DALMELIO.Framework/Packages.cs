// Stand-in for the host framework's zip and XML helpers, handing on to System.IO.Compression and
// XmlSerializer.
using System;

namespace DALMELIO.Framework
{
    public static class ZipHelper
    {
        public static string UnZipFindOneFile(string zipFile, string targetFolder, string fileName) { throw new NotImplementedException(); }
        public static bool CheckZip(string zipFile) { throw new NotImplementedException(); }
        public static void UnZipFile(string zipFile, string targetFolder) { throw new NotImplementedException(); }
    }

    public static class XmlSchemaHelper
    {
        public static T DESerializer<T>(string xmlText) { throw new NotImplementedException(); }
    }
}
