// Stand-in for the host framework's issuance tools: machine information, XML templates and schemas.
using System;
using System.Collections.Generic;

namespace DALMELIO.Framework
{
    public static partial class GIssuance
    {
        public static class Hardware
        {
            public static string CPUSerial() { throw new NotImplementedException(); }
            public static string BoardID() { throw new NotImplementedException(); }
            public static string BIOS() { throw new NotImplementedException(); }
            public static string DiskName() { throw new NotImplementedException(); }
            public static IEnumerable<string> Mac(bool physicalOnly) { throw new NotImplementedException(); }
            public static IEnumerable<string> IP() { throw new NotImplementedException(); }
        }

        public static class Xml
        {
            public static void RunCompile(string templateFile, string outputFile, object data) { throw new NotImplementedException(); }
        }

        public static class Xsd
        {
            public static void Validate(string xmlFile, string xsdFile) { throw new NotImplementedException(); }
        }
    }
}
