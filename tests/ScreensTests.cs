/*
 * Tests the validation and display logic behind the workbench screens: opening summary rows, the
 * base info page, template nodes, the converted flag and the ceiling price in words. The tests
 * share the single DataModel<Model> instance, and several also share the current solution. NewData
 * resets the parts of that shared model which the pages read. The DataModel collection and the
 * assembly-wide setting stop two tests from touching that shared state at once.
 */
using System.Collections.ObjectModel;
using System.IO;
using DALMELIO.Framework;
using DALMELIO.ObvaVel.ShuiLi.TongYong.TB;
using Xunit;

namespace Tests
{
    /// <summary>The checks behind the workbench screens: they share DataModel&lt;Model&gt;.Current.</summary>
    [Collection("DataModel")]
    public class ScreensTests
    {
        private static Model NewData()
        {
            // GetInstance returns the shared model, so these assignments wipe whatever an earlier
            // test left in it.
            var model = DataModel<Model>.GetInstance();
            model.项目信息 = new ProjectInfo();
            model.参数设置信息 = new EvaluationSettingInfo();
            model.开标一览表 = new ObservableCollection<BidOpening>();
            return model;
        }

        [Theory]
        [InlineData("投标单位名称", "", "X不能为空")]
        [InlineData("投标单位名称", "#201", "X不能超过200个字符")]
        [InlineData("金额报价", "1234567890123.45", "")]
        [InlineData("金额报价", "12345678901234", "X整数部分不能超过13位")]
        [InlineData("金额报价", "1.234", "X最多2位小数")]
        [InlineData("金额报价", "1e3", "X必须是数字")]
        [InlineData("金额报价", "0", "X必须大于0")]
        [InlineData("费率报价", "99.999", "")]
        [InlineData("费率报价", "100.5", "X不能大于100")]
        [InlineData("项目负责人", "#51", "X不能超过50个字符")]
        [InlineData("项目负责人身份证号", "11010519491231002X", "")]
        [InlineData("项目负责人身份证号", "110105194912310021", "X身份证号校验位不正确")]
        [InlineData("项目负责人身份证号", "110105194913310028", "X不是有效的身份证号")]
        [InlineData("项目负责人身份证号", "1101051949", "X不能少于18个字符")]
        [InlineData("工期", "#251", "X不能超过250个字符")]
        [InlineData("其他", " ", "X不能为空")]
        public void OpeningSummaryRow_ValidatesItsContentByType(string type, string content, string error)
        {
            // A "#N" case expands to N copies of one character. For example, "#201" gives 201
            // characters, one past the 200 limit.
            var text = content.StartsWith("#") ? new string('字', int.Parse(content.Substring(1))) : content;
            var row = new BidOpening { 类型 = type, 列名称 = "X", 列内容 = text };
            // The row's 列名称 "X" leads each message, so the expected text shows where the column
            // name is placed.
            Assert.Equal(error, ((System.ComponentModel.IDataErrorInfo)row)["列内容"]);
            // A row counts at most one error: 0 when the message is empty, otherwise 1.
            Assert.Equal(error == "" ? 0 : 1, row.SumErrorCount());
        }

        [Fact]
        public void BaseInfo_CountsTheJointBidChoiceAndTheRows()
        {
            var data = NewData();
            data.开标一览表.Add(new BidOpening { 类型 = "金额报价", 列名称 = "投标总价", 列内容 = "abc" });
            data.开标一览表.Add(new BidOpening { 类型 = "工期", 列名称 = "工期" });
            var page = new BaseInfoPageModel();
            Assert.Equal("是否联合体投标不能为空", page["是否联合体投标"]);
            // Three errors: the blank joint bid choice, the non-numeric "abc" amount and the empty
            // 工期 row.
            Assert.Equal(3, page.SumErrorCount());
            page.是否联合体投标 = "否";
            data.开标一览表[0].列内容 = "100";
            // The remaining error is the 工期 row, which still has no content.
            Assert.Equal(1, page.SumErrorCount());
            var raised = new System.Collections.Generic.List<string>();
            // The handler is attached only now, so it records just the notifications raised by the
            // next assignment.
            page.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            page.是否接受联合体投标 = "是";
            Assert.True(page.联合体投标是否显示);
            Assert.Contains("联合体投标是否显示", raised);
        }

        [Theory]
        [InlineData("封面.html", true, "封面PageModel")]
        [InlineData("投标函Page.HTML", true, "投标函PageModel")]
        [InlineData("投标函.docx", false, "投标函PageModel")]
        [InlineData("目录", false, "目录PageModel")]
        public void TemplateNode_KindAndPageModelFollowTheFileName(string file, bool html, string pageModel)
        {
            var node = new TemplateNode { File = file };
            Assert.Equal(html, node.IsHtml());
            Assert.Equal(!html, node.IsWord());
            // The page model name drops the extension and a trailing "Page" and then appends
            // "PageModel". A name not ending in .html, in any letter case, counts as Word, even
            // without an extension.
            Assert.Equal(pageModel, node.PageModelClassName());
        }

        [Fact]
        public void WordNode_ReportsMissingTemplateAndUserFiles()
        {
            var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // The random WorkDir does not exist yet, so the template file is missing at first.
            ServiceManager.SlnService.CurrentSln = new Solution { WorkDir = dir };
            Assert.Equal(0, new TemplateNode().SumErrorCount());
            var node = new TemplateNode { File = "投标函.docx", MustImportUserFile = true };
            Assert.Equal("模板文件不存在", node["File"]);
            Assert.Equal("尚未导入用户文件", node["UserFile"]);
            Assert.Equal(2, node.SumErrorCount());
            // The parent folder must be created first, because File.WriteAllText does not create
            // folders.
            Directory.CreateDirectory(Path.GetDirectoryName(node.FilePath()));
            File.WriteAllText(node.FilePath(), "");
            node.MustImportUserFile = false;
            node.UserFile = "投标函.pdf";
            Assert.Equal("", node["File"]);
            // Naming a user file whose file is absent gives a different message from never having
            // imported one.
            Assert.Equal("导入的用户文件丢失", node["UserFile"]);
            Assert.Equal(1, node.SumErrorCount());
            Directory.Delete(dir, true);
        }

        [Fact]
        public void DataChange_ClearsConverted()
        {
            var data = NewData();
            data.是否已转换 = true;
            data.项目信息.项目名称 = "新项目";
            // A change to a property of the nested 项目信息 is enough to clear the flag.
            Assert.False(data.是否已转换);
        }

        [Fact]
        public void EvaluationSettings_ShowTheCeilingPriceInWords()
        {
            // The page works on the shared model, so it is reset first.
            NewData();
            var page = new EvaluationSettingPageModel { 最高限价 = "12.34" };
            // 12.34 is written as 壹拾贰元 for the whole part and 叁角肆分 for the two decimals, inside
            // full-width parentheses.
            Assert.Equal("（大写:壹拾贰元叁角肆分）", page.大写最高限价);
        }
    }
}
