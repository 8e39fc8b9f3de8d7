// Stand-in for the POS station utilities: this station's id from the POS data file.
using System;
using System.Globalization;
using System.Linq;
using POPsAPI;

namespace ZENMETOR.Util
{
    public static class clsUtil
    {
        public static int getposid()
        {
            return int.Parse(PosDatabase.Get(PosDatabase.Rows("PosSettings").FirstOrDefault(), "PosID"), CultureInfo.InvariantCulture);
        }
    }
}
