/*
 * Table model for one review step: it exposes the step and its 评审项 collection for binding and
 * reports no errors.
 */
using DALMELIO.Framework;
using System;
using System.Collections.ObjectModel;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    class EvaluationReviewLinkTablePageModel : WpfPageModel
    {
        private ObservableCollection<EvaluationReviewLinkItem> _dataSource;
        public ObservableCollection<EvaluationReviewLinkItem> DataSource
        {
            get { return _dataSource; }
            set
            {
                if (object.Equals(_dataSource, value))
                    return;

                _dataSource = value;
                RaisePropertyChanged("DataSource");
            }
        }

        private ScoresComposition _step;
        public ScoresComposition Step
        {
            get { return _step; }
            set
            {
                if (object.Equals(_step, value))
                    return;

                _step = value;
                RaisePropertyChanged("Step");
            }
        }

        /// <summary>
        /// step must not be null. DataSource is read from step.评审项 only here, so a later
        /// replacement of that property on the step does not reach the table.
        /// </summary>
        public EvaluationReviewLinkTablePageModel(ScoresComposition step)
        {
            DataSource = step.评审项;
            this.Step = step;
        }

        public override int SumErrorCount()
        {
            return 0;
        }
    }
}
