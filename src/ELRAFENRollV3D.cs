/*
 * Builds one frame of a vertical roll between two images. The first image is squeezed into the top
 * band of the frame and the second into the bottom band, and each row is narrowed toward the outer
 * edge to suggest perspective. step/count sets progress: the seam between the bands lies at output
 * height times step/count. The output bitmap is created on the first call with the first image's
 * size, and again whenever that size changes; otherwise it is reused, so calls return the same
 * instance and overwrite its pixels. Pixels are copied through unsafe pointers into buffers locked
 * as 32-bit ARGB.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace PrisaVel
{
    public class ELRAFENRollV3D
    {
        internal Bitmap bmp1st;
        internal Bitmap bmp2nd;

        /// <summary>
        /// Created on the first call and again when the first image's size changes, so each frame
        /// has the size of the first image passed with it.
        /// </summary>
        private Bitmap bmpDraw;
        private Graphics grDraw;

        /// <summary>
        /// Bitmap 이미지를 회전시키면서 두개의 이미지를 혼합시킨다.
        /// </summary>
        /// <param name="step">회전 단계</param>
        /// <param name="count">회전 단계의 수</param>
        /// <param name="Bitmap1st">회전 단계에 따라 전면으로 보이게 될 이미지</param>
        /// <param name="Bitmap2nd">회전 단계에 따라 후면으로 사라지게 될 이미지</param>
        /// <returns>회전시킨 Bitmap 이미지</returns>
        public unsafe Bitmap Roll(int step, int count, Bitmap Bitmap1st, Bitmap Bitmap2nd)
        {
            this.bmp1st = Bitmap1st;
            this.bmp2nd = Bitmap2nd;

            if (this.bmpDraw == null || this.bmpDraw.Size != this.bmp1st.Size)
            {
                this.bmpDraw = new Bitmap(this.bmp1st.Width, this.bmp1st.Height);
                this.grDraw = Graphics.FromImage(this.bmpDraw);
            }

            BitmapData bmpData1st;
            BitmapData bmpData2nd;
            BitmapData bmpDataDraw;

            #region << Variable >>

            // At 32 bits per pixel a row needs no padding, so its length in bytes is the width
            // times 4.
            int Stride1 = this.bmp1st.Width * 4;

            int bmp1W = this.bmp1st.Width;
            int bmp1H = this.bmp1st.Height;

            int Stride2 = this.bmp2nd.Width * 4;

            int bmp2W = this.bmp2nd.Width;
            int bmp2H = this.bmpDraw.Height;

            int StrideDraw = this.bmp1st.Width * 4;

            int bmpDrawW = this.bmpDraw.Width;
            int bmpDrawH = this.bmpDraw.Height;

            // HeightClosed is the number of output rows taken by the first image, and
            // HeightClosedOneStep is the number of source rows per output row. For example, with
            // height 200 and step 1 of 4, 50 rows are used and output row 10 reads source row 40.
            // At step 0 the division gives float infinity, but the top band is then empty and is
            // never sampled.
            float HeightClosed = bmp1H * ((float)step / count);
            float HeightClosedOneStep = bmp1H / HeightClosed;

            // The top row of the first image's band is wTmpClosed wide, and each lower row grows
            // by wClosedOneStep, reaching full width at the seam. For example, width 400,
            // ShortLongRate 0.5, step 1 of 4: 200 + 200 × 0.25 = 250, growing 150 / 50 = 3 per
            // row. ShortLongRate is the narrow edge's fraction of full width at the start of a
            // band's travel.
            float wTmpClosed = bmp1W * this.ShortLongRate + (bmp1W - bmp1W * this.ShortLongRate) * ((float)step / count);
            float wClosedOneStep = (bmp1W - wTmpClosed) / HeightClosed;

            // This mirrors the first image's band for the second image, using the remaining share
            // (count-step)/count. The widths run the other way, from full width at the seam to
            // wTmpOpened at the bottom. At step equal to count the band is empty and the infinite
            // ratios are never used.
            float HeightOpened = bmpDrawH * (float)(count - step) / count;
            float HeightOpenedOneStep = bmpDrawH / HeightOpened;

            float wTmpOpened = bmp2W * this.ShortLongRate + (bmp2W - bmp2W * this.ShortLongRate) * ((float)(count - step) / count);
            float wOpenedOneStep = (bmp2W - wTmpOpened) / HeightOpened;

            // Output rows above this index come from the first image, and the rest from the
            // second.
            int StartYClosed = (int)(bmpDrawH * ((float)step / count));

            #endregion

            // Pixels that no scaled row reaches keep this black fill.
            this.grDraw.Clear(Color.Black);

            // The second image is locked first, so one shorter than the frame is refused before
            // any image is locked.
            bmpData2nd = this.bmp2nd.LockBits(new Rectangle(0, 0, this.bmp2nd.Width, bmp2H),
                ImageLockMode.ReadOnly,
                PixelFormat.Format32bppArgb);

            bmpData1st = this.bmp1st.LockBits(new Rectangle(0, 0, this.bmp1st.Width, this.bmp1st.Height),
                ImageLockMode.ReadOnly,
                PixelFormat.Format32bppArgb);

            bmpDataDraw = this.bmpDraw.LockBits(new Rectangle(0, 0, bmpDrawW, bmpDrawH),
                ImageLockMode.ReadWrite,
                PixelFormat.Format32bppArgb);

            try
            {
                byte* ptr1st = (byte*)bmpData1st.Scan0.ToPointer();
                byte* ptr2nd = (byte*)bmpData2nd.Scan0.ToPointer();
                byte* ptrDraw = (byte*)bmpDataDraw.Scan0.ToPointer();

                // Each output row samples one source row and scales it horizontally. When the
                // scale is below 1, several source pixels land on the same output pixel and the
                // last one written wins.
                for (int i = 0; i < bmpDrawH - 1; i++)
                {
                    if (StartYClosed > i)
                    {
                        #region << Close >>

                        float wTmpWidth = (wTmpClosed + wClosedOneStep * i) / bmp1W;
                        // Centres the row: half the full width minus half this row's width.
                        int StartXClosed = (int)(bmp1W / 2 - (wTmpClosed / 2.0f) - ((wClosedOneStep * i) / 2.0f));
                        for (int j = 0; j < bmp1W - 1; j++)
                        {
                            int bmp1st_Start = (int)(HeightClosedOneStep * i) * Stride1 + j * 4;

                            // Source pixel j goes to the row start plus j times the row's scale
                            // factor, truncated; all four bytes are copied, so channel order does
                            // not matter.
                            int bmpDraw_X = i * StrideDraw + ((StartXClosed + ((int)(j * wTmpWidth))) * 4);
                            ptrDraw[bmpDraw_X] = ptr1st[bmp1st_Start];
                            ptrDraw[bmpDraw_X + 1] = ptr1st[bmp1st_Start + 1];
                            ptrDraw[bmpDraw_X + 2] = ptr1st[bmp1st_Start + 2];
                            ptrDraw[bmpDraw_X + 3] = ptr1st[bmp1st_Start + 3];
                        }
                        #endregion
                    }
                    else
                    {
                        #region << Open >>
                        int Idx = i - StartYClosed;
                        // Idx counts rows below the seam, so the width term HeightOpened-Idx is
                        // largest at the seam, giving full width, and shrinks toward the bottom.
                        float wTmpWidth = (wTmpOpened + wOpenedOneStep * (HeightOpened - Idx)) / bmp2W;
                        // Half of the width lost so far, which keeps the narrowing row centred.
                        int StartXOpened = (int)(wOpenedOneStep * Idx / 2.0f);
                        for (int j = 0; j < bmp2W - 1; j++)
                        {
                            int bmp2nd_Start = (int)(HeightOpenedOneStep * Idx) * Stride2 + j * 4;

                            int bmpDraw_X = i * StrideDraw + ((StartXOpened + ((int)(j * wTmpWidth))) * 4);
                            ptrDraw[bmpDraw_X] = ptr2nd[bmp2nd_Start];
                            ptrDraw[bmpDraw_X + 1] = ptr2nd[bmp2nd_Start + 1];
                            ptrDraw[bmpDraw_X + 2] = ptr2nd[bmp2nd_Start + 2];
                            ptrDraw[bmpDraw_X + 3] = ptr2nd[bmp2nd_Start + 3];
                        }
                        #endregion
                    }
                }

            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            finally
            {
                // Unlocking in finally leaves all three bitmaps usable even when copying throws;
                // the exception is only written to the console, and the partly drawn frame is
                // still returned.
                this.bmp1st.UnlockBits(bmpData1st);
                this.bmp2nd.UnlockBits(bmpData2nd);
                this.bmpDraw.UnlockBits(bmpDataDraw);
            }

            return this.bmpDraw;
        }

        /// <summary>
        /// ShortLongRate * 100 Percent 만큼 회전 (Default 0.(50 Percent))
        /// </summary>
        public float ShortLongRate = 0.5f;
    }
}
