/*
 * Code-behind for a framework Page that only loads its XAML layout; it holds no logic of its own.
 */
using DALMELIO.Framework;
using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    /// <summary>
    /// EvaluationAbolishPage.xaml 的交互逻辑
    /// </summary>
    public partial class EvaluationAbolishPage : DALMELIO.Framework.Page
    {
        public EvaluationAbolishPage()
        {
            InitializeComponent();
        }
    }
}
