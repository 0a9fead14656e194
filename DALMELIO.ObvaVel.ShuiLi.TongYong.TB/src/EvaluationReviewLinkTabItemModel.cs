/*
 * Model of one tab: header text, the UserControl shown as its content and a visibility flag, with
 * each setter notifying only on change.
 */
using DALMELIO.Framework;
using System.Windows.Controls;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    public class EvaluationReviewLinkTabItemModel : WpfPageModel
    {
        private string? _header;
        public string? Header
        {
            get { return _header; }
            set
            {
                // Plain string equality is used, so a change in letter case counts as a new
                // header.
                if (string.Equals(_header, value))
                    return;

                _header = value;
                RaisePropertyChanged("Header");
            }
        }

        private UserControl? _content;
        public UserControl? Content
        {
            get { return _content; }
            set
            {
                if (object.Equals(_content, value))
                    return;

                _content = value;
                RaisePropertyChanged("Content");
            }
        }

        private bool _visible = true;
        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (_visible == value)
                    return;

                _visible = value;
                RaisePropertyChanged("Visible");
            }
        }

        /// <summary>
        /// Delegates to the content's DataContext when that is a WpfPageModel and returns 0
        /// otherwise. Content must be set before this is called. With an
        /// EvaluationReviewLinkTablePageModel as content, the result is 0.
        /// </summary>
        public override int SumErrorCount()
        {
            var pageModel = Content!.DataContext as WpfPageModel;
            if (pageModel == null) return 0;
            return pageModel.SumErrorCount();
        }
    }
}
