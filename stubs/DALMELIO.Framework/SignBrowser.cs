// Stand-in for the host framework's signing viewer (the signing device is not rebuilt): it shows the
// PDF and stamps a seal on the shown page.
using System;
using System.Windows.Controls;

namespace DALMELIO.Framework
{
    public class SignBrowser : UserControl
    {
        public void LoadFile(string file, bool isReadOnly) { throw new NotImplementedException(); }
        public void Close() { throw new NotImplementedException(); }
        public int GetSealCount(string file) { throw new NotImplementedException(); }
        public void PrintFile(string file) { throw new NotImplementedException(); }
    }
}
