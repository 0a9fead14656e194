// Stand-in for the host workbench's solution service: a bid solution is a folder made from the
// module's solution template, its data saved as Data.xml there.
using System;

namespace DALMELIO.Framework
{
    public class SlnService
    {
        public Solution CurrentSln { get; set; }

        public void SaveSln()
        {
            throw new NotImplementedException();
        }
    }

    public class Solution
    {
        public string WorkDir { get; set; }

        public string SlnName { get; set; }

        public string FullName { get; set; }

        public GRegionModule Module { get; set; }

        public void SaveData()
        {
            throw new NotImplementedException();
        }
    }
}
