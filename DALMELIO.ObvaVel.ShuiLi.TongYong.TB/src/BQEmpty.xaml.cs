/*
 * Code-behind for the two empty-page views, BQEmpty and BQEmpty2, whose constructors only load
 * their XAML. BQViewerPageModel creates them and sets their page models.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Framework;
using Microsoft.Win32;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    public partial class BQEmpty
    {
        public BQEmpty()
        {
            InitializeComponent();
        }
    }
    public partial class BQEmpty2
    {
        public BQEmpty2()
        {
            InitializeComponent();
        }
    }
}
