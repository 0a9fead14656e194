/*
 * Checks bid issuance against the templates shipped in a new solution. It compiles the XML
 * templates with test data and validates them against their schemas, and checks the folder and
 * name defaults of IssuancePageModel.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Xml.Schema;
using DALMELIO.Framework;
using DALMELIO.ObvaVel.ShuiLi.TongYong.TB;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Both tests create a solution through ServiceManager.SlnService and set
    /// DataModel&lt;Model&gt;.Current. Putting them in the "Solution" collection stops xUnit from
    /// running them in parallel with other classes in that collection.
    /// </summary>
    [Collection("Solution")]
    public class IssuanceTests
    {
        private static string NewSolution()
        {
            // The GUID folder keeps each run apart. The last folder name, 水利标, is what the page
            // model is expected to offer as FileName.
            var dir = Path.Combine(Path.GetTempPath(), "IssuanceTests", GuidHelper.GetGuidN(), "水利标");
            ServiceManager.SlnService.NewSln(new Module(), dir);
            return ServiceManager.SlnService.CurrentSln.WorkDir;
        }

        [Theory]
        [InlineData("某水利工程有限公司", true)]
        [InlineData("", false)]
        public void BidXmlFiles_CompiledFromShippedTemplates_PassTheirSchemas(string bidder, bool valid)
        {
            var dir = NewSolution();
            var model = DataModel<Model>.Current;
            // The project name contains angle brackets, so the compiled XML must escape them to
            // still validate.
            model.项目信息 = new ProjectInfo { 项目名称 = "河道整治<一期>", 项目编号 = "SL-01", 标段编号 = "1", 标段名称 = "一标段", 项目类型 = "施工", 评标办法 = "综合评估法", 报价方式 = "总价" };
            model.开标一览表 = new ObservableCollection<BidOpening>
            {
                new BidOpening { 类型 = "投标人名称", 列内容 = bidder },
                new BidOpening { 类型 = "投标总价", 列内容 = "1234567.89" },
                new BidOpening { 类型 = "项目负责人身份证号", 列内容 = "11010519491231002X" },
            };
            var data = new DataInterfaceModel { 锁硬件序列号 = "LOCK-1", 签名公钥 = "UEsDBA==", 加密公钥 = "UEsDBA==", 数字签名 = "c2ln", 数字信封 = "ZW52" };
            // Each pair names a template and schema under 标书生成 and the output file under 标书; all
            // three are compiled and validated in turn.
            foreach (var pair in new[] { new[] { "投标文件", "投标项目" }, new[] { "投标CAInfo", "CAInfo" }, new[] { "项目信息", "项目信息" } })
            {
                var xml = Path.Combine(dir, "标书\\" + pair[1] + ".xml");
                GIssuance.Xml.RunCompile(Path.Combine(dir, "标书生成\\模板\\" + pair[0] + ".xml"), xml, data);
                var validate = new System.Action(() => GIssuance.Xsd.Validate(xml, Path.Combine(dir, "标书生成\\" + pair[0] + ".xsd")));
                // With an empty bidder name the very first file must fail its schema, so the test
                // stops there.
                if (!valid)
                {
                    Assert.Throws<XmlSchemaValidationException>(validate);
                    return;
                }
                validate();
            }
            var ca = new System.Xml.XmlDocument();
            ca.Load(Path.Combine(dir, "标书", "CAInfo.xml"));
            // CAInfo.xml must carry the tender template name and the signature passed in through
            // the data model.
            Assert.Equal("obvovik.水利.通用.投标", ca.SelectSingleNode("CA信息/范本名称").InnerText);
            Assert.Equal("c2ln", ((System.Xml.XmlElement)ca.SelectSingleNode("CA信息/文件数字信息")).GetAttribute("数字签名"));
        }

        [Fact]
        public void IssuancePageModel_DefaultsToTheSolution_AndRenameKeepsTheChosenFolder()
        {
            var dir = NewSolution();
            var page = new IssuancePageModel();
            Assert.Equal("水利标", page.FileName);
            // FullName defaults to the solution's work folder with .SYTB appended.
            Assert.Equal(dir + ".SYTB", page.FullName);

            var chosen = Path.Combine(Path.GetTempPath(), "选定", "旧名.SYTB");
            // After a path is picked, renaming changes only the file name and keeps the picked
            // folder and extension.
            page.FullName = chosen;
            page.FileName = "新名";
            Assert.Equal(Path.Combine(Path.GetTempPath(), "选定", "新名.SYTB"), page.FullName);
        }
    }
}
