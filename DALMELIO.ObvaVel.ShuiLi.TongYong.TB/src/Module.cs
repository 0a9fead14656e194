/*
 * Plugs the bid-preparation workspace into the framework host. Fixed properties report region,
 * industry, file extensions and the template key. AcceptZBFile checks a tender package by its
 * extension and by the template name in its CAInfo.xml. SyncZBData unpacks the package into the
 * solution's work folder and copies tender data into the current Model. InitWorkBench rebuilds the
 * navigation menus and toolbar tools; their visibility and enabled state are computed later from
 * the current model's 项目类型, ServiceManager.IsDebug, ServiceManager.ErrorCount and the model's
 * 是否已转换 flag.
 */
using DALMELIO.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    /// <summary>
    /// 模块描述
    /// </summary>
    public class Module : GTBRegionModule
    {
        public override string Version
        {
            get
            {
                return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }
        public override string Region
        {
            get
            {
                return "obvovik";
            }
        }
        public override string Industry
        {
            get
            {
                return "水利";
            }
        }
        public override string SubIndustry
        {
            get
            {
                return "";
            }
        }
        public override string Profession
        {
            get
            {
                return "招标文件";
            }
        }
        /// <summary>
        /// Extensions are stored without a dot. AcceptZBFile compares against "." plus this value
        /// after upper-casing the file's extension, so "a.syzb" matches.
        /// </summary>
        public override string ExtZB
        {
            get
            {
                return "SYZB";
            }
        }
        public override string ExtTB
        {
            get
            {
                return "SYTB";
            }
        }

        public override string ExtKZJ
        {
            get
            {
                return "SYK";
            }
        }
        public override System.Collections.Generic.List<string> UpdateServers
        {
            get
            {
                // A new list is built on every read, so a caller that changes it does not affect
                // later reads.
                return new System.Collections.Generic.List<string>()
                {
                   "http://127.0.0.1:8808/",
                   "http://127.0.0.1:8806/"
                };
            }
        }
        public override string Template
        {
            get
            {
                // The template key resolves to "obvovik.水利.通用.投标". AcceptZBFile expects the
                // matching "obvovik.水利.通用.招标" name inside a tender package.
                return $"{Region}.{Industry}.通用.投标";
            }
        }
        public override bool AcceptSln(string filePath)
        {
            // Any solution path is accepted without inspecting it.
            return true;
        }
        public override DataModelBase CreateModel()
        {
            return DataModel<Model>.GetInstance();
        }
        public override void InitWorkBench()
        {
            NavMenu navmenu;
            // Both pads are emptied first, so calling this again rebuilds the menus instead of
            // adding duplicates.
            ServiceManager.WorkBenchService.NavPads.Clear();
            ServiceManager.WorkBenchService.ToolPads.Clear();
            navmenu = new NavMenu("基本信息", null);
            navmenu.Items.Add(new NavMenu("基本信息", new BaseInfoPageModel()));
            ServiceManager.WorkBenchService.NavPads.Add(navmenu);
            // The 基本信息 page opens immediately as the start page, before the other menus are added.
            ServiceManager.WorkBenchService.OpenPage(navmenu.Items[0]);
            navmenu = new NavMenu("浏览招标书", null);
            navmenu.Items.Add(new NavMenu("招标文件", new LookDocumentPageModel("招标文件")));
            navmenu.Items.Add(new NavMenu("工程量清单", new LookDocumentPageModel("工程量清单")));
            // The lambda is evaluated whenever visibility is checked, so it follows later changes
            // to 项目类型. If 项目信息 is null, ?. yields null, which is not "施工", and the item stays
            // hidden.
            navmenu.Items.Last().VisibleExpr = () =>
            {
                return DataModel<Model>.Current.项目信息?.项目类型 == "施工";
            };
            navmenu.Items.Add(new NavMenu("评标办法", new EvaluationSettingPageModel()));
            navmenu.Items.Add(new NavMenu("评审项", new EvaluationReviewLinkPageModel()));
            navmenu.Items.Add(new NavMenu("无效标条款", new EvaluationAbolishPageModel()));
            ServiceManager.WorkBenchService.NavPads.Add(navmenu);
            navmenu = new NavMenu("编制投标书", null);
            // The page receives the collection reference held at this moment. If 商务标 or 技术标 is
            // later replaced with a new collection, the page keeps the old one.
            navmenu.Items.Add(new NavMenu("商务标", new TemplatePageModel(DataModel<Model>.Current.商务标)));
            navmenu.Items.Add(new NavMenu("技术标", new TemplatePageModel(DataModel<Model>.Current.技术标)));
            ServiceManager.WorkBenchService.NavPads.Add(navmenu);
            navmenu = new NavMenu("编制投标清单", null);
            navmenu.VisibleExpr = () =>
            {
                return DataModel<Model>.Current.项目信息?.项目类型 == "施工";
            };
            navmenu.Items.Add(new NavMenu("投标清单", new BQViewerPageModel("投标清单")));
            ServiceManager.WorkBenchService.NavPads.Add(navmenu);

            ServiceManager.WorkBenchService.ToolPads.Add(new NavTool("签章")
            {
                IcoImage = "签章",
                Command = new RelayCommand(sender =>
                {
                    // The IsRunning guard keeps a second click from starting another conversion
                    // while one is still running.
                    if (!ConvertFilesPageModel.IsRunning)
                    {
                        var page = new ConvertFilesPage();
                        ServiceManager.WorkBenchService.PoppedUpPad = page;
                        (page.DataContext as ConvertFilesPageModel)?.StartConvert();
                    }
                }, () =>
                {
                    // This is the same enabling rule as the other tools, written differently:
                    // enabled in debug mode or when ErrorCount is zero or below.
                    return ServiceManager.IsDebug || !(ServiceManager.ErrorCount > 0);
                })
            }
            );
            ServiceManager.WorkBenchService.ToolPads.Add(new NavTool("生成投标书")
            {
                IcoImage = "生成投标书",
                Command = new RelayCommand(sender =>
                {
                    ServiceManager.WorkBenchService.PoppedUpPad = new IssuancePage();
                }, () =>
                {
                    // In addition to the error rule, the model must be marked as converted. Any
                    // data change clears that mark, which disables this tool again.
                    return (ServiceManager.IsDebug || ServiceManager.ErrorCount <= 0) && DataModel<Model>.Current.是否已转换;
                })
            }
            );
            ServiceManager.WorkBenchService.ToolPads.Add(new NavTool("查看标书")
            {
                IcoImage = "查看标书",
                Command = new RelayCommand(sender =>
                {
                    new BidDocumentPad().ShowDialog();
                }, () =>
                {
                    return (ServiceManager.IsDebug || ServiceManager.ErrorCount <= 0) && DataModel<Model>.Current.是否已转换;
                })
            }
            );
            ServiceManager.WorkBenchService.ToolPads.Add(new NavTool("导出工程量清单")
            {
                IcoImage = "导出工程量清单",
                VisibleExpr = () =>
                {
                    return DataModel<Model>.Current.项目信息?.项目类型 == "施工";
                },
                Command = new RelayCommand(sender =>
                {
                    try
                    {
                        var dialog = new System.Windows.Forms.FolderBrowserDialog();
                        if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            // The output goes into a subfolder named after the solution. For
                            // example, choosing C:\Out for solution Sln1 gives C:\Out\Sln1.
                            var folder = System.IO.Path.Combine(dialog.SelectedPath, ServiceManager.SlnService.CurrentSln.SlnName);
                            if (System.IO.Directory.Exists(folder))
                            {
                                if (System.Windows.Forms.MessageBox.Show("该路径有相同名称文件夹,确定覆盖吗？", "提示", System.Windows.Forms.MessageBoxButtons.OKCancel) == System.Windows.Forms.DialogResult.Cancel)
                                {
                                    return;
                                }
                                // A confirmed overwrite deletes the whole existing folder
                                // recursively, including any files that are not part of this
                                // export.
                                System.IO.Directory.Delete(folder, true);
                            }
                            // After the delete, the folder is absent, so this creates it fresh in
                            // every path that reaches here.
                            if (!System.IO.Directory.Exists(folder))
                            {
                                System.IO.Directory.CreateDirectory(folder);
                            }

                            var fileName1 = System.IO.Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, "招标书/GEFile/工程量清单.pdf");
                            var fileName2 = System.IO.Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, "招标书/GEFile/工程量清单.xlsx");
                            var fileName3 = System.IO.Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, "招标书/GEFile/控制价清单.pdf");
                            var fileName4 = System.IO.Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, "招标书/GEFile/控制价清单.xlsx");
                            // Each of the four files is copied only if it exists. Missing ones are
                            // skipped without notice, and the success message still appears even
                            // when none were copied.
                            if (System.IO.File.Exists(fileName1)) {
                                System.IO.File.Copy(fileName1, System.IO.Path.Combine(folder, "工程量清单.pdf"), true);
                            }
                            if (System.IO.File.Exists(fileName2)) {
                                System.IO.File.Copy(fileName2, System.IO.Path.Combine(folder, "工程量清单.xlsx"), true);
                            }
                            if (System.IO.File.Exists(fileName3)) {
                                System.IO.File.Copy(fileName3, System.IO.Path.Combine(folder, "控制价清单.pdf"), true);
                            }
                            if (System.IO.File.Exists(fileName4)) {
                                System.IO.File.Copy(fileName4, System.IO.Path.Combine(folder, "控制价清单.xlsx"), true);
                            }
                            GMessageHelper.Success("导出工程量清单成功！");
                            // Starting a process on a folder path opens it in the shell's file
                            // browser so the user sees the result.
                            System.Diagnostics.Process.Start(folder);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure is logged and shown in place of the success message.
                        ServiceManager.LoggerFacade.Error("导出招标文件:" + ex.Message + "     "  + ex.InnerException, null);
                        GMessageHelper.ShowFailInfo("导出工程量清单失败：" + ex.Message);
                    }
                }, () =>
                {
                    return true;
                })
            }
            );
            ServiceManager.WorkBenchService.ToolPads.Add(new NavTool("导出招标书")
            {
                IcoImage = "导出标书",
                Command = new RelayCommand(sender =>
                {
                    try
                    {
                        var dialog = new System.Windows.Forms.FolderBrowserDialog();
                        if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            var folder = System.IO.Path.Combine(dialog.SelectedPath, ServiceManager.SlnService.CurrentSln.SlnName);
                            if (System.IO.Directory.Exists(folder))
                            {
                                if (System.Windows.Forms.MessageBox.Show("该路径有相同名称文件夹,确定覆盖吗？", "提示", System.Windows.Forms.MessageBoxButtons.OKCancel) == System.Windows.Forms.DialogResult.Cancel)
                                {
                                    return;
                                }
                                System.IO.Directory.Delete(folder, true);
                            }
                            if (!System.IO.Directory.Exists(folder))
                            {
                                System.IO.Directory.CreateDirectory(folder);
                            }

                            var fileName = System.IO.Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, "招标书/GEFile/招标文件.pdf");
                            // This copy has no existence check. A missing 招标文件.pdf throws
                            // FileNotFoundException, which the catch turns into the failure
                            // message; the folder already created is left behind.
                            System.IO.File.Copy(fileName, System.IO.Path.Combine(folder, "招标文件.pdf"), true);
                            GMessageHelper.Success("导出招标文件成功！");
                            System.Diagnostics.Process.Start(folder);
                        }
                    }
                    catch (Exception ex)
                    {
                        ServiceManager.LoggerFacade.Error("导出招标文件:" + ex.Message + "     " + ex.InnerException, null);
                        GMessageHelper.ShowFailInfo("导出招标文件失败：" + ex.Message);
                    }
                }, () =>
                {
                    return true;
                })
            }
            );
        }
        public override bool AcceptZBFile(string zbfile)
        {
            string templateName = "";
            // Unpacks into a fresh temp folder named after the current tick count, so separate
            // checks use separate folders; it is removed whatever the outcome.
            var tempDir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.DateTime.Now.Ticks.ToString());
            try
            {
                // GetExtension includes the dot: "pkg.syzb" gives ".syzb", which upper-cases to
                // ".SYZB" and passes. A file without an extension gives "" and is rejected. A null
                // path throws here and ends in the catch, so the result is false.
                if (System.IO.Path.GetExtension(zbfile).ToUpper() != $".{ExtZB}")
                {
                    return false;
                }
                // Only CAInfo.xml is extracted. A null or empty returned path, or a path whose
                // file does not exist, rejects the package.
                var fileXml = ZipHelper.UnZipFindOneFile(zbfile, tempDir, "CAInfo.xml");
                if (string.IsNullOrEmpty(fileXml) || !System.IO.File.Exists(fileXml))
                {
                    return false;
                }
                var xmlDoc = new System.Xml.XmlDocument();
                xmlDoc.Load(fileXml);
                // This XPath starts at the document root: the root element must be CA信息 with a
                // child 范本名称, and the first match is used. Any other layout rejects the package.
                var node = xmlDoc.SelectSingleNode("CA信息/范本名称") as System.Xml.XmlElement;
                if (node == null)
                {
                    return false;
                }
                templateName = node.InnerText;
            }
            catch (Exception ex)
            {
                ServiceManager.LoggerFacade.Error(ex);
            }
            finally
            {
                // The finally block also runs after each early return false, so the temp folder is
                // removed on every path.
                if (System.IO.Directory.Exists(tempDir))
                {
                    System.IO.Directory.Delete(tempDir, true);
                }
            }
            // Any exception leaves templateName empty, so the result is false. Only
            // "obvovik.水利.通用.招标" is accepted.
            return templateName == $"{Region}.{Industry}.通用.招标";
        }
        public override bool VerifyZBFile(string zbfile)
        {
            // Validity is decided entirely by ZipHelper.CheckZip; no content is checked here.
            return ZipHelper.CheckZip(zbfile);
        }
        public override bool SyncZBData(string zbfile, string bidName)
        {
            // The path is built by concatenation, giving WorkDir\招标书\ with a trailing backslash,
            // which the GEFile paths below rely on.
            var zbDir = ServiceManager.SlnService.CurrentSln.WorkDir + @"\招标书\";
            var geFileZip = zbDir + "GEFile.zip";
            // The whole package is unpacked first. If it contains a nested GEFile.zip, that
            // archive is unpacked into the GEFile subfolder, where Data.xml must end up.
            ZipHelper.UnZipFile(zbfile, zbDir);
            if (System.IO.File.Exists(geFileZip))
            {
                ZipHelper.UnZipFile(geFileZip, zbDir + @"GEFile\");
            }
            var readPath = System.IO.Path.Combine(zbDir, "GEFile", "Data.xml");
            if (!System.IO.File.Exists(readPath))
            {
                // This exception is not caught here, so a package without Data.xml fails the sync
                // for the caller.
                throw new System.IO.FileNotFoundException("招标文件缺失！");
            }
            // The whole Model is deserialized, but only these four parts are copied. The current
            // model's 商务标, 技术标 and 投标清单 are left as they were.
            var zbModel = XmlSchemaHelper.DESerializer<Model>(System.IO.File.ReadAllText(readPath));
            DataModel<Model>.Current.项目信息 = zbModel.项目信息;
            DataModel<Model>.Current.参数设置信息 = zbModel.参数设置信息;
            DataModel<Model>.Current.开标一览表 = zbModel.开标一览表;
            DataModel<Model>.Current.评标办法 = zbModel.评标办法;
            // This requires the tender data to carry a non-empty 开标一览表 and a non-null 项目信息;
            // otherwise these lines throw. The bid name goes into both places, and 是否联合体投标 is
            // reset to "否" whatever the tender data said.
            DataModel<Model>.Current.开标一览表[0].列内容 = bidName;
            DataModel<Model>.Current.项目信息.投标单位名称 = bidName;
            DataModel<Model>.Current.项目信息.是否联合体投标 = "否";
            // Saving runs on a thread-pool task that is not awaited. True is returned before the
            // save finishes, and an exception thrown during the save is not reported to this
            // caller.
            Task.Run(() =>
            {
                ServiceManager.SlnService.SaveSln();
            });
            return true;
        }

        public override string ReadCAName()
        {
            // Returns the company name held by GIssuance.Security without changing it.
            return GIssuance.Security.CA锁内企业名称;
        }
    }
}
