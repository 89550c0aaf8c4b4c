/*
 * Converts a System.Drawing image to a COM picture by deriving from AxHost only to reach its
 * protected static converter; the private constructor blocks instances.
 */
using Microsoft.SqlServer.Management.Smo.RegSvrEnum;
using System.Windows.Forms;

namespace MireRex_SSMS_Tools_2012.SupportClasses
{
    public class IconConverter:AxHost
    {
        private IconConverter()
            : base(string.Empty)
        {
        }

        public static stdole.IPictureDisp GetIPictureDispFromImage(System.Drawing.Image image)
        {
            return (stdole.IPictureDisp)GetIPictureDispFromPicture(image);
        }
    }
}
