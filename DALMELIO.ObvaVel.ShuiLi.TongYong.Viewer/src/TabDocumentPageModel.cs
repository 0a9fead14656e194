/*
 * Holds the state behind the tabbed PDF page. OpenFile unpacks the package into a tick-named temp
 * folder and reads CAInfo.xml. It then checks the signature over the inner GEFile.zip, decrypting
 * that archive first for SYTB, unpacks the PDFs into a GEFile subfolder and builds one NavBar per
 * tab. The page switches tabs by setting CurNavBar, and the export and print commands act on
 * whichever NavBar is current at the moment they run.
 */
using DALMELIO.Framework;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Runtime.InteropServices;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Xml;
using System.IO;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.Viewer
{
    /// <summary>
    /// One tab entry: its display title and tip, the PDF path, the viewer that shows the PDF, and
    /// optional parent and child links.
    /// </summary>
    public class NavBar : NotifyModel
    {
        private string _title = "";
        /// <summary>
        /// 显示文本
        /// </summary>
        public string Title
        {
            get
            {
                // When a tip is set, a title longer than six characters shows only its last six
                // characters behind an ellipsis, so ABCDEFGHIJ reads as ...EFGHIJ. Without a tip
                // the full title is returned. The setter stores the full text; only readers see
                // the shortened form.
                if (_title.Length > 6 && HasTipText)
                    return $"...{_title.Substring(_title.Length - 6)}";
                return _title;
            }
            set
            {
                // Setters compare before storing and return early, so assigning the same value
                // raises no notification.
                if (string.Equals(_title, value))
                    return;
                _title = value;
                RaisePropertyChanged(nameof(Title));
            }
        }
        /// <summary>
        /// 是否含有提示
        /// </summary>
        public bool HasTipText
        {
            get { return !string.IsNullOrEmpty(TipText); }
        }
        private string _tipText;
        /// <summary>
        /// 提示文字
        /// </summary>
        public string TipText
        {
            get { return _tipText; }
            set
            {
                if (string.Equals(_tipText, value))
                    return;
                _tipText = value;
                // Title and HasTipText both depend on the tip, so their bindings are notified as
                // well.
                RaisePropertyChanged(nameof(HasTipText));
                RaisePropertyChanged(nameof(Title));
                RaisePropertyChanged(nameof(TipText));
            }
        }
        /// <summary>
        /// 选中状态
        /// </summary>
        private bool _isSelected = false;
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// 关联的Viewe
        /// </summary>
        private UserControl _viewer;
        public UserControl Viewer
        {
            get { return _viewer; }
            set
            {
                if (Equals(_viewer, value))
                    return;
                _viewer = value;
                RaisePropertyChanged(nameof(Viewer));
            }
        }

        private string _filePath;
        public string FilePath
        {
            get { return _filePath; }
            set
            {
                if (string.Equals(_filePath, value))
                    return;
                _filePath = value;
                RaisePropertyChanged(nameof(FilePath));
            }
        }

        private string _exportName;
        public string ExportName
        {
            get { return _exportName; }
            set
            {
                if (string.Equals(_exportName, value))
                    return;
                _exportName = value;
                RaisePropertyChanged(nameof(ExportName));
            }
        }

        private NavBar _parent;
        /// <summary>
        /// 父对象
        /// </summary>
        public NavBar Parent
        {
            get { return _parent; }
            set
            {
                if (Equals(_parent, value))
                    return;
                _parent = value;
                RaisePropertyChanged(nameof(Parent));
            }
        }

        private ObservableCollection<NavBar> _chdItems;
        /// <summary>
        /// 子对象
        /// </summary>
        public ObservableCollection<NavBar> ChdItems
        {
            get { return _chdItems; }
            set
            {
                if (Equals(_chdItems, value))
                    return;
                _chdItems = value;
                RaisePropertyChanged(nameof(ChdItems));
            }
        }

        public NavBar()
        {

        }
        public NavBar(NavBar parent)
        {
            Parent = parent;
        }
        public NavBar(string path)
        {
            FilePath = path;
        }
    }
    /// <summary>
    /// Page model for one opened package. The constructor does all unpacking and verification, so
    /// construction either yields populated TabItems or throws.
    /// </summary>
    public class TabDocumentPageModel : WpfPageModel
    {
        /// <summary>
        /// 当前页码NavBar
        /// </summary>
        private NavBar _curNavBar;
        public NavBar CurNavBar
        {
            get { return _curNavBar; }
            set
            {
                if (Equals(_curNavBar, value))
                    return;
                _curNavBar = value;
                // The command getters build a new RelayCommand on every read. Raising their names
                // makes bindings fetch fresh commands whose can-execute checks see the new current
                // tab.
                RaisePropertyChanged("ExportCommand");
                RaisePropertyChanged("PrintCommand");
                RaisePropertyChanged(nameof(CurNavBar));
            }
        }

        /// <summary>
        /// OpenFile replaces this collection as a whole. The page's Page_Loaded selects index 0, so
        /// the collection must hold at least one item by then.
        /// </summary>
        private ObservableCollection<NavBar> _TabItems;
        public ObservableCollection<NavBar> TabItems
        {
            get { return _TabItems; }
            set
            {
                if (Equals(_TabItems, value))
                    return;
                _TabItems = value;
                RaisePropertyChanged(nameof(TabItems));
            }
        }

        /// <summary>
        /// Path of the package passed to the constructor. OpenFile picks its branch from this
        /// path's extension, and ExportCommand builds the default save name from its file name.
        /// </summary>
        private string BidPath = string.Empty;

        #region 导出按钮
        public RelayCommand ExportCommand
        {
            get
            {
                return new RelayCommand((object sender) =>
                {
                    if (CurNavBar != null)
                    {
                        Microsoft.Win32.SaveFileDialog saveDialog = new Microsoft.Win32.SaveFileDialog();
                        saveDialog.Filter = "pdf|*.pdf";
                        // Example: a BidPath ending in proj.SYTB with the 商务标 tab current suggests
                        // proj_商务标. Title is the display form, so a long title with a tip set
                        // contributes its shortened text.
                        saveDialog.FileName = $"{Path.GetFileNameWithoutExtension(BidPath)}_{CurNavBar.Title}";
                        if (saveDialog.ShowDialog() == true)
                        {
                            // The document itself picked as the target is already there and stays.
                            if (!string.Equals(Path.GetFullPath(saveDialog.FileName), Path.GetFullPath(CurNavBar.FilePath), StringComparison.OrdinalIgnoreCase))
                            {
                                if (System.IO.File.Exists(saveDialog.FileName))
                                {
                                    System.IO.File.Delete(saveDialog.FileName);
                                }
                                System.IO.File.Copy(CurNavBar.FilePath, saveDialog.FileName, true);
                            }
                            // Shown whenever the dialog is accepted, including when the chosen
                            // target is the source file itself and nothing was copied.
                            GMessageHelper.ShowSuccessInfo("导出成功！");
                        }
                    }
                }, () =>
                {
                    // Export stays disabled until the current tab has a viewer. OpenFile sets a
                    // viewer on the first tab, and the page sets one on each tab it switches to.
                    return CurNavBar!=null&& CurNavBar.Viewer != null;
                });
            }
        }
        #endregion 导出按钮

        #region 打印按钮

        public RelayCommand PrintCommand
        {
            get
            {
                return new RelayCommand((object sender) =>
                {
                    // Viewers set in this class and in the page come from OpenPDF, which always
                    // creates a SignBrowser, so the cast holds for them.
                    if (CurNavBar != null && CurNavBar.Viewer != null)
                    {
                        (CurNavBar.Viewer as SignBrowser).PrintFile(CurNavBar.FilePath);
                    }
                }, () =>
                {
                    return CurNavBar != null && CurNavBar.Viewer != null;
                });
            }
        }
        #endregion 打印按钮

        /// <summary>
        /// OpenFile runs inside the constructor, so its exceptions reach whoever constructs the
        /// model.
        /// </summary>
        public TabDocumentPageModel(string bidPath = null)
        {
            BidPath = bidPath;
            OpenFile(bidPath);
        }

        /// <summary>
        /// 临时目录
        /// </summary>
        private string _tempFolder;
        public string TempFolder
        {
            get { return _tempFolder; }
            set
            {
                if (string.Equals(_tempFolder, value))
                    return;
                _tempFolder = value;
                RaisePropertyChanged(nameof(TempFolder));
            }
        }

        public override int SumErrorCount()
        {
            return 0;
        }

        /// <summary>
        /// 打开文件
        /// </summary>
        /// <param name="path"></param>
        public void OpenFile(string path)
        {
            try
            {
                ObservableCollection<NavBar> lst = null;
                // The tick-based name gives each open its own working folder. AcceptAndOpen's
                // debug tool pad opens this folder.
                TempFolder = Path.Combine(Path.GetTempPath(), DateTime.Now.Ticks.ToString());
                // The inner PDFs are unpacked here, in a subfolder of the temp folder next to the
                // outer package's entries.
                var pdfFolder = Path.Combine(TempFolder, "GEFile");

                // The outer package is tested before it is unpacked. This exception is not an
                // AggregateException, so the handler at the end of the method lets it reach the
                // caller unchanged.
                if (!ZipHelper.CheckZip(path))
                {
                    throw new Exception("文件损坏，未能打开");
                }
                ZipHelper.UnZipFile(path, TempFolder);
                // The branch is chosen from BidPath, not from path, so both must name the same
                // file; upper-casing makes the match case-insensitive. Extensions that the
                // module's Exts lists but that have no branch below, such as SYDY, end in the
                // final else.
                var ext = Path.GetExtension(BidPath).TrimStart('.').ToUpper();
                #region 解包成功
                if (ext.ToUpper().Equals("SYZB"))
                {
                    if (!File.Exists(Path.Combine(TempFolder, "CAInfo.xml")))
                    {
                        throw new Exception("文件损坏");
                    }
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(Path.Combine(TempFolder, "CAInfo.xml"));

                    // The signature is the 数字签名 attribute of the 文件数字信息 element. A missing element
                    // and a missing attribute both give null or empty, and either one stops the
                    // open.
                    string signCA = (xmlDoc.SelectSingleNode("CA信息/文件数字信息") as XmlElement)?.GetAttribute("数字签名");
                    if (string.IsNullOrEmpty(signCA))
                    {
                        throw new Exception("文件信息损坏");
                    }

                    // SYZB, SYK and SYZS verify with the 招标签名公钥 key, while SYTB and SYSQ use
                    // 投标签名公钥.
                    string pubKey = (xmlDoc.SelectSingleNode("CA信息/招标签名公钥") as XmlElement)?.InnerText;
                    if (string.IsNullOrEmpty(pubKey))
                    {
                        throw new Exception("文件信息损坏");
                    }

                    // The signature is checked over GEFile.zip before that archive is tested or
                    // unpacked, so no PDF is extracted from an archive that failed verification.
                    if (!GIssuance.Security.VerifySign(Path.Combine(TempFolder, "GEFile.zip"), signCA, pubKey))
                    {
                        throw new Exception("文件校验签名失败");
                    }

                    if (!ZipHelper.CheckZip(Path.Combine(TempFolder, "GEFile.zip")))
                    {
                        throw new Exception("文件损坏，未能解包");
                    }
                    ZipHelper.UnZipFile(Path.Combine(TempFolder, "GEFile.zip"), pdfFolder);
                    lst = new ObservableCollection<NavBar>();

                    var nav0 = new NavBar
                    {
                        Title = "招标文件",
                        FilePath = Path.Combine(pdfFolder, "招标文件.pdf"),
                        IsSelected = true,
                    };
                    lst.Add(nav0);
                    // The second tab is added only when its PDF came out of the archive, whereas
                    // the first tab is added without checking that its file exists.
                    if (File.Exists(Path.Combine(pdfFolder, "工程量清单.pdf")))
                    {
                        var nav1 = new NavBar
                        {
                            Title = "工程量清单",
                            FilePath = Path.Combine(pdfFolder, "工程量清单.pdf"),
                            IsSelected = false,
                        };
                        lst.Add(nav1);
                    }
                }
                else if (ext.ToUpper().Equals("SYK"))
                {
                    if (!File.Exists(Path.Combine(TempFolder, "CAInfo.xml")))
                    {
                        throw new Exception("文件损坏");
                    }
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(Path.Combine(TempFolder, "CAInfo.xml"));

                    string signCA = (xmlDoc.SelectSingleNode("CA信息/文件数字信息") as XmlElement)?.GetAttribute("数字签名");
                    if (string.IsNullOrEmpty(signCA))
                    {
                        throw new Exception("文件信息损坏");
                    }

                    string pubKey = (xmlDoc.SelectSingleNode("CA信息/招标签名公钥") as XmlElement)?.InnerText;
                    if (string.IsNullOrEmpty(pubKey))
                    {
                        throw new Exception("文件信息损坏");
                    }

                    if (!GIssuance.Security.VerifySign(Path.Combine(TempFolder, "GEFile.zip"), signCA, pubKey))
                    {
                        throw new Exception("文件校验签名失败");
                    }

                    if (!ZipHelper.CheckZip(Path.Combine(TempFolder, "GEFile.zip")))
                    {
                        throw new Exception("文件损坏，未能解包");
                    }
                    ZipHelper.UnZipFile(Path.Combine(TempFolder, "GEFile.zip"), pdfFolder);
                    lst = new ObservableCollection<NavBar>();

                    var nav0 = new NavBar
                    {
                        Title = "控制价清单",
                        FilePath = Path.Combine(pdfFolder, "控制价清单.pdf"),
                        IsSelected = true,
                    };
                    lst.Add(nav0);
                }

                else if (ext.ToUpper().Equals("SYTB"))
                {
                    if (!File.Exists(Path.Combine(TempFolder, "CAInfo.xml")))
                    {
                        throw new Exception("文件损坏");
                    }
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(Path.Combine(TempFolder, "CAInfo.xml"));

                    // SYTB also needs the 数字信封 attribute, which is passed to Decrypt as the key.
                    // Both attributes are read from the same element.
                    string key = (xmlDoc.SelectSingleNode("CA信息/文件数字信息") as XmlElement)?.GetAttribute("数字信封");
                    string signCA = (xmlDoc.SelectSingleNode("CA信息/文件数字信息") as XmlElement)?.GetAttribute("数字签名");
                    if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(signCA))
                    {
                        throw new Exception("文件信息损坏");
                    }

                    string pubKey = (xmlDoc.SelectSingleNode("CA信息/投标签名公钥") as XmlElement)?.InnerText;

                    if (string.IsNullOrEmpty(pubKey))
                    {
                        throw new Exception("文件信息损坏");
                    }

                    //解密

                    var task = System.Threading.Tasks.Task.Run(() =>
                    {
                        GIssuance.Security.Decrypt(
                            Path.Combine(TempFolder, "GEFile.enc"),
                            Path.Combine(TempFolder, "GEFile.zip"),
                            key);
                    });
                    // Decrypt runs on a pool thread, but Wait blocks until it finishes, so
                    // GEFile.zip is written before verification starts. Any exception Decrypt
                    // throws comes back wrapped in an AggregateException, which the handler at the
                    // end of this method catches.
                    task.Wait();

                    // A single verification after decryption catches both a failed decryption and
                    // a bad signature, so the message names both.
                    if (!GIssuance.Security.VerifySign(Path.Combine(TempFolder, "GEFile.zip"), signCA, pubKey))
                    {
                        throw new Exception("文件解密或校验签名失败");
                    }

                    if (!ZipHelper.CheckZip(Path.Combine(TempFolder, "GEFile.zip")))
                    {
                        throw new Exception("文件损坏，未能解包");
                    }
                    ZipHelper.UnZipFile(Path.Combine(TempFolder, "GEFile.zip"), pdfFolder);
                    lst = new ObservableCollection<NavBar>();

                    var nav0 = new NavBar
                    {
                        Title = "商务标",
                        FilePath = Path.Combine(pdfFolder, "商务标.pdf"),
                        IsSelected = true,
                    };
                    lst.Add(nav0);

                    // 商务标 and 技术标 are always listed; only 投标清单 depends on its file being present.
                    var nav1 = new NavBar
                    {
                        Title = "技术标",
                        FilePath = Path.Combine(pdfFolder, "技术标.pdf"),
                        IsSelected = false,
                    };
                    lst.Add(nav1);

                    if (File.Exists(Path.Combine(pdfFolder, "投标清单.pdf")))
                    {
                        var nav2 = new NavBar
                        {
                            Title = "投标清单",
                            FilePath = Path.Combine(pdfFolder, "投标清单.pdf"),
                            IsSelected = false,
                        };
                        lst.Add(nav2);
                    }
                }
                else if (ext.ToUpper().Equals("SYZS"))
                {
                    if (!File.Exists(Path.Combine(TempFolder, "CAInfo.xml")))
                    {
                        throw new Exception("文件损坏");
                    }
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(Path.Combine(TempFolder, "CAInfo.xml"));

                    string signCA = (xmlDoc.SelectSingleNode("CA信息/文件数字信息") as XmlElement)?.GetAttribute("数字签名");
                    if (string.IsNullOrEmpty(signCA))
                    {
                        throw new Exception("文件信息损坏");
                    }

                    string pubKey = (xmlDoc.SelectSingleNode("CA信息/招标签名公钥") as XmlElement)?.InnerText;
                    if (string.IsNullOrEmpty(pubKey))
                    {
                        throw new Exception("文件信息损坏");
                    }

                    if (!GIssuance.Security.VerifySign(Path.Combine(TempFolder, "GEFile.zip"), signCA, pubKey))
                    {
                        throw new Exception("文件校验签名失败");
                    }

                    if (!ZipHelper.CheckZip(Path.Combine(TempFolder, "GEFile.zip")))
                    {
                        throw new Exception("文件损坏，未能解包");
                    }
                    ZipHelper.UnZipFile(Path.Combine(TempFolder, "GEFile.zip"), pdfFolder);
                    lst = new ObservableCollection<NavBar>();

                    var nav0 = new NavBar
                    {
                        Title = "资审文件",
                        FilePath = Path.Combine(pdfFolder, "资审文件.pdf"),
                        IsSelected = true,
                    };
                    lst.Add(nav0);
                }
                else if (ext.ToUpper().Equals("SYSQ"))
                {
                    if (!File.Exists(Path.Combine(TempFolder, "CAInfo.xml")))
                    {
                        throw new Exception("文件损坏");
                    }
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(Path.Combine(TempFolder, "CAInfo.xml"));

                    string signCA = (xmlDoc.SelectSingleNode("CA信息/文件数字信息") as XmlElement)?.GetAttribute("数字签名");
                    if (string.IsNullOrEmpty(signCA))
                    {
                        throw new Exception("文件信息损坏");
                    }

                    // Like SYTB, this branch takes the 投标签名公钥 key. Its GEFile.zip is already
                    // plain, though, so it is verified without decryption.
                    string pubKey = (xmlDoc.SelectSingleNode("CA信息/投标签名公钥") as XmlElement)?.InnerText;
                    if (string.IsNullOrEmpty(pubKey))
                    {
                        throw new Exception("文件信息损坏");
                    }

                    if (!GIssuance.Security.VerifySign(Path.Combine(TempFolder, "GEFile.zip"), signCA, pubKey))
                    {
                        throw new Exception("文件校验签名失败");
                    }

                    if (!ZipHelper.CheckZip(Path.Combine(TempFolder, "GEFile.zip")))
                    {
                        throw new Exception("文件损坏，未能解包");
                    }
                    ZipHelper.UnZipFile(Path.Combine(TempFolder, "GEFile.zip"), pdfFolder);
                    lst = new ObservableCollection<NavBar>();

                    var nav0 = new NavBar
                    {
                        Title = "资审申请文件",
                        FilePath = Path.Combine(pdfFolder, "资审申请文件.pdf"),
                        IsSelected = true,
                    };
                    lst.Add(nav0);
                }
                else
                {
                    throw new Exception("未能解析文件类型");
                }
                #endregion
                // lst is non-null here because every branch that reaches this point fills it, and
                // the final else throws. Only the first tab gets a viewer now; the others get
                // theirs when the page selects them.
                TabItems = lst;
                lst[0].IsSelected = true;
                lst[0].Viewer = OpenPDF(lst[0].FilePath);
                // Set last so that the export and print commands re-evaluate with the first tab's
                // viewer already in place.
                CurNavBar = lst[0];

            }
            catch (AggregateException aggEx)
            {
                // Only an AggregateException, such as the one Wait raises, is caught here. Its
                // inner messages are joined with commas, so messages a and b become 打开失败，原因：a,b.
                // All other exceptions pass through unchanged.
                string msg = "";
                foreach (var subEx in aggEx.InnerExceptions)
                {
                    msg += subEx.Message + ",";
                }
                msg = msg.TrimEnd(',');
                ServiceManager.LoggerFacade.Error(msg);
                throw new Exception($"打开失败，原因：{msg}");

            }

        }

        /// <summary>
        /// 打开PDF页面
        /// </summary>
        /// <param name="path"></param>
        public UserControl OpenPDF(string path)
        {

            // Each call creates a new viewer, so switching back to a tab builds a fresh one rather
            // than reusing that tab's existing Viewer.
            var pdf = new SignBrowser();
            pdf.LoadFile(path, true);
            return pdf;
        }
        /// <summary>
        /// Copies only the files directly inside sourceFolder, not its subfolders. Each target path
        /// replaces the source folder path with desPath in the file's full name, and existing
        /// targets are overwritten. Example: C:/t/a.pdf with source C:/t and desPath D:/o becomes
        /// D:/o/a.pdf. desPath must already exist, because FileInfo.CopyTo does not create
        /// directories.
        /// </summary>
        private void CopyFile(DirectoryInfo sourceFolder, string desPath)
        {
            string fullname = sourceFolder.FullName;
            var files = sourceFolder.GetFiles();
            foreach (var f in files)
            {
                var fileDes = f.FullName.Replace(fullname, desPath);
                f.CopyTo(fileDes, true);
            }
        }
    }
}
