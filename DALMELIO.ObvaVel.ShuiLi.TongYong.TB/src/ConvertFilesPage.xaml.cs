/*
 * Turns the current solution's template trees into up to three watermarked PDFs, each under the
 * solution work directory, then opens them as tabs on a signature page. For each section it builds
 * an outline list of source PDFs, merges them into a temp file on a worker thread, stamps the
 * watermark into a second temp file, and copies that over the output path. Progress is reported by
 * raising Percent in fixed steps, and each step recomputes MsgTime. If 是否已转换 is already true, all
 * merging is skipped and the existing output paths are still listed as tabs.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DALMELIO.Framework;

#endregion

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB {
    /// <summary>
    ///     ConvertFilesPage.xaml 的交互逻辑
    /// </summary>
    public partial class ConvertFilesPage : DALMELIO.Framework.Page {
        public ConvertFilesPage() {
            InitializeComponent();
            DataContext = new ConvertFilesPageModel();
        }
    }

    public class ConvertFilesPageModel : NotifyModel {
        private UserControl _doc;
        private double _percent;
        private string m_MsgTime;
        /// <summary>
        /// Assumed total run time in seconds, used only by getTime to scale the remaining
        /// percentage.
        /// </summary>
        private int ConsumingTime = 10;

        public ConvertFilesPageModel() {
            try {
                Percent = 0;
                // The model listens to itself so that every Percent change refreshes MsgTime.
                // Percent is already 0, so setting it above raises nothing, and MsgTime stays null until
                // progress first moves.
                PropertyChanged += ProgressModel_PropertyChanged;
            } catch (Exception e) {
                ServiceManager.LoggerFacade.Error(e);
            }
        }

        public string MsgTime {
            get => m_MsgTime;
            set {
                if (string.Equals(m_MsgTime, value, StringComparison.Ordinal)) return;
                m_MsgTime = value;
                RaisePropertyChanged("MsgTime");
            }
        }

        public double Percent {
            get => _percent;
            set {
                if (_percent == value) return;
                _percent = value;
                RaisePropertyChanged("Percent");
            }
        }

        public UserControl Document {
            get => _doc;
            set {
                if (Equals(_doc, value)) return;
                _doc = value;
                RaisePropertyChanged("Document");
            }
        }

        /// <summary>
        /// Static, so it is shared by every model instance; it is true from the start of RunConvert
        /// until its finally block runs, whether the run succeeds or fails.
        /// </summary>
        public static bool IsRunning { get; set; }

        /// <summary>
        /// RunConvert is async void, so this catch only sees exceptions raised before its first
        /// await; later ones are handled by RunConvert's own catch.
        /// </summary>
        public void StartConvert() {
            try {
                Percent = 0;
                RunConvert();
            } catch (Exception e) {
                ServiceManager.LoggerFacade.Error(e);
                GMessageHelper.ShowFailInfo("生成文件出错：" + e.Message);
            }
        }

        //后台刷新
        private void ProgressModel_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName == "Percent") MsgTime = getTime(Percent);
        }

        /// <summary>
        /// Remaining seconds are (100 - percent) * ConsumingTime / 100, truncated to a whole
        /// second, e.g. at 25 percent 75 * 10 / 100 = 7.5 gives 0 minutes 7 seconds, and at 0
        /// percent it gives 10 seconds.
        /// </summary>
        private string getTime(double percent) {
            percent = (100 - percent) * ConsumingTime / 100;
            var time = new TimeSpan(0, 0, (int) percent);
            return string.Format("预计需要{0}分{1}秒", time.Minutes, time.Seconds);
        }

        private async void RunConvert() {
            try {
                IsRunning = true;
                var tabs = new ObservableCollection<TabNode>();
                // The same temp.pdf path is passed to every merge call in this run.
                var temppdf = Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, "temp.pdf");
                // One watermark text, a GUID plus a millisecond timestamp, is built per run and
                // stamped into every output file.
                var watermark =
                    string.Format("{0}-{1}", GuidHelper.GetGuidN(), DateTime.Now.ToString("yyyyMMddHHmmssfff"));
                await Task.Run(() => {
                });
                Percent = 5;

                //商务标
                {
                    var outfile = Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, "示范文本", "商务标.pdf");
                    // When the flag is already set, the existing output file is reused unchanged
                    // and only its tab is added.
                    if (!DataModel<Model>.Current.是否已转换) {
                        DocumentHelper.CloseFile(outfile);
                        var outfiletmp = Path.GetTempFileName();
                        // GetOutLines runs here outside Task.Run and may render HTML nodes to PDF
                        // before the merge starts.
                        var outlines = GetOutLines(DataModel<Model>.GetInstance().商务标, null);
                        Percent = 20;
                        await Task.Run(() => { PDFHelper.MergePdfFilesInsertFileName(temppdf, outfiletmp, outlines, false, true, true); });
                        Percent = 25;

                        var watermarkfile = string.Format("{0}_Watermark.pdf", outfiletmp);
                        await Task.Run(() => {
                            PDFHelper.AddWordWatermark2PDF(outfiletmp, watermarkfile, watermark);
                        });
                        // Overwrites the output file; DocumentHelper.CloseFile was called on that
                        // path before the temp files were built.
                        File.Copy(watermarkfile, outfile, true);
                        Thread.Sleep(50);
                        File.Delete(watermarkfile);

                        File.Delete(outfiletmp);
                        Percent = 30;
                    }

                    tabs.Add(new TabNode {
                        Header = "商务标",
                        File = outfile,
                        ReadOnly = false,
                        IsSelected = true
                    });
                }

                //技术标
                var 暗标 = DataModel<Model>.Current.项目信息.技术标是否暗标 == "是";
                {
                    var outfile = Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, "示范文本", "技术标.pdf");
                    if (!DataModel<Model>.Current.是否已转换) {
                        DocumentHelper.CloseFile(outfile);
                        var outfiletmp = Path.GetTempFileName();
                        var outlines = GetOutLines(DataModel<Model>.GetInstance().技术标, null);
                        Percent = 40;
                        await Task.Run(() => {
                            // 商务标 passes true for the last two flags, while here both follow !暗标,
                            // and 暗标 also makes this section's tab read-only.
                            PDFHelper.MergePdfFilesInsertFileName(temppdf, outfiletmp, outlines, false, !暗标,
                                !暗标);
                        });
                        Percent = 45;

                        var watermarkfile = string.Format("{0}_Watermark.pdf", outfiletmp);
                        await Task.Run(() => {
                            PDFHelper.AddWordWatermark2PDF(outfiletmp, watermarkfile, watermark);
                        });
                        File.Copy(watermarkfile, outfile, true);
                        File.Delete(watermarkfile);

                        File.Delete(outfiletmp);
                        Percent = 60;
                    }

                    tabs.Add(new TabNode {
                        Header = "技术标",
                        File = outfile,
                        ReadOnly = 暗标,
                        IsSelected = true
                    });
                }

                var hasBidList = false;
                // If several packages share this name, the last one's IsImported wins; with none,
                // the bid list section is skipped entirely.
                foreach (var package in DataModel<Model>.GetInstance().投标清单)
                {
                    if (package.名称 == "投标清单")
                    {
                        hasBidList = package.IsImported;
                    }
                }
                if (hasBidList)
                {
                    //清单
                    {
                        var outfile = Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, "投标清单", "签章投标清单.pdf");
                        if (!DataModel<Model>.Current.是否已转换)
                        {
                            DocumentHelper.CloseFile(outfile);
                            var outfiletmp = Path.GetTempFileName();
                            // The bid list outline is fixed to three files in the 投标清单 folder
                            // rather than built from a template tree.
                            var outlines = new List<Outline>();
                            outlines.Add(new Outline()
                            {
                                title = "封面",
                                target = Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, "投标清单", "封面.pdf"),
                            });
                            outlines.Add(new Outline()
                            {
                                title = "总说明",
                                target = Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, "投标清单", "总说明.pdf"),
                            });
                            outlines.Add(new Outline()
                            {
                                title = "投标清单",
                                target = Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, "投标清单", "投标清单.pdf"),
                            });
                            Percent = 70;
                            // All three sources must exist before merging; the temp file is
                            // deleted first so a missing source leaves no temp file behind.
                            foreach (var source in outlines)
                            {
                                if (!File.Exists(source.target))
                                {
                                    File.Delete(outfiletmp);
                                    throw new Exception($"缺失文件[{source.target}]");
                                }
                            }
                            // Unlike the other sections, the last flag is always false here.
                            await Task.Run(() => { PDFHelper.MergePdfFilesInsertFileName(temppdf, outfiletmp, outlines, false, !暗标, false); });
                            Percent = 75;

                            var watermarkfile = string.Format("{0}_Watermark.pdf", outfiletmp);
                            await Task.Run(() => { PDFHelper.AddWordWatermark2PDF(outfiletmp, watermarkfile, watermark); });
                            File.Copy(watermarkfile, outfile, true);
                            File.Delete(watermarkfile);

                            File.Delete(outfiletmp);
                            Percent = 80;
                        }

                        tabs.Add(new TabNode
                        {
                            Header = "投标清单",
                            File = outfile,
                            ReadOnly = false,
                            IsSelected = true
                        });
                    }
                }

                // Set only after every section has succeeded, so a failed run leaves it false and
                // the next run converts again.
                DataModel<Model>.Current.是否已转换 = true;
                Percent = 100;
                ServiceManager.WorkBenchService.WorkPad = new SignaturePage {DataContext = new SignaturePageModel(tabs)};
                ServiceManager.WorkBenchService.PoppedUpPad = null;
            } catch (Exception e) {
                // On failure, progress is forced to 100, the pop-up is cleared and the message
                // shown, but no signature page is opened.
                Percent = 100;
                ServiceManager.LoggerFacade.Error(e);
                ServiceManager.WorkBenchService.PoppedUpPad = null;
                GMessageHelper.ShowFailInfo(e.Message);
            } finally {
                IsRunning = false;
            }
        }

        /// <summary>
        /// Recursively maps template nodes to outline entries, so the outline keeps the template
        /// tree's nesting and order; each entry takes the node's BookMark as title and links back
        /// to its parent. Any node whose resolved file is missing aborts the whole build with an
        /// exception.
        /// </summary>
        private List<Outline> GetOutLines(ObservableCollection<TemplateNode> nodes, Outline parent) {
            var outlines = new List<Outline>();
            foreach (var node in nodes) {
                var file = node.FilePath();
                // HTML nodes are rendered first, and their PDF is written next to the source with
                // FileExt.PDF appended to the full path.
                if (node.IsHtml()) {
                    file = node.FilePath() + FileExt.PDF;
                    HtmlHelper.SaveHtmlToPDF(node.FilePath(), node.PageModel, file);
                } else if (node.IsWord()) {
                    // Word nodes use the user's file when one exists, otherwise the node's own
                    // path.
                    if (node.HasUserFile()) {
                        file = node.UserFilePath();
                    }
                }

                if (!File.Exists(file)) {
                    throw new Exception($"缺失文件[{file}]");
                }

                var outline = new Outline {
                    title = node.BookMark,
                    target = file,
                    Parent = parent
                };
                // Leaf nodes leave items unset instead of getting an empty list.
                if (node.ChildNodes.Count > 0) outline.items = GetOutLines(node.ChildNodes, outline);
                outlines.Add(outline);
            }

            return outlines;
        }
    }
}
