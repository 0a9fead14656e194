/*
 * Backs the generation dialog: it holds the output name and path, offers commands to pick the
 * path, start generation and close the popup, and runs the generation pipeline. Generation checks
 * seal counts on the signed PDFs, assembles files under the solution work directory, fills XML
 * templates and validates them against schemas, then zips, signs and encrypts the inner package.
 * It then zips the outer folder and copies it to FullName. That copy is unpacked into a
 * per-instance temp folder, decrypted and signature-checked, and any failed check deletes it. A
 * change to FileName rewrites the file part of FullName.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using DALMELIO.Framework;
using Microsoft.Win32;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    class IssuancePageModel : NotifyModel
    {
        private string _fileName;

        /// <summary>
        /// Read anew on every access from the current solution's module, with a dot added: an ExtTB
        /// of "xyz" gives ".xyz".
        /// </summary>
        public string Ext
        {
            get { return "." + ServiceManager.SlnService.CurrentSln.Module.ExtTB; }
        }

        public string FileName
        {
            get { return _fileName; }
            set
            {
                if (string.Equals(this._fileName, value, StringComparison.Ordinal))
                    return;
                this._fileName = value;
                // The command getters build a new RelayCommand on each read, so announcing their
                // names makes bound controls fetch fresh instances and run their can-execute
                // checks again.
                RaisePropertyChanged("SelectCommand");
                RaisePropertyChanged("IssuanceBidFileCommand");
                RaisePropertyChanged("FileName");
                // Applies only once a path exists: with FullName "D:\out\a.xyz", setting FileName
                // to "b" yields "D:\out\b.xyz". Changing FullName never updates FileName.
                if (!string.IsNullOrEmpty(FullName))
                {
                    FullName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(FullName), value + this.Ext);
                }
            }
        }

        private string _fullName;

        public string FullName
        {
            get { return _fullName; }
            set
            {
                if (string.Equals(this._fullName, value, StringComparison.Ordinal))
                    return;
                this._fullName = value;
                RaisePropertyChanged("SelectCommand");
                RaisePropertyChanged("IssuanceBidFileCommand");
                RaisePropertyChanged("FullName");
            }
        }

        public ICommand SelectCommand
        {
            get
            {
                return new RelayCommand(sender =>
                {
                    try
                    {
                        var save = new SaveFileDialog();
                        save.InitialDirectory = System.IO.Path.GetDirectoryName(FullName);
                        save.Filter = "标书文件(*" + Ext + ")|*" + Ext;
                        save.FileName = FileName + this.Ext;
                        bool? dr = save.ShowDialog();
                        if (dr.HasValue && dr.Value)
                        {
                            // FullName is set first; the FileName setter then rebuilds it from the
                            // folder, the name and Ext, which gives the same path when the chosen
                            // name already ends in Ext.
                            FullName = save.FileName;
                            FileName = System.IO.Path.GetFileNameWithoutExtension(FullName);
                        }
                    }
                    catch (Exception ex)
                    {
                        ServiceManager.LoggerFacade.Error(ex);
                        GMessageHelper.ShowWarningInfo(ex.Message);
                    }
                }, () =>
                {
                    return true;
                });
            }
        }

        public ICommand IssuanceBidFileCommand
        {
            get
            {
                return new RelayCommand(sender =>
                {
                    try
                    {
                        // These checks repeat the can-execute condition and turn an empty name or
                        // path into a shown warning.
                        if (string.IsNullOrEmpty(FileName))
                        {
                            throw new Exception("文件名不可为空！");
                        }
                        if (string.IsNullOrEmpty(FullName))
                        {
                            throw new Exception("保存路径不可为空！");
                        }
                        // For an existing path, generation runs from the confirmation callback
                        // instead of directly.
                        if (System.IO.File.Exists(FullName))
                        {
                            GMessageHelper.Question("该路径已存在同名文件,确定覆盖吗？", () =>
                            {
                                IssuanceBidFile();
                            });
                        }
                        else
                        {
                            IssuanceBidFile();
                        }
                    }
                    catch (Exception ex)
                    {
                        ServiceManager.LoggerFacade.Error(ex);
                        GMessageHelper.ShowWarningInfo("生成失败，原因：" + ex.Message);
                    }
                }, () =>
                {
                    return !(string.IsNullOrEmpty(FileName) || string.IsNullOrEmpty(FullName));
                });
            }
        }

        public ICommand CloseCommand
        {
            get
            {
                return new RelayCommand(sender =>
                {
                    try
                    {
                        // Clears the pad only when it is an IssuancePage, so another pad that
                        // replaced it stays open.
                        if (ServiceManager.WorkBenchService.PoppedUpPad is IssuancePage)
                        {
                            ServiceManager.WorkBenchService.PoppedUpPad = null;
                        }

                    }
                    catch (Exception ex)
                    {
                        ServiceManager.LoggerFacade.Error(ex);
                        GMessageHelper.ShowWarningInfo(ex.Message);
                    }
                }, () =>
                {
                    return true;
                });
            }
        }



        /// <summary>
        /// Empty until the first UnZipDir call and then fixed for this model's lifetime, so
        /// repeated generations in one dialog unpack into the same GUID folder.
        /// </summary>
        private string TempUnZipPath = "";

        public IssuancePageModel()
        {
            // FileName is set while FullName is still null, so its setter skips the rebuild;
            // FullName then takes the solution path with its extension replaced by Ext.
            FileName = System.IO.Path.GetFileNameWithoutExtension(ServiceManager.SlnService.CurrentSln.FullName);
            FullName = System.IO.Path.ChangeExtension(ServiceManager.SlnService.CurrentSln.FullName, Ext);
        }

        #region 生成标书
        private void IssuanceBidFile()
        {
            // The pipeline runs inside the StartAsync callback; the final success and error
            // messages go through Dispatcher.Invoke, and GetSealCount dispatches on its own.
            var pTask = new ProgressBarTasker("生成标书") { ConsumingTime = 10 };
            pTask.StartAsync(() =>
                {
                    try
                    {
                        // Saving happens before any check, so the solution data is written even
                        // when a later step fails.
                        ServiceManager.SlnService.CurrentSln.SaveData();
                        pTask.Percent = 10;

                        // The first seal check always runs. The second is skipped when 技术标是否暗标 is
                        // "是", and the third runs only when 项目类型 is "施工". A count of zero or less
                        // stops the run before the work folder is touched.
                        if (DocumentHelper.GetSealCount(WorkDir("示范文本\\商务标.pdf")) <= 0)
                        {
                            throw new Exception("商务标没有签章");
                        }

                        if (DataModel<Model>.Current.项目信息.技术标是否暗标 != "是" && DocumentHelper.GetSealCount(WorkDir("示范文本\\技术标.pdf")) <= 0)
                        {
                            throw new Exception("技术标没有签章");
                        }

                        if (DataModel<Model>.Current.项目信息.项目类型 == "施工" && DocumentHelper.GetSealCount(WorkDir("投标清单\\签章投标清单.pdf")) <= 0)
                        {
                            throw new Exception("投标清单没有签章");
                        }

                        var issuancePath = FullName;
                        var dataInterface = new DataInterfaceModel();
                        // The key identifiers are filled in now, while 数字签名 and 数字信封 are added
                        // only after SignAndEncrypt. So 投标项目.xml is compiled from a model without
                        // them, and CAInfo.xml and 项目信息.xml are compiled after they are set.
                        dataInterface.锁硬件序列号 = GIssuance.Security.CA锁硬件序列号;
                        dataInterface.签名公钥 = GIssuance.Security.签名公钥;
                        dataInterface.加密公钥 = GIssuance.Security.加密公钥;

                        //1. 删除临时文件夹
                        GIssuance.File.FolderDelete(WorkDir("标书"));

                        pTask.Percent = 15;
                        //2. 拷贝要打包的文件
                        GIssuance.File.FileCopy(WorkDir("示范文本\\技术标.pdf"), WorkDir("标书\\投标文件\\技术标.pdf"));
                        GIssuance.File.FileCopy(WorkDir("示范文本\\商务标.pdf"), WorkDir("标书\\投标文件\\商务标.pdf"));

                        pTask.Percent = 20;
                        if (dataInterface.项目类型 == "施工")
                        {
                            GIssuance.File.FileCopy(WorkDir("投标清单\\签章投标清单.pdf"), WorkDir("标书\\投标文件\\投标清单.pdf"));
                            //生成包 清单xlsx
                            if (System.IO.File.Exists(WorkDir("投标清单\\投标清单.xlsx")))
                            {
                                // The spreadsheet is optional and is copied only if it exists.
                                GIssuance.File.FileCopy(WorkDir("投标清单\\投标清单.xlsx"), WorkDir("标书\\投标文件\\投标清单.xlsx"));
                            }
                            pTask.Percent = 25;
                        }


                        //3. 生成[投标项目.xml]
                        GIssuance.Xml.RunCompile(WorkDir("标书生成\\模板\\投标文件.xml"), WorkDir("标书\\投标文件\\投标项目.xml"), dataInterface);
                        // Each compiled XML is followed by a Validate call against its schema
                        // under 标书生成.
                        GIssuance.Xsd.Validate(WorkDir("标书\\投标文件\\投标项目.xml"), WorkDir("标书生成\\投标文件.xsd"));


                        pTask.Percent = 30;
                        //4. [GEFile.zip]
                        GIssuance.Zip.ZipFolder(WorkDir("标书\\投标文件"), WorkDir("标书\\GEFile.zip"));

                        pTask.Percent = 40;
                        //5. 签名、内容加密
                        GIssuance.Security.SignAndEncrypt(WorkDir("标书\\GEFile.zip"), WorkDir("标书\\GEFile.enc"), null);
                        // These values are read right after SignAndEncrypt, because the later
                        // templates and the decryption and signature check below use them.
                        dataInterface.数字签名 = GIssuance.Security.数字签名;
                        dataInterface.数字信封 = GIssuance.Security.数字信封;


                        pTask.Percent = 60;
                        //6. 删除不需要的文件
                        DocumentHelper.FileDelete(WorkDir("标书\\GEFile.zip"));
                        // The plain zip and the source folder are removed before the outer zip is
                        // built, so the documents go into it only in GEFile.enc form.
                        GIssuance.File.FolderDelete(WorkDir("标书\\投标文件\\"));
                        //7. 生成[CAInfo.xml]
                        GIssuance.Xml.RunCompile(WorkDir("标书生成\\模板\\投标CAInfo.xml"), WorkDir("标书\\CAInfo.xml"), dataInterface);
                        GIssuance.Xsd.Validate(WorkDir("标书\\CAInfo.xml"), WorkDir("标书生成\\投标CAInfo.xsd"));
                        //8. 生成[项目信息.xml]
                        GIssuance.Xml.RunCompile(WorkDir("标书生成\\模板\\项目信息.xml"), WorkDir("标书\\项目信息.xml"), dataInterface);
                        GIssuance.Xsd.Validate(WorkDir("标书\\项目信息.xml"), WorkDir("标书生成\\项目信息.xsd"));


                        //9. 打包并拷贝到保存路径
                        pTask.Percent = 70;
                        // A 17-digit timestamp, down to milliseconds, names the outer zip. It sits
                        // in the work directory outside 标书, so the folder is never zipped into
                        // itself.
                        string tempfile = System.DateTime.Now.ToString("yyyyMMddHHmmssfff");
                        GIssuance.Zip.ZipFolder(WorkDir("标书"), WorkDir(tempfile));
                        // The output is written by copying, and the temporary zip stays in the
                        // work directory.
                        GIssuance.File.FileCopy(WorkDir(tempfile), issuancePath);

                        //解包并检测
                        try
                        {
                            // The saved output, not the temporary zip, is unpacked and checked, so
                            // the checks cover exactly what was written to FullName.
                            GIssuance.Zip.UnZip(issuancePath, UnZipDir("标书"));
                            if (!GIssuance.File.IsExists(UnZipDir("标书\\CAInfo.xml")))
                            {
                                throw new Exception("验证不通过[缺失 CAInfo.xml]");
                            }
                            if (!GIssuance.File.IsExists(UnZipDir("标书\\项目信息.xml")))
                            {
                                throw new Exception("验证不通过[缺失 项目信息.xml]");
                            }

                            //验签
                            GIssuance.Security.Decrypt(UnZipDir("标书\\GEFile.enc"), UnZipDir("标书\\GEFile.zip"), dataInterface.数字信封);
                            // Decryption with the envelope must come first, because the signature
                            // is checked against the recovered inner zip using the signing public
                            // key.
                            if (!GIssuance.Security.VerifySign(UnZipDir("标书\\GEFile.zip"), dataInterface.数字签名, dataInterface.签名公钥))
                            {
                                throw new Exception("验证不通过[签名不符]");
                            }
                            GIssuance.Zip.UnZip(UnZipDir("标书\\GEFile.zip"), UnZipDir("标书\\GEFile"));
                            if (!GIssuance.File.IsExists(UnZipDir("标书\\GEFile\\投标项目.xml")))
                            {
                                throw new Exception("验证不通过[缺失 投标项目.xml]");
                            }
                            if (!GIssuance.File.IsExists(UnZipDir("标书\\GEFile\\技术标.pdf")))
                            {
                                throw new Exception("验证不通过[缺失 投标文件.pdf]");
                            }
                            if (!GIssuance.File.IsExists(UnZipDir("标书\\GEFile\\商务标.pdf")))
                            {
                                throw new Exception("验证不通过[缺失 投标文件.pdf]");
                            }
                            if (dataInterface.项目类型 == "施工" && !GIssuance.File.IsExists(UnZipDir("标书\\GEFile\\投标清单.pdf")))
                            {
                                throw new Exception("验证不通过[缺失 投标清单.pdf]");
                            }
                        }
                        catch
                        {
                            // Any failed check deletes the saved output and rethrows, so the outer
                            // catch logs the error and shows the reason.
                            System.IO.File.Delete(issuancePath);
                            throw;
                        }

                        pTask.Percent = 95;

                        // The final Percent, the 是否已生成 flag and the success message are set on the
                        // UI thread.
                        Application.Current.Dispatcher.Invoke(()=>
                        {
                            pTask.Percent = 100;
                            DataModel<Model>.Current.是否已生成 = true;
                            GMessageHelper.ShowSuccessInfo("标书生成成功！");
                        });

                    }
                    catch (Exception ex)
                    {
                        ServiceManager.LoggerFacade.Error(ex);
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            GMessageHelper.ShowWarningInfo("生成失败，原因：" + ex.Message);
                        }));
                    }

                });
        }

        #endregion

        #region
        /// <summary>
        /// 获取工作目录
        /// </summary>
        private string WorkDir(string value)
        {
            // Relative paths such as "示范文本\商务标.pdf" resolve under the current solution's work
            // directory, which is read on every call.
            return System.IO.Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, value);
        }

        /// <summary>
        /// 获取临时解压目录
        /// </summary>
        private string UnZipDir(string value)
        {
            // The path is the system temp folder plus GEB7UNZIP plus a new GUID, chosen once per
            // instance.
            if (string.IsNullOrEmpty(TempUnZipPath))
            {
                TempUnZipPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "GEB7UNZIP", Guid.NewGuid().ToString());
            }
            return System.IO.Path.Combine(TempUnZipPath, value);
        }
        #endregion
    }
}
