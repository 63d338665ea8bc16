/*
 * Renders one frame of a horizontal 3D turn between two bitmaps by resampling columns straight
 * into locked 32bpp pixel memory. For frame step of count, the first image fills the left
 * step/count of the output and the second fills the rest. Each face is full height at the seam,
 * narrows linearly toward its outer edge and is centered vertically. The output bitmap is kept
 * between calls and reallocated only when it is missing or the first image's size changes, so each
 * returned frame is overwritten by the next call.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace PrisaVel
{
    public class ELRAFENRollH3D
    {
        /// <summary>
        /// Fraction of the height a face keeps at its outer edge while it is edge-on; 0.5 halves
        /// it.
        /// </summary>
        public float ShortLongRate = 0.5f;

        internal Bitmap bmp1st;
        internal Bitmap bmp2nd;
        Bitmap bmpDraw = null;
        Graphics grDraw;

        unsafe public Bitmap Roll(int step, int count, Bitmap Bitmap1st, Bitmap Bitmap2nd)
        {
            bmp1st = Bitmap1st;
            bmp2nd = Bitmap2nd;

            if (bmpDraw == null || bmpDraw.Size != bmp1st.Size)
            {
                bmpDraw = new Bitmap(bmp1st.Width, bmp1st.Height);
                grDraw = Graphics.FromImage(bmpDraw);
            }

            int w4_1st = bmp1st.Width * 4;
            int w1st = bmp1st.Width;
            int h1st = bmp1st.Height;
            int w4_2nd = bmp2nd.Width * 4;
            int w2nd = bmp2nd.Width;
            int h2nd = bmpDraw.Height;
            int w4_draw = bmp1st.Width * 4;
            int wdraw = bmpDraw.Width;

            // Example with width and height 100, step 1 of 4 and rate 0.5: the first face is 25
            // columns wide and reads every 4th source column. Its left edge is 62.5 high and grows
            // 1.5 per column, reaching 100 at the seam.
            float w1stline = w1st * ((float)step / count);
            float w1stlineW = w1st / w1stline;
            float h1stline = h1st * ShortLongRate + (h1st - h1st * ShortLongRate) * ((float)step / count);
            float h1stlineH = (h1st - h1stline) / w1stline;

            // For the same frame the second face is 75 wide and reads 1.33 source columns per
            // output column. It falls from 100 at the seam to 87.5 at the right edge.
            float w2ndline = w2nd * ((float)(count - step) / count);
            float w2ndlineW = w2nd / w2ndline;
            float h2ndline = h2nd * ShortLongRate + (h2nd - h2nd * ShortLongRate) * ((float)(count - step) / count);
            float h2ndlineH = (h2nd - h2ndline) / w2ndline;

            // At step 0 this is 0, so no column reads the first image and its infinite column
            // ratio is never used.
            int wline = (int)(wdraw * ((float)step / count));

            // The last column and the last row, which the loops skip, keep this black.
            grDraw.Clear(Color.Black);

            //2つ目の画像を先にロックする。フレームより高さが足りなければ、どの画像もロックしないうちに例外となる
            BitmapData B2 = bmp2nd.LockBits(new Rectangle(0, 0, w2nd, h2nd), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            BitmapData B1 = bmp1st.LockBits(new Rectangle(0, 0, w1st, h1st), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            BitmapData BD = bmpDraw.LockBits(new Rectangle(0, 0, wdraw, bmpDraw.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

            try
            {
                byte* pScan1st = (byte*)B1.Scan0.ToPointer();
                byte* pScan2nd = (byte*)B2.Scan0.ToPointer();
                byte* pDraw = (byte*)BD.Scan0.ToPointer();

                for (int x = 0; x < wdraw - 1; x++)	//最初のサムネイル列
                {
                    if (wline > x)
                    {
                        float hmove = (h1stline + h1stlineH * x) / h1st;
                        int ymove = (int)(h1st / 2 - h1stline / 2f - h1stlineH * x / 2f);
                        for (int y = 0; y < h1st - 1; y++)
                        {
                            // Rows are addressed as Width×4 bytes, matching four bytes per pixel
                            // in the locked format. The source column is x scaled by the column
                            // ratio. The target row is the source row scaled by hmove and shifted
                            // by ymove to center the face.
                            int nP1st = y * w4_1st + (int)(w1stlineW * x) * 4;
                            int nPdraw = (ymove + (int)(y * hmove)) * w4_draw + x * 4;
                            pDraw[nPdraw + 0] = pScan1st[nP1st + 0];
                            pDraw[nPdraw + 1] = pScan1st[nP1st + 1];
                            pDraw[nPdraw + 2] = pScan1st[nP1st + 2];
                            pDraw[nPdraw + 3] = pScan1st[nP1st + 3];
                        }
                    }
                    else                     //2つ目ののサムネイル列
                    {
                        int xx = x - wline;
                        float hmove = (h2ndline + h2ndlineH * (w2ndline - xx)) / h2nd;
                        int ymove = (int)(h2ndlineH * xx / 2f);
                        for (int y = 0; y < h2nd - 1; y++)
                        {
                            int nP2nd = y * w4_1st + (int)(w2ndlineW * xx) * 4;
                            int nPdraw = (ymove + (int)(y * hmove)) * w4_draw + x * 4;
                            pDraw[nPdraw + 0] = pScan2nd[nP2nd + 0];
                            pDraw[nPdraw + 1] = pScan2nd[nP2nd + 1];
                            pDraw[nPdraw + 2] = pScan2nd[nP2nd + 2];
                            pDraw[nPdraw + 3] = pScan2nd[nP2nd + 3];
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A failure during the copy is only written to the console. The partly drawn frame
                // is still returned after finally unlocks all three bitmaps.
                Console.WriteLine(e.Message);
            }
            finally
            {
                bmp1st.UnlockBits(B1);
                bmp2nd.UnlockBits(B2);
                bmpDraw.UnlockBits(BD);
            }

            return bmpDraw;
        }

    }
}
