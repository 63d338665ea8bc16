/*
 * Animates a vertical slide. Each Curtain call draws bmp1 onto bmpBody at offset CurrentY, copies
 * rows of bmp1 into bmpBody through locked 32-bit ARGB buffers, and then advances CurrentY by
 * Step. The object keeps the bitmaps from construction and the frame position between calls, so
 * repeated calls produce successive frames in the same bmpBody, which is returned each time.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace PrisaVel
{
    public class ELRAFENCurtain
    {
        /// <summary>
        /// Row offset into bmp1 for the next frame; pixels are copied only while it is 0 or more.
        /// </summary>
        public int CurrentY = 0;
        /// <summary>
        /// Added to CurrentY after every frame; if left at 0, every frame is the same.
        /// </summary>
        public int Step;
        private Bitmap bmpBody;
        private Bitmap bmp1;
        private Bitmap bmp2;
          
        public ELRAFENCurtain(Bitmap bmpBody, Bitmap bmp1, Bitmap bmp2)
        {
            this.bmp1 = bmp1;
            this.bmp2 = bmp2;
            this.bmpBody = bmpBody;
        }

        public unsafe Bitmap Curtain()
        {
            Graphics gr = Graphics.FromImage(bmpBody);
            gr.DrawImage(bmp1, 0, CurrentY);
            gr.Dispose();

            int width1 = bmp1.Width;
            int height1 = bmp1.Height;
            // Row size in bytes. At 4 bytes per pixel, 32bpp ARGB rows carry no padding, so width
            // times 4 equals the stride.
            int stride1 = width1 * 4;
            int lastRow1 = stride1 * (height1 - 1);

            BitmapData bmdata1 = bmp1.LockBits(new Rectangle(0, 0, width1, height1), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            byte* scan1 = (byte*)bmdata1.Scan0.ToPointer();

            BitmapData bmdata2 = bmp2.LockBits(new Rectangle(0, 0, bmp2.Width, bmp2.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            byte* scan2 = (byte*)bmdata2.Scan0.ToPointer();

            int wid = bmpBody.Width;
            int hei = bmpBody.Height;
            int stride = wid * 4;
            int lastRow = stride * (hei - 1);
            BitmapData bmdata = bmpBody.LockBits(new Rectangle(0, 0, wid, hei), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            byte* scan0 = (byte*)bmdata.Scan0.ToPointer();

            for (int y = 0; y < bmpBody.Height; y++)
            {
                for (int x = 0; x < bmpBody.Width; x++)
                {
                    // Indexes from the last row upward, so y=0 writes the bottom row. Source rows
                    // are indexed the same way, which keeps the image upright. With bmpBody 100
                    // high, bmp1 300 high and CurrentY 50, y=0 copies bmp1 row 249 into body row
                    // 99.
                    int pos = lastRow - y * stride + x * 4;
                    // Rows past bmp1's end are not copied. With CurrentY 250 and bmp1 300 high,
                    // only y 0 to 49 are copied, and the other rows keep what DrawImage drew.
                    // Columns past bmp1's width are not copied either.
                    if (CurrentY >= 0 && CurrentY + y < height1 && x < width1)
                    {
                        int pos1 = lastRow1 - (CurrentY + y) * stride1 + x * 4;

                        scan0[pos] = scan1[pos1];
                        scan0[pos + 1] = scan1[pos1 + 1];
                        scan0[pos + 2] = scan1[pos1 + 2];
                        scan0[pos + 3] = scan1[pos1 + 3];
                    }

                }
            }

            bmp1.UnlockBits(bmdata1);
            bmp2.UnlockBits(bmdata2);
            bmpBody.UnlockBits(bmdata);

            CurrentY += Step;

            return bmpBody;
        }
    }
}
