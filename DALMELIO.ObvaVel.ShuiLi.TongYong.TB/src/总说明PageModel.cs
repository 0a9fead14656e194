/*
 * Import page model that the viewer attaches to the 封面 and 总说明 tabs. It wires its single import
 * command to the nav bar's ReImportCommand, shows the ZSM re-import button and picks a placeholder
 * image by title. The import handler turns a Word file, PDF or image into a PDF at the nav bar's
 * path on a progress tasker. It then reopens the document on the UI thread and refreshes the bar's
 * flags and button title.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using DALMELIO.Framework;
using Microsoft.Win32;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB 
{
    public class 总说明PageModel : WpfPageModel
    {
        #region 屬性

        /// <summary>
        /// 单个清单节点实体
        /// </summary>
        public BQNavBar 总说明;

        /// <summary>
        /// 选中的文档图片
        /// </summary>
        public BitmapImage Image
        {
            get
            {
                // Only the title 总说明 gets the first image, and 封面 or any other title gets the
                // second. A new BitmapImage is built on every read.
                if (this.总说明.Title.Equals("总说明"))
                {
                    return new BitmapImage(new Uri("/obvovik.水利.通用.投标;component/Imgs/emptypdfdocx.png", UriKind.RelativeOrAbsolute));
                }
                else
                {
                    return new BitmapImage(new Uri("/obvovik.水利.通用.投标;component/Imgs/emptyWithoutExtension.png", UriKind.RelativeOrAbsolute));
                }
            }
        }

        public string ImportTitle { get { return "导入" + 总说明.BQItemEntity.名称; } }

        /// <summary>
        /// Uses ImportFileExt, the same list the dialog filters on.
        /// </summary>
        public string ImportFileExt { get { return "支持导入文件格式：" + 总说明.BQItemEntity.ImportFileExt; } }

        private RelayCommand _importCommand;

        /// <summary>
        /// 选项卡命令(右键菜单）按钮
        /// </summary>
        public RelayCommand ImportCommand
        {
            get { return _importCommand; }
            set
            {
                if (Equals(_importCommand, value)) return;
                _importCommand = value;
                RaisePropertyChanged("ImportCommand");
            }
        }
        #endregion

        #region ctor

        public 总说明PageModel(BQNavBar nb)
        {
            总说明 = nb;
            ImportCommand = new RelayCommand(ImportFileHandler);
            // Only ReImportCommand is set, so ReImportBQCommand keeps whatever it held.
            nb.ReImportCommand = ImportCommand;
            // The ZSM button is shown from the start, whether or not the item was imported.
            总说明.ReImportZSMVisibility = System.Windows.Visibility.Visible;

        }
        #endregion

        #region 方法

        private void ImportFileHandler(object sender)
        {
            try
            {
                var dlg = new OpenFileDialog { Filter = string.Format(@"文件({0})|{0}", 总说明.BQItemEntity.ImportFileExt) };
                bool? dialogResult = dlg.ShowDialog();
                if (dialogResult != true) return;
                var fileName = dlg.FileName;

                // ConsumingTime is 3 when the extension equals FileExt.PDF exactly and 10
                // otherwise.
                var pbar = new ProgressBarTasker("导入文件") { ConsumingTime = (System.IO.Path.GetExtension(fileName) == FileExt.PDF ? 3 : 10) };
                pbar.StartAsync(() =>
                {
                    try
                    {
                        pbar.Percent = 20;
                        // The checks run DOCX, then PDF, then the image types in FileExt.Img.
                        // Anything else throws before a file is written.
                        if (DocumentHelper.IsType(fileName, FileExt.DOCX))
                        {
                            if (!DocumentHelper.IsWord(fileName))
                            {
                                throw new Exception("文件被其他软件占用或者不是有效的doc、docx格式！");
                            }
                            var wordHelper = new WordHelper();
                            wordHelper.WordToPdf(fileName, 总说明.FilePath);
                            // The Word original is kept beside the PDF, with FileExt.PDF trimmed
                            // from the node path and FileExt.DOCX appended.
                            DocumentHelper.FileCopy(fileName, 总说明.FilePath.TrimEnd(FileExt.PDF, StringComparison.Ordinal) + FileExt.DOCX);
                        }
                        else if (DocumentHelper.IsType(fileName, FileExt.PDF))
                        {
                            // The signature check applies only to the 总说明 tab, so a signed PDF is
                            // accepted for 封面.
                            if (总说明.Title.Equals("总说明") && DocumentHelper.IsSignature(fileName)) throw new Exception("文件中检测到签章！");
                            DocumentHelper.FileCopy(fileName, 总说明.FilePath);
                        }
                        else if (DocumentHelper.IsImgType(fileName, FileExt.Img))
                        {
                            // The image is placed into a PDF written at the nav bar's path, so
                            // OpenDocument finds a PDF there as it does for the other branches.
                            PDFHelperOfIText7.InsertImgToPdf(fileName, 总说明.FilePath);
                        }
                        else
                        {
                            throw new Exception(String.Format("不支持的文件类型[{0}]", System.IO.Path.GetExtension(fileName)));
                        }
                        pbar.Percent = 90;
                        DataModel<Model>.Current.RaiseFileChanged();
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            总说明.OpenDocument();
                            总说明.CanImport = true;
                            // Setting false and then true makes the setter raise IsImportSuccess
                            // even when the item was already imported.
                            总说明.IsImportSuccess = false;
                            总说明.IsImportSuccess = true;
                            // After an import, the button reads 重新导入 plus the title, for example
                            // 重新导入封面, replacing 导入封面 set by InitializeItems.
                            总说明.ReImportTitle = "重新导入" + 总说明.Title;
                            总说明.ReImportZSMVisibility = System.Windows.Visibility.Visible;
                        });

                        pbar.Percent = 100;
                    }
                    catch (Exception e)
                    {
                        // Failures inside the delegate are logged there, and the warning is shown
                        // through the application dispatcher. The outer catch only covers the
                        // dialog and the tasker setup.
                        ServiceManager.LoggerFacade.Error(e);
                        Application.Current.Dispatcher.Invoke(
                            () =>
                            {
                                GMessageHelper.ShowWarningInfo("导入失败，原因：" + e.Message);
                            }
                        );
                    }
                }, false);
            }
            catch (Exception e)
            {
                ServiceManager.LoggerFacade.Error(e);
                GMessageHelper.ShowWarningInfo("导入文件失败，原因：" + e.Message);
            }
        }
        /// <summary>
        /// 计算本页自带或加载的htmlpage的错误数量，需包括所有可能产生错误的部分
        /// </summary>
        /// <returns></returns>
        public override int SumErrorCount()
        {
            // No errors of its own are counted.
            return 0;
        }

        #endregion
    }
}
