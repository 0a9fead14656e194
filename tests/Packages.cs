/*
 * Builds throwaway tender packages on disk for tests. Make serializes the model into a staging
 * folder together with placeholder PDFs, zips it into GEFile.zip and passes that archive to
 * GIssuance.Security. It then writes CAInfo.xml from the values GIssuance.Security exposes after
 * that call, and zips the content folder into the package file. Tender supplies a sample model to
 * pass in, and NewFolder supplies a unique folder to hold the result.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml.Serialization;
using DALMELIO.Framework;
using DALMELIO.ObvaVel.ShuiLi.TongYong.TB;

namespace Tests
{
    /// <summary>Makes packages as the tendering side ships them: CAInfo.xml beside a signed GEFile.zip.</summary>
    internal static class Packages
    {
        public static string NewFolder()
        {
            // The "N" format gives 32 hex digits with no dashes, so each call gets a fresh folder;
            // nothing here deletes it afterwards.
            var dir = Path.Combine(Path.GetTempPath(), "dalmelio-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static Model Tender()
        {
            return new Model
            {
                项目信息 = new ProjectInfo { 项目名称 = "某水库除险加固工程", 项目类型 = "施工", 报价方式 = "金额报价", 是否联合体投标 = "是" },
                参数设置信息 = new EvaluationSettingInfo { 最高限价 = "1000000" },
                开标一览表 = new ObservableCollection<BidOpening>
                {
                    new BidOpening { 序号 = "1", 类型 = "投标单位名称", 列名称 = "投标人名称" },
                    new BidOpening { 序号 = "2", 类型 = "金额报价", 列名称 = "投标总价" },
                },
                评标办法 = new Evaluation(),
            };
        }

        /// <summary>A package: CAInfo.xml naming the template, GEFile.zip holding the files, signed by the CA lock.</summary>
        public static string Make(string dir, string name, string template, Model data, params string[] pdfs)
        {
            // Both staging folders stay beside the package. Because ZipFile.CreateFromDirectory
            // throws when its target already exists, reusing a name in the same dir fails.
            var content = Path.Combine(dir, name + ".content");
            var ge = Path.Combine(dir, name + ".gefile");
            Directory.CreateDirectory(content);
            Directory.CreateDirectory(ge);
            // With null data the archive holds only the PDFs, so a package without Data.xml can be
            // built.
            if (data != null)
            {
                using (var stream = File.Create(Path.Combine(ge, "Data.xml")))
                    new XmlSerializer(typeof(Model)).Serialize(stream, data);
            }
            // Each "PDF" is only the header text, which is enough to exist under the given name.
            foreach (var pdf in pdfs) File.WriteAllText(Path.Combine(ge, pdf), "%PDF-1.4");
            ZipFile.CreateFromDirectory(ge, Path.Combine(content, "GEFile.zip"));
            GIssuance.Security.SignAndEncrypt(Path.Combine(content, "GEFile.zip"), Path.Combine(content, "GEFile.enc"), null);
            // These attributes are read after SignAndEncrypt has run. The same 签名公钥 fills both the
            // 招标 and 投标 key elements.
            File.WriteAllText(Path.Combine(content, "CAInfo.xml"),
                $"<CA信息><范本名称>{template}</范本名称><文件数字信息 数字签名=\"{GIssuance.Security.数字签名}\" 数字信封=\"{GIssuance.Security.数字信封}\" /><招标签名公钥>{GIssuance.Security.签名公钥}</招标签名公钥><投标签名公钥>{GIssuance.Security.签名公钥}</投标签名公钥></CA信息>",
                Encoding.UTF8);
            var package = Path.Combine(dir, name);
            // The package has no extension of its own: it is the dir/name path itself.
            ZipFile.CreateFromDirectory(content, package);
            return package;
        }
    }
}
