/*
 * Exposes project, bid-table and machine data as string properties, with a few settable key and
 * signature fields and three fixed text values. Most getters read DataModel<Model>.Current again
 * on every access, so they reflect the model's state at the moment of the read rather than when
 * this object was built. Bid-table values are found both by position and by their 类型 label.
 */
namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    using DALMELIO.Framework;
    using System;
    using System.Collections.ObjectModel;
    using Hardware = DALMELIO.Framework.GIssuance.Hardware;

    internal class DataInterfaceModel : DALMELIO.Framework.DataInterfaceModelBase
    {
        public string 项目名称 { get { return DataModel<Model>.Current.项目信息.项目名称; } }

        public string 项目编号 { get { return DataModel<Model>.Current.项目信息.项目编号; } }

        public string 行业类型 { get { return "水利水务工程"; } }

        public string 标段编号 { get { return DataModel<Model>.Current.项目信息.标段编号; } }

        public string 标段名称 { get { return DataModel<Model>.Current.项目信息.标段名称; } }

        public string 项目类型 { get { return DataModel<Model>.Current.项目信息.项目类型; } }

        public string 评标办法名称 { get { return DataModel<Model>.Current.项目信息.评标办法; } }

        public string CA厂商 { get; set; } = "BJCA";

        public string 报价方式 { get { return DataModel<Model>.Current.项目信息.报价方式; } }

        /// <summary>
        /// Taken by position: row 0 of 开标一览表 is treated as the bidder. An empty table makes the
        /// indexer throw.
        /// </summary>
        public string 投标单位名称 { get { return DataModel<Model>.Current.开标一览表[0].列内容; } }

        public string 项目负责人身份证号
        {
            get
            {
                var idCardNumber = string.Empty;
                // The loop has no break, so if several rows carry this 类型 the last one wins. If
                // none match, the result is string.Empty.
                foreach (var oBidOpening in DataModel<Model>.Current.开标一览表)
                {
                    if (oBidOpening.类型.Equals("项目负责人身份证号"))
                    {
                        idCardNumber = oBidOpening.列内容;
                    }
                }
                return idCardNumber;
            }
        }

        public ObservableCollection<BidOpening> 开标一览表 { get { return DataModel<Model>.Current.开标一览表; } }

        /// <summary>
        /// Row 1 is read by position, so at least two rows must exist. Its text passes through
        /// ToSafeDouble and back through double.ToString, which formats with the current culture.
        /// </summary>
        public string 投标总价 { get { return DataModel<Model>.Current.开标一览表[1].列内容.ToSafeDouble().ToString(); } }

        public string CPU { get { return Hardware.CPUSerial(); } }

        public string 主板 { get { return Hardware.BoardID(); } }

        public string BIOS { get { return Hardware.BIOS(); } }

        public string 硬盘 { get { return Hardware.DiskName(); } }

        /// <summary>
        /// The helper can return several values; they are joined into one string separated by 、.
        /// </summary>
        public string 网卡 { get { return string.Join("、", Hardware.Mac(true)); } }

        public string IP地址 { get { return string.Join("、", Hardware.IP()); } }

        public string 锁硬件序列号 { get; set; }

        public string 签名公钥 { get; set; }

        public string 加密公钥 { get; set; }

        public string 加密密钥 { get; set; }

        public string 数字签名 { get; set; }

        public string 数字信封 { get; set; }

        public string 范本名称 { get { return ServiceManager.SlnService.CurrentSln.Module.Template; } }

        public string 工具软件厂商 { get { return "示例软件有限公司"; } }

        /// <summary>
        /// Reports the version of the assembly containing this class.
        /// </summary>
        public string 工具版本 { get { return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(); } }

        /// <summary>
        /// Local time without a zone offset, recomputed on each read, so two reads can differ.
        /// </summary>
        public string 标书生成时间 { get { return System.DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss"); } }
    }
}
