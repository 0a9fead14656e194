/*
 * Defines the bindable records behind the evaluation pages. ScoresComposition describes one review
 * step with its flags, scores and a nested collection of EvaluationReviewLinkItem entries, and
 * EvaluationAbolishItem holds a numbered clause text. Every setter follows one pattern: compare
 * with the stored value (ordinal for strings, == for bool and decimal, reference Equals for the
 * collection), return early when equal, otherwise store it and raise that property's own change
 * notification through NotifyModel. No property notifies another, so related values such as 是否技术标
 * and m是否技术标 are kept independently.
 */
using System;
using System.Collections.ObjectModel;
using DALMELIO.Framework;
using System.Windows;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    /// <summary>
    /// 评分构成类
    /// </summary>
    public class ScoresComposition : NotifyModel
    {
        /// <summary>
        /// Until set, strings here start as null, these bools as false and decimals as 0. The three
        /// edit flags declared further down are the exception.
        /// </summary>
        private string _index;
        private string _stepName;
        private bool _isQualified;
        private bool _isTechnical;
        private bool _isBidPrice;
        private decimal _score;
        private string _isTechnicalText;
        private string _reviewType;
        private string _isHidden;
        private decimal _weightCoefficient;
        private decimal _totalScore;
        private ObservableCollection<EvaluationReviewLinkItem> _reviewItems;

        public string 序号
        {
            get { return _index; }
            set
            {
                if (string.Equals(_index, value, StringComparison.Ordinal)) return;
                _index = value;
                RaisePropertyChanged("序号");
            }
        }

        public string 评审步骤名称
        {
            get { return _stepName; }
            set
            {
                if (string.Equals(_stepName, value, StringComparison.Ordinal)) return;
                _stepName = value;
                RaisePropertyChanged("评审步骤名称");
            }
        }

        public bool 是否合格制
        {
            get { return _isQualified; }
            set
            {
                if (_isQualified == value) return;
                _isQualified = value;
                RaisePropertyChanged("是否合格制");
            }
        }

        public bool 是否技术标
        {
            get { return _isTechnical; }
            set
            {
                if (_isTechnical == value) return;
                _isTechnical = value;
                RaisePropertyChanged("是否技术标");
            }
        }

        public bool 是否投标报价
        {
            get { return _isBidPrice; }
            set
            {
                if (_isBidPrice == value) return;
                _isBidPrice = value;
                RaisePropertyChanged("是否投标报价");
            }
        }
        public decimal 分值
        {
            get { return _score; }
            set
            {
                // Decimal == ignores scale, so changing 10m to 10.00m counts as equal. Nothing is
                // raised and the stored scale stays as it was.
                if (_score == value) return;
                _score = value;
                RaisePropertyChanged("分值");
            }
        }

        /// <summary>
        /// This text form is kept apart from the bool 是否技术标. Setting either one leaves the other
        /// unchanged.
        /// </summary>
        public string m是否技术标
        {
            get { return _isTechnicalText; }
            set
            {
                if (string.Equals(_isTechnicalText, value, StringComparison.Ordinal)) return;
                _isTechnicalText = value;
                RaisePropertyChanged("m是否技术标");
            }
        }

        public string 评审类型
        {
            get { return _reviewType; }
            set
            {
                if (string.Equals(_reviewType, value, StringComparison.Ordinal)) return;
                _reviewType = value;
                RaisePropertyChanged("评审类型");
            }
        }

        public string 是否暗标
        {
            get { return _isHidden; }
            set
            {
                if (string.Equals(_isHidden, value, StringComparison.Ordinal)) return;
                _isHidden = value;
                RaisePropertyChanged("是否暗标");
            }
        }

        /// <summary>
        /// 权重系数 and 总分数 are stored independently. Nothing in this class computes 总分数 from 分值 or
        /// 权重系数.
        /// </summary>
        public decimal 权重系数
        {
            get { return _weightCoefficient; }
            set
            {
                if (_weightCoefficient == value) return;
                _weightCoefficient = value;
                RaisePropertyChanged("权重系数");
            }
        }

        public decimal 总分数
        {
            get { return _totalScore; }
            set
            {
                if (_totalScore == value) return;
                _totalScore = value;
                RaisePropertyChanged("总分数");
            }
        }

        /// <summary>
        /// Backed by _scoreIsEditable, which is initialized to true further down, so a new step
        /// allows score editing until this is set otherwise.
        /// </summary>
        public bool 分值IsEditable
        {
            get { return _scoreIsEditable; }
            set
            {
                if (_scoreIsEditable == value) return;
                _scoreIsEditable = value;
                RaisePropertyChanged("分值IsEditable");
            }
        }

        public bool CanDelete
        {
            get { return _canDelete; }
            set
            {
                if (_canDelete == value) return;
                _canDelete = value;
                RaisePropertyChanged("CanDelete");
            }
        }

        public bool IsEditable
        {
            get { return _isEditable; }
            set
            {
                if (_isEditable == value) return;
                _isEditable = value;
                RaisePropertyChanged("IsEditable");
            }
        }

        /// <summary>
        /// Field initializers run before any constructor body, so every new ScoresComposition
        /// starts editable, deletable and with an editable score.
        /// </summary>
        private bool _scoreIsEditable = true;
        private bool _canDelete = true;
        private bool _isEditable = true;
        public ObservableCollection<EvaluationReviewLinkItem> 评审项
        {
            get { return _reviewItems; }
            set
            {
                // Replacing the collection notifies 评审项. Adding or removing items is reported by
                // the collection itself, not by this property.
                if (Equals(_reviewItems, value)) return;
                _reviewItems = value;
                RaisePropertyChanged("评审项");
            }
        }
    }

    /// <summary>
    /// 评审项类
    /// </summary>
    public class EvaluationReviewLinkItem : NotifyModel
    {
        /// <summary>
        /// Unlike in ScoresComposition, _分值IsEditable has no initializer, so a new item's score
        /// starts read-only (false) until the flag is set.
        /// </summary>
        private string _序号;
        private string _编号;
        private string _parentid;
        private string _评审因素;
        private string _评审标准;
        private decimal _分值;
        private bool _分值IsEditable;

        public string 序号
        {
            get { return _序号; }
            set
            {
                if (string.Equals(_序号, value, StringComparison.Ordinal)) return;
                _序号 = value;
                RaisePropertyChanged("序号");
            }
        }

        public string 编号
        {
            get { return _编号; }
            set
            {
                if (string.Equals(_编号, value, StringComparison.Ordinal)) return;
                _编号 = value;
                RaisePropertyChanged("编号");
            }
        }

        /// <summary>
        /// Stored as plain text. Nothing here checks that it matches another item's 编号.
        /// </summary>
        public string 父级编号
        {
            get { return _parentid; }
            set
            {
                if (string.Equals(_parentid, value, StringComparison.Ordinal)) return;
                _parentid = value;
                RaisePropertyChanged("父级编号");
            }
        }

        public string 评审因素
        {
            get { return _评审因素; }
            set
            {
                if (string.Equals(_评审因素, value, StringComparison.Ordinal)) return;
                _评审因素 = value;
                RaisePropertyChanged("评审因素");
            }
        }
        public string 评审标准
        {
            get { return _评审标准; }
            set
            {
                if (string.Equals(_评审标准, value, StringComparison.Ordinal)) return;
                _评审标准 = value;
                RaisePropertyChanged("评审标准");
            }
        }
        public decimal 分值
        {
            get { return _分值; }
            set
            {
                if (_分值 == value) return;
                _分值 = value;
                RaisePropertyChanged("分值");
            }
        }
        public bool 分值IsEditable
        {
            get { return _分值IsEditable; }
            set
            {
                if (_分值IsEditable == value) return;
                _分值IsEditable = value;
                RaisePropertyChanged("分值IsEditable");
            }
        }
    }

    /// <summary>
    /// 评审废标不足分条款类
    /// </summary>
    public class EvaluationAbolishItem : NotifyModel
    {
        private string _index;
        private string _invalidityClause;

        /// <summary>
        /// Assigning the same text, or null over null, raises nothing, as with the other string
        /// properties.
        /// </summary>
        public string 序号
        {
            get { return _index; }
            set
            {
                if (string.Equals(_index, value, StringComparison.Ordinal)) return;
                _index = value;
                RaisePropertyChanged("序号");
            }
        }

        public string 无效标条款内容
        {
            get { return _invalidityClause; }
            set
            {
                if (string.Equals(_invalidityClause, value, StringComparison.Ordinal)) return;
                _invalidityClause = value;
                RaisePropertyChanged("无效标条款内容");
            }
        }
    }
}
