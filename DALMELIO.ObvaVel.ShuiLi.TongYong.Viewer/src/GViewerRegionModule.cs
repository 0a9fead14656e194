/*
 * Registers a viewer module that claims packaged bid files by extension and by a template name
 * read from their CAInfo.xml, then opens them as a tabbed PDF page. AcceptSln is the gate: it
 * checks the extension against Exts, unpacks only CAInfo.xml into a temporary folder that it then
 * removes, and compares the 范本名称 text with four names built from Region and Industry.
 * AcceptAndOpen builds a TabDocumentPageModel, which unpacks and verifies the whole file in its
 * constructor, and wires that model's export and print commands to workbench tool pads.
 */
using DALMELIO.Framework;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Xml;
using System.IO;
using DALMELIO.ObvaVel.ShuiLi.TongYong.Viewer;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.Viewer
{
    public class GViewerRegionModule : GViewerRegion
    {
        public override string Version => Assembly.GetExecutingAssembly().GetName().Version.ToString();

        public override string Region => "obvovik";

        public override string Industry => "水利";

        public override string SubIndustry => "";

        public override string Profession => "招标文件";

        public override string ExtZB => "SYZB";

        public override string ExtTB => "SYTB";

        public override string ExtKZJ => "SYK";

        public override List<string> UpdateServers
        {
            get
            {
                // A new list is built on every read, so changes a caller makes to the returned
                // list do not carry over to later reads.
                return new List<string>
                {
                    "http://127.0.0.1:8808/",
                    "http://127.0.0.1:8806/"
                };
            }
        }

        public override string Template => "";

        /// <summary>
        /// 对应的文件类型
        /// </summary>
        public override List<string> Exts
        {
            get
            {
                // Entries are uppercase with no leading dot, because AcceptSln upper-cases the
                // extension and trims the dot before the lookup; a file ending in .syzb therefore
                // matches SYZB.
                return new List<string>
                {
                    "SYZB",
                    "SYTB",
                    "SYK",
                    "SYDY",
                    "SYZS",
                    "SYZSDY",
                    "SYSQ",
                };
            }
        }

        /// <summary>
        /// 查看该目标文件对应的工程是否属于该模块
        /// </summary>
        /// <returns></returns>
        public override bool AcceptSln(string filePath)
        {
            string regionAndName = "";
            // The name comes from the current tick count, so each call unpacks into its own
            // folder. The finally block removes that folder whether reading succeeds, returns
            // early or throws.
            string unzipfolder = Path.Combine(Path.GetTempPath(), DateTime.Now.Ticks.ToString());
            try
            {
                var ext = Path.GetExtension(filePath).ToUpper().TrimStart('.');

                if (!Exts.Contains(ext))
                {
                    return false;
                }

                var caInfo = ZipHelper.UnZipFindOneFile(filePath, unzipfolder, "CAInfo.xml");
                if (string.IsNullOrEmpty(caInfo) || !File.Exists(caInfo))
                {
                    return false;
                }
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(caInfo);

                XmlElement element = xmlDoc.SelectSingleNode("CA信息/范本名称") as XmlElement;
                if (element == null)
                {
                    return false;
                }
                regionAndName = element.InnerText;
            }
            catch (Exception expt)
            {
                // The error is logged and not rethrown. regionAndName then stays empty, which
                // matches none of the accepted names, so the method returns false.
                ServiceManager.LoggerFacade.Error(expt);
            }
            finally
            {
                if (Directory.Exists(unzipfolder))
                {
                    Directory.Delete(unzipfolder, true);
                }
            }
            // Example: with Region obvovik and Industry 水利, the accepted values are
            // obvovik.水利.通用.投标, obvovik.水利.通用.招标, obvovik.水利.通用.资审 and obvovik.水利.通用.申请. Any other
            // value rejects the file, including the empty one left by an exception.
            return regionAndName == $"{Region}.{Industry}.通用.投标" ||
                regionAndName == $"{Region}.{Industry}.通用.招标" ||
                regionAndName == $"{Region}.{Industry}.通用.资审"
                || regionAndName == $"{Region}.{Industry}.通用.申请";
        }

        public override DataModelBase CreateModel()
        {
            return null;
        }

        public override void InitWorkBench()
        {

        }

        /// <summary>
        /// pageModel
        /// </summary>
        private TabDocumentPageModel pageModel { get; set; }
        public override WpfPageModel AcceptAndOpen(string filepath)
        {
            // The constructor unpacks and verifies the file, so if it throws, no tool pads are
            // added. Each pad keeps the command instance the getter returns at this moment; those
            // commands read CurNavBar when they run, so they follow whichever tab is selected
            // later.
            pageModel = new TabDocumentPageModel(filepath);
            //添加导出按钮
            ServiceManager.ViewerWorkBenchService.ToolPads.Add(new NavTool("导出")
            {
                IcoImage = "导出",
                Command = pageModel.ExportCommand
            });
            //添加打印按钮
            ServiceManager.ViewerWorkBenchService.ToolPads.Add(new NavTool("打印")
            {
                IcoImage = "打印",
                Command = pageModel.PrintCommand
            });

            if (ServiceManager.IsDebug)
            {
                ServiceManager.ViewerWorkBenchService.ToolPads.Add(new NavTool("临时目录")
                {
                    IcoImage = "临时目录",
                    Command =new RelayCommand((sender)=> {
                        Process.Start(pageModel.TempFolder);
                    })
                });
            }
            return pageModel;
        }
    }
}
