/*
 * Holds one carousel entry: its prepared thumbnail bitmap plus source path, caption and data row.
 */
using System.Drawing;
using System.Data;

namespace PrisaVel
{
    public class ImageItem
    {
        public ImageItem()
        {
        }
        internal string FullPath = "";
        internal string Caption = "";
        internal DataRow DataRow = null;

        internal Bitmap Bitmap = null;
    }
}
