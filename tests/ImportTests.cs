/*
 * Runs tender-package checks and import end to end on packages built by Packages. Each check also
 * asserts that no temp folder named by a tick count is left behind, and the import test polls the
 * saved Data.xml because the model is written later.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using DALMELIO.Framework;
using DALMELIO.ObvaVel.ShuiLi.TongYong.TB;
using DALMELIO.ObvaVel.ShuiLi.TongYong.Viewer;
using Xunit;

namespace Tests
{
    public class ImportTests
    {
        /// <summary>
        /// Tender packages carry this template name; the cases below change it, or the extension,
        /// to see each rejection.
        /// </summary>
        private const string Tendering = "obvovik.水利.通用.招标";

        [Theory]
        [InlineData("a.syzb", Tendering, true)]
        [InlineData("a.SYTB", Tendering, false)]
        [InlineData("a.SYZB", "obvovik.水利.通用.资审", false)]
        [InlineData("a.SYZB", null, false)]
        [InlineData("a.SYZB", "<", false)]
        public void AcceptZBFile_TakesOnlyThisRegionsTenderPackages(string name, string template, bool accepted)
        {
            // A template of null stands for a file that is not a zip at all. "<" gives a package
            // whose template text is not plain; both must be rejected.
            var dir = Packages.NewFolder();
            var file = template == null ? Path.Combine(dir, name) : Packages.Make(dir, name, template, Packages.Tender());
            if (template == null) File.WriteAllText(file, "not a zip");
            var module = new Module();
            // The tick count is taken just before the call, so the leftover-folder check looks
            // only at folders made during it.
            var from = DateTime.Now.Ticks;
            Assert.Equal(accepted, module.AcceptZBFile(file));
            AssertNoUnpackedFolderSince(from);
            // VerifyZBFile is expected to pass for any package that was built, even one
            // AcceptZBFile turned down; only the plain-text file fails it.
            Assert.Equal(template != null, module.VerifyZBFile(file));
        }

        [Fact]
        public void ImportIntoNewSolution_CopiesTenderDataAndSavesIt()
        {
            // ReadCAName is expected to return this value, and the assertions below look for it as
            // the bidder's name and in the first bid-opening row.
            Environment.SetEnvironmentVariable("DALMELIO_CA_NAME", "某某水利建设有限公司");
            var dir = Packages.NewFolder();
            var zb = Packages.Make(dir, "招标.SYZB", Tendering, Packages.Tender(), "招标文件.pdf");
            var module = new Module();
            var sln = ServiceManager.SlnService.NewSln(module, Path.Combine(dir, "某水库投标"));
            Assert.NotNull(module.CreateModel());

            Assert.True(module.AcceptZBFile(zb) && module.VerifyZBFile(zb));
            Assert.True(module.SyncZBData(zb, module.ReadCAName()));

            // The save lands after SyncZBData returns, so the test waits until the bidder name
            // shows up in Data.xml.
            var saved = WaitForSaved(sln, m => m.项目信息?.投标单位名称 != null);
            Assert.Equal("某水库除险加固工程", saved.项目信息.项目名称);
            Assert.Equal("某某水利建设有限公司", saved.项目信息.投标单位名称);
            Assert.Equal("某某水利建设有限公司", saved.开标一览表[0].列内容);
            Assert.Equal("否", saved.项目信息.是否联合体投标);
            Assert.Equal("1000000", saved.参数设置信息.最高限价);
            Assert.Equal(new[] { "封面.html", "投标函.pdf" }, new[] { saved.商务标[0].File, saved.商务标[1].File });
            Assert.True(File.Exists(saved.商务标[0].FilePath()));
            Assert.True(File.Exists(Path.Combine(sln.WorkDir, "招标书", "GEFile", "招标文件.pdf")));
            Assert.True(Directory.Exists(Path.Combine(sln.WorkDir, "投标清单")));
        }

        [Fact]
        public void SyncZBData_WithoutTenderData_Throws()
        {
            var dir = Packages.NewFolder();
            // A null tender model builds a package that lacks the tender data. SyncZBData must
            // then raise FileNotFoundException with this message.
            var zb = Packages.Make(dir, "招标.SYZB", Tendering, null, "招标文件.pdf");
            var module = new Module();
            ServiceManager.SlnService.NewSln(module, Path.Combine(dir, "空"));
            var e = Assert.Throws<FileNotFoundException>(() => module.SyncZBData(zb, "某公司"));
            Assert.Equal("招标文件缺失！", e.Message);
        }

        [Theory]
        [InlineData("a.SYTB", "obvovik.水利.通用.投标", true)]
        [InlineData("a.syzb", "obvovik.水利.通用.招标", true)]
        [InlineData("a.SYZS", "obvovik.水利.通用.资审", true)]
        [InlineData("a.SYSQ", "obvovik.水利.通用.申请", true)]
        [InlineData("a.SYSQ", "other.水利.通用.申请", false)]
        [InlineData("a.ZIP", "obvovik.水利.通用.投标", false)]
        [InlineData("a.SYTB", "<", false)]
        public void Viewer_AcceptSln_TakesItsPackageKinds(string name, string template, bool accepted)
        {
            // The viewer takes all four package extensions, but only with the obvovik template
            // prefix; a .ZIP file or a "<" template is refused.
            var file = Packages.Make(Packages.NewFolder(), name, template, null, "a.pdf");
            var from = DateTime.Now.Ticks;
            Assert.Equal(accepted, new GViewerRegionModule().AcceptSln(file));
            AssertNoUnpackedFolderSince(from);
        }

        /// <summary>The package checks unpack into a temp folder named by the tick count; none may stay behind.</summary>
        private static void AssertNoUnpackedFolderSince(long from)
        {
            var to = DateTime.Now.Ticks;
            // A leftover folder is one whose name parses as a tick count between the two readings.
            Assert.DoesNotContain(Directory.GetDirectories(Path.GetTempPath()), d => long.TryParse(Path.GetFileName(d), out var t) && t >= from && t <= to);
        }

        /// <summary>
        /// Polls Data.xml every 100 ms. An IOException or InvalidOperationException means the file
        /// is missing or half-written, so the read is retried. After 10 s the last model read is
        /// returned whether done holds or not, so the asserts fail instead of the test hanging.
        /// </summary>
        private static Model WaitForSaved(Solution sln, Func<Model, bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (true)
            {
                try
                {
                    var model = XmlSchemaHelper.DESerializer<Model>(File.ReadAllText(Path.Combine(sln.WorkDir, "Data.xml")));
                    if (done(model) || watch.Elapsed > TimeSpan.FromSeconds(10)) return model;
                }
                catch (IOException) { }
                catch (InvalidOperationException) { }
                Thread.Sleep(100);
            }
        }
    }
}
