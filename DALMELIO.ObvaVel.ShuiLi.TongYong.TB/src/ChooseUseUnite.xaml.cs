/*
 * Dialog that asks whether the bid is a consortium bid and writes the chosen radio value into the
 * project information of the data model. DataContext is the window itself, so the XAML binds to
 * TitleName and 是否联合体投标.
 */
using DALMELIO.Framework;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    /// <summary>
    /// ChooseUseUnite.xaml 的交互逻辑
    /// </summary>
    public partial class ChooseUseUnite : Window
    {
        /// <summary>
        /// 窗口标题
        /// </summary>
        public string TitleName { get; set; } = "选择联合体投标";

        /// <summary>
        /// 是否联合体投标
        /// </summary>
        [Required]
        public string 是否联合体投标 { get; set; } = "否";

        public ChooseUseUnite()
        {
            InitializeComponent();
            DataContext = this;
        }

        private void btn_OK_Click(object sender, RoutedEventArgs e)
        {
            // A null value means no option was picked, so the error box is shown and the window
            // stays open.
            if (rdoIsUnite.Value == null)
            {
                MessageBox.Show("您未选择！", "请选择", MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                return;
            }
            DataModel<Model>.GetInstance().项目信息.是否联合体投标 = rdoIsUnite.Value;
            this.Close();
        }
        private void TitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closing through this button reports false and writes nothing.
            this.DialogResult = false;
            Close();
        }
    }
}
