using DALMELIO.Framework;
using System.Collections.Generic;


namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    public class BidOpening : NotifyModel
    {
        private string _序号;
        /// <summary>
        /// 序号
        /// </summary>
        public string 序号
        {
            get { return _序号; }
            set
            {
                if (string.Equals(_序号, value, System.StringComparison.Ordinal))
                    return;
                _序号 = value;
                RaisePropertyChanged("序号");
            }
        }
        private string _类型;
        /// <summary>
        /// 类型
        /// </summary>
        public string 类型
        {
            get { return _类型; }
            set
            {
                if (string.Equals(_类型, value, System.StringComparison.Ordinal))
                    return;
                _类型 = value;
                RaisePropertyChanged("列内容只读");
                RaisePropertyChanged("类型");
            }
        }
        private string _列名称;
        /// <summary>
        /// 列名称
        /// </summary>
        public string 列名称
        {
            get { return _列名称; }
            set
            {
                if (string.Equals(_列名称, value, System.StringComparison.Ordinal))
                    return;
                _列名称 = value;
                RaisePropertyChanged("列名称");
            }
        }
        private string _列内容 = "";
        /// <summary>
        /// 列内容
        /// </summary>
        public string 列内容
        {
            get { return _列内容; }
            set
            {
                if (string.Equals(_列内容, value, System.StringComparison.Ordinal))
                    return;
                _列内容 = value;
                RaisePropertyChanged("列内容");
            }
        }
        /// <summary>
        /// 列内容只读
        /// </summary>
        public bool 列内容只读
        {
            get { return 类型 == "投标单位名称"; }
            set
            {
                if (列内容只读 == value)
                    return;
                RaisePropertyChanged("列内容只读");
            }
        }

        protected override string ValidateExpr(string columnName)
        {
            if (columnName == "列内容")
            {
                switch (类型)
                {
                    case "投标单位名称":
                        {
                            return ValidateByValidators("列内容",
                            new List<ValidatorAttribute>
                            {
                                new RequiredAttribute
                                {
                                    ItemName = this.列名称
                                },
                                new MaxLengthAttribute(200)
                                {
                                    ItemName = this.列名称
                                }
                            });
                        }
                    case "金额报价":
                        {
                            return ValidateByValidators(
                                "列内容",
                                new List<ValidatorAttribute> {
                                    new RequiredAttribute
                                    {
                                        ItemName=this.列名称
                                    },
                                    new DecimalNumAttribute
                                    {
                                        IntegerPart = 13,
                                        DecimalPart = 2,
                                        ItemName = this.列名称
                                    },
                                    new CompareAttribute
                                    {
                                        GreaterThan = 0,
                                        ItemName = this.列名称
                                    }
                                });
                        }
                    case "费率报价":
                        {
                            return ValidateByValidators(
                                "列内容",
                                new List<ValidatorAttribute> {
                                    new RequiredAttribute
                                    {
                                        ItemName=this.列名称
                                    },
                                    new DecimalNumAttribute
                                    {
                                        DecimalPart = 3,
                                        ItemName = this.列名称
                                    },
                                    new CompareAttribute
                                    {
                                        GreaterThan = 0,
                                        LessEqual = 100,
                                        ItemName = this.列名称
                                    }
                                });
                        }
                    case "项目负责人":
                        {
                            return ValidateByValidators(
                                "列内容",
                                new List<ValidatorAttribute> {
                                    new RequiredAttribute
                                    {
                                        ItemName=this.列名称
                                    },
                                    new MaxLengthAttribute(50)
                                    {
                                        ItemName = this.列名称
                                    }
                                });
                        }
                    case "项目负责人身份证号":
                        {
                            return ValidateByValidators(
                                "列内容",
                                new List<ValidatorAttribute> {
                                    new RequiredAttribute
                                    {
                                        ItemName=this.列名称
                                    },
                                    new MinLengthAttribute(18)
                                    {
                                        ItemName = this.列名称
                                    },
                                    new MaxLengthAttribute(18)
                                    {
                                        ItemName = this.列名称
                                    },
                                    new IDCardNOValidatedAttribute
                                    {
                                        ItemName = this.列名称
                                    }
                                });
                        }
                    case "工期":
                        {
                            return ValidateByValidators(
                                "列内容",
                                new List<ValidatorAttribute> {
                                    new RequiredAttribute
                                    {
                                        ItemName=this.列名称
                                    },
                                    new MaxLengthAttribute(250)
                                    {
                                        ItemName = this.列名称
                                    }
                                });
                        }
                    case "质量标准":
                        {
                            return ValidateByValidators(
                                "列内容",
                                new List<ValidatorAttribute> {
                                    new RequiredAttribute
                                    {
                                        ItemName=this.列名称
                                    },
                                    new MaxLengthAttribute(250)
                                    {
                                        ItemName = this.列名称
                                    }
                                });
                        }

                    default:
                        return ValidateByValidators(
                                "列内容",
                                new List<ValidatorAttribute> {
                                    new RequiredAttribute
                                    {
                                        ItemName=this.列名称
                                    }
                                });
                }
                
            }
            return string.Empty;
        }

        internal int SumErrorCount()
        {
            return SumValidateErrors(new List<string> { "列内容" });
        }
    }
}
