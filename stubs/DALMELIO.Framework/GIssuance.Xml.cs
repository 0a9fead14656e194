// Stand-in for the host framework's issuance tools: machine information (from WMI and .NET, "" where they
// offer none), XML templates filled from a data object, and XSD validation (XmlSchemaSet).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Xml;
using System.Xml.Schema;

namespace DALMELIO.Framework
{
    public static partial class GIssuance
    {
        public static class Hardware
        {
            public static string CPUSerial() { return Wmi("Win32_Processor", "ProcessorId"); }
            public static string BoardID() { return Wmi("Win32_BaseBoard", "SerialNumber"); }
            public static string BIOS() { return Wmi("Win32_BIOS", "SerialNumber"); }
            public static string DiskName() { return Wmi("Win32_DiskDrive", "SerialNumber"); }

            /// <summary>The property of the first instance of the WMI class; "" where WMI gives none or is absent (Mono).</summary>
            private static string Wmi(string className, string property)
            {
                try
                {
                    using (var searcher = new ManagementObjectSearcher($"SELECT {property} FROM {className}"))
                    {
                        return searcher.Get().Cast<ManagementBaseObject>().Select(o => o[property]?.ToString()).FirstOrDefault() ?? "";
                    }
                }
                catch (Exception)
                {
                    return "";
                }
            }

            public static IEnumerable<string> Mac(bool physicalOnly)
            {
                return Interfaces().Select(n => string.Join("-", n.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2"))))
                    .Where(m => m.Length > 0).Distinct().ToList();
            }

            public static IEnumerable<string> IP()
            {
                return Interfaces().SelectMany(n => n.GetIPProperties().UnicastAddresses)
                    .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork).Select(a => a.Address.ToString()).ToList();
            }

            private static IEnumerable<NetworkInterface> Interfaces()
            {
                return NetworkInterface.GetAllNetworkInterfaces().Where(n =>
                    n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.NetworkInterfaceType != NetworkInterfaceType.Tunnel);
            }
        }

        public static class Xml
        {
            /// <summary>Writes the template with each {{Name}} replaced by the XML-escaped value of data's property Name.</summary>
            public static void RunCompile(string templateFile, string outputFile, object data)
            {
                var text = TemplateText.Fill(System.IO.File.ReadAllText(templateFile), data, SecurityElement.Escape);
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(outputFile)));
                System.IO.File.WriteAllText(outputFile, text, new UTF8Encoding(false));
            }
        }

        public static class Xsd
        {
            /// <summary>Throws when the XML file does not satisfy the schema (undeclared elements included).</summary>
            public static void Validate(string xmlFile, string xsdFile)
            {
                var settings = new XmlReaderSettings { ValidationType = ValidationType.Schema };
                settings.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;
                using (var xsd = System.IO.File.OpenRead(xsdFile))
                {
                    settings.Schemas.Add(null, XmlReader.Create(xsd));
                }
                settings.ValidationEventHandler += (s, e) => throw new XmlSchemaValidationException($"{Path.GetFileName(xmlFile)} 不符合 {Path.GetFileName(xsdFile)}：{e.Message}", e.Exception);
                using (var xml = System.IO.File.OpenRead(xmlFile))
                using (var reader = XmlReader.Create(xml, settings))
                {
                    while (reader.Read()) { }
                }
            }
        }
    }
}
