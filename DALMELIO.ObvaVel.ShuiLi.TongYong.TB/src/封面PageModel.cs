/*
 * Supplies cover values to an HTML page model. 标段名称, 招标人名称 and 报价方式 come from 项目信息, and the bidder
 * name and total come from 开标一览表; all are read from DataModel<Model>.Current on every get. Two
 * stored strings raise change notifications, and no errors are ever counted.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DALMELIO.Framework;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    public class 封面PageModel : HtmlPageModel
    {
        #region 属性
        string 清单线条_;
        string 当前日期_;
        /// <summary>
        /// The read-through properties raise no change of their own, so a view sees new project
        /// data only when it reads them again.
        /// </summary>
        public string 标段名称
        {
            get
            {
                return DataModel<Model>.Current.项目信息.标段名称;
            }
        }
        public string 招标人名称
        {
            get
            {
                return DataModel<Model>.Current.项目信息.招标人名称;
            }
        }
        public string 投标人名称
        {
            get
            {
                // Both the name at index 0 and the total at index 1 need more than one row. A list
                // with exactly one row gives empty strings for both.
                if (DataModel<Model>.Current.开标一览表 != null && DataModel<Model>.Current.开标一览表.Count > 1)
                {
                    return DataModel<Model>.Current.开标一览表[0].列内容;
                }
                else {
                    return "";
                }
            }
        }
        public string 投标总价
        {
            get
            {
                if (DataModel<Model>.Current.开标一览表 != null && DataModel<Model>.Current.开标一览表.Count > 1)
                {
                    return DataModel<Model>.Current.开标一览表[1].列内容;
                }
                else
                {
                    return "";
                }
            }
        }
        public string 报价方式
        {
            get
            {
                return DataModel<Model>.Current.项目信息.报价方式;
            }
        }
        /// <summary>
        /// 清单线条 and 当前日期 are the only values stored here, and each raises a change only when its
        /// text differs ordinally.
        /// </summary>
        public string 清单线条
        {
            get { return 清单线条_; }
            set
            {
                if (string.Equals(清单线条_, value, StringComparison.Ordinal))
                    return;
                清单线条_ = value;
                RaisePropertyChanged("清单线条");
            }
        }


        public string 当前日期
        {
            get { return 当前日期_; }
            set
            {
                if (string.Equals(当前日期_, value, StringComparison.Ordinal))
                    return;
                当前日期_ = value;
                RaisePropertyChanged("当前日期");
            }
        }
        #endregion


        /// <summary>
        /// 计算本页自带或加载的htmlpage的错误数量，需包括所有可能产生错误的部分
        /// </summary>
        /// <returns></returns>
        public override int SumErrorCount()
        {
            // Both overloads report zero, with or without a bookmark.
            return 0;
        }

        /// <summary>
        /// 计算本页指定的子PageModel的错误数量。如果这里和SumErrorCount实现一致，说明没有子PageModel。
        /// </summary>
        /// <returns></returns>
        public override int SumErrorCount(string bookmark)
        {
            return 0;
        }

    }
}
