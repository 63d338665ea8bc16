/*
 * Plain data holder with public fields, filled in entirely by callers.
 */
using System.Drawing;

namespace PrisaVel
{
    public class PadItem
    {
        public int Num;
        public string Name;
        public Bitmap Icon;
        public Rectangle Rect;
    }
}
