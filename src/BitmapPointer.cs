/*
 * Exposes the pixel bytes of a bitmap locked as 32-bit ARGB through an unsafe pointer, a byte
 * indexer and a per-pixel copy. Lock must come before any access and Unlock after it.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace PrisaVel
{
    public unsafe class BitmapPointer
    {
        private BitmapData bitmapData = null;
        private Bitmap Bitmap = null;
        private byte* bmpTop = null;

        private int m_Width = 0;
        private int m_Height = 0;
        private int m_Line = 0;
        private int m_Start = 0;

        public BitmapPointer()
        {
        }
        public BitmapPointer(Bitmap bmp)
        {
            Lock(bmp);
        }

        public int Width { get { return m_Width; } }

        public int Height { get { return m_Height; } }

        public int Line { get { return m_Line; } }

        public int Start { get { return m_Start; } }

        public byte* Pointer { get { return bmpTop; } }

        public void Lock(Bitmap bmp)
        {
            Bitmap = bmp;

            m_Width = bmp.Width;
            m_Height = bmp.Height;
            m_Line = m_Width * 4;
            // Each row is taken as four bytes per pixel, and Start is the byte offset of the
            // bottom row.
            m_Start = m_Line * (m_Height - 1);

            bitmapData = bmp.LockBits(new Rectangle(0, 0, m_Width, m_Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            bmpTop = (byte*)bitmapData.Scan0.ToPointer();
        }

        public void Unlock()
        {
            Bitmap.UnlockBits(bitmapData);
        }

        public byte this[int index]
        {
            set { bmpTop[index] = value; }
            get { return bmpTop[index]; }
        }

        /// <summary>
        /// Copies one pixel's four bytes into another locked bitmap, using byte offsets such as
        /// those from GetIndex.
        /// </summary>
        public void CopyColorTo(int From, BitmapPointer ToBp, int To)
        {
            ToBp[To]   = bmpTop[From];
            ToBp[To+1] = bmpTop[From + 1];
            ToBp[To+2] = bmpTop[From + 2];
            ToBp[To+3] = bmpTop[From + 3];
         }

        public int GetIndex(int x, int y)
        {
            // y counts upward from the bottom row: with width 10 and height 5, Start is 160, so
            // (2,1) gives 160 - 40 + 8 = 128, which is the fourth row from the top and the third
            // pixel.
            return Start - Line * y + x * 4;
        }
    }
}
