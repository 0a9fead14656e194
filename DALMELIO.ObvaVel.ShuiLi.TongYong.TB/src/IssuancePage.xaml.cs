using System.Windows;
using System.Windows.Controls;
using DALMELIO.Framework;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    /// <summary>
    /// IssuancePage.xaml 的交互逻辑
    /// </summary>
    public partial class IssuancePage : DALMELIO.Framework.Page
    {
        /// <summary>
        /// Code-behind for the generation dialog; it loads the XAML and its model.
        /// </summary>
        public IssuancePage()
        {
            InitializeComponent();
            DataContext = new IssuancePageModel();
        }

    }
}
