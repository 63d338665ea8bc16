/*
 * Shows thumbnails on a PictureBox in a cover-flow style: the focused item is drawn full size, the
 * others are squeezed to 30% width and tapered, and each move to a neighbour is animated over
 * MaxDrawStep frames. AddImage prepares each thumbnail with a fading reflection. Mouse drags and
 * Select set MX, whose sign picks the direction, and start a timer whose ticks call Draw.
 * DrawLikeiPod writes one frame's pixels straight into an off-screen bitmap, fades the caption,
 * advances DrawCount and, when a transition ends, moves CurrentIndex one step. The timer stops
 * only between transitions.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Data;

namespace PrisaVel
{
    public class ISOPiPod
    {
        /// <summary>
        /// Width fraction of every unfocused item; LeftPos moves by this fraction of an item width
        /// on each transition.
        /// </summary>
        private const float WidthRateIni = 0.3f;
        /// <summary>
        /// Height kept at the short edge of an unfocused item; the focused item grows from here to
        /// full height.
        /// </summary>
        private const float ShortSideRateIni = 0.7f;

        private PictureBox m_PicBox;
        private Rectangle m_DrawRect;

        private Timer timer1;
        private int CX;
        private int DownX;
        /// <summary>
        /// Signed movement: positive moves focus toward lower indices and negative toward higher
        /// ones, and its size sets how many ticks the animation runs. When it is zero, ticks do
        /// nothing.
        /// </summary>
        private int MX;
        private TimeSpan ts;
        private DateTime st;
        /// <summary>
        /// Drag speed in pixels per millisecond, measured from press to release.
        /// </summary>
        private double Speed;

        public List<ImageItem> Items = new List<ImageItem>();
        private Bitmap bmpImage = null;
        private Graphics m_gr = null;

        /// <summary>
        /// Horizontal pixel offset of the whole strip; it becomes negative as focus moves right.
        /// </summary>
        public float LeftPos = 0;
        public int Index = 0;


        public int TimerInterval = 10;
        public Color BackColor = Color.Black;
        /// <summary>
        /// Index of the item that Select is travelling to, or -1 when there is none.
        /// </summary>
        private int m_SelectIndex = -1;

        private bool IsMouseDown = false;

        /// <summary>
        /// Ticks since the animation started; it is compared with |MX|/5 to decide when the
        /// animation may stop.
        /// </summary>
        private int TimerCount = 0;
        //描画しているもの
        private int CurrentIndex = 3;
        /// <summary>
        /// Item whose caption fades in during the second half of a transition; it is set while that
        /// item's columns are drawn.
        /// </summary>
        private int NextIndex = 0;
        /// <summary>
        /// Direction of the current transition, +1 or -1.
        /// </summary>
        private int CurrentNext = 1;
        /// <summary>
        /// Signed count of whole steps taken; LeftPos snaps to -LeftIndex collapsed widths at the
        /// start of each transition.
        /// </summary>
        private int LeftIndex = 0;
        /// <summary>
        /// Frame within the current transition, from 0 to MaxDrawStep - 1; 0 means between
        /// transitions.
        /// </summary>
        private int DrawCount = 0;
        /// <summary>
        /// Frames per transition; copied from MaxDrawStepNext only when DrawCount is 0, so a
        /// running transition keeps its step size.
        /// </summary>
        private int MaxDrawStep = 20;
        private int MaxDrawStepNext = 20;
        /// <summary>
        /// Rows between the bottom of the back buffer and the bottom of each item, since rows are
        /// addressed upward from the bottom.
        /// </summary>
        private int TopPos = 40;

        /// <summary>
        /// Destination column written last, kept across items so that right-hand items stay beneath
        /// their left neighbours.
        /// </summary>
        private int LastX = 0;
        private int Count = 0;

        public ISOPiPod(PictureBox PicBox)
            : this(PicBox, new Rectangle(0,0,PicBox.Width,PicBox.Height))
        {
        }

        /// <summary>
        /// Hooks the mouse handlers and creates the back buffer at the box's size plus the timer;
        /// DrawRect is used only to place the caption.
        /// </summary>
        public ISOPiPod(PictureBox PicBox, Rectangle DrawRect)
        {
            m_PicBox = PicBox;
            m_DrawRect = DrawRect;

            m_PicBox.MouseDown += new MouseEventHandler(PicBox_MouseDown);
            m_PicBox.MouseMove += new MouseEventHandler(PicBox_MouseMove);
            m_PicBox.MouseUp += new MouseEventHandler(PicBox_MouseUp);

            bmpImage = new Bitmap(PicBox.Size.Width, PicBox.Size.Height);
            m_gr = Graphics.FromImage(bmpImage);
            timer1 = new Timer();
            timer1.Tick += new System.EventHandler(timer1_Tick);
        }

        /// <summary>
        /// Loads the file and builds the thumbnail from it, then disposes the loaded bitmap,
        /// because the item keeps its own copy drawn at 204 by 192.
        /// </summary>
        public ImageItem AddImage(string FullPath, string Caption,DataRow dr)
        {
            Bitmap bmp = new Bitmap(FullPath);
            ImageItem i = AddImage(bmp);
            bmp.Dispose();
            i.FullPath = FullPath;
            i.Caption = Caption;
            i.DataRow = dr;

            return i;
        }

        /// <summary>
        /// Builds a 204 by 192 thumbnail: the picture is stretched into the top 142 rows, and the
        /// bottom 50 rows become a mirrored reflection whose alpha falls off row by row.
        /// </summary>
        public ImageItem AddImage(Bitmap bmp)
        {
            ImageItem i = new ImageItem();
            i.Bitmap = new Bitmap(204, 192);
            Graphics gr = Graphics.FromImage(i.Bitmap);
            gr.Clear(BackColor);

            int Height = 50;
            gr.DrawImage(bmp, new Rectangle(0, 0, i.Bitmap.Width, i.Bitmap.Height - Height));
            gr.Dispose();
            float Rate = 192;

            float AlphaStep = 192f / Height;
            int C = 0;
            for (int y = i.Bitmap.Height - Height; y < i.Bitmap.Height; y++)
            {
                // Rate is truncated after each subtraction of 3.84, so the alpha goes 188, 184,
                // 180 and so on, reaching 0 after 48 rows, where the clamp holds it.
                Rate = (int)(Rate - AlphaStep);

                if (Rate < 0)
                {
                    Rate = 0;
                }

                for (int x = 0; x < i.Bitmap.Width; x++)
                {
                    // Row 142 - C walks upward from the reflection's top edge, so the picture is
                    // mirrored; the colour is kept and only the alpha is replaced.
                    Color col = i.Bitmap.GetPixel(x, i.Bitmap.Height - Height - C);
                    i.Bitmap.SetPixel(x, y, Color.FromArgb((byte)Rate, col.R, col.G, col.B));
                }
                C++;
            }
            Items.Add(i);

            return i;
        }

        /// <summary>
        /// Finds the first item whose caption equals Name and, if it isn't already focused,
        /// animates toward it one item per transition.
        /// </summary>
        public void Select(string Name)
        {
            m_SelectIndex = -1;
            for (int i = 0; i < Items.Count; i ++)
            {
                if (Items[i].Caption == Name)
                {
                    m_SelectIndex = i;
                    break;
                }
            }

            if (m_SelectIndex >= 0 && CurrentIndex != m_SelectIndex)
            {
                // A higher target needs a negative MX, which the tick handler turns into
                // CurrentNext = +1. A magnitude of 5 makes TimerCount pass |MX|/5 after one tick,
                // so stopping depends on reaching the target.
                if (CurrentIndex < m_SelectIndex)
                {
                    MX = -5;
                }
                else
                {
                    MX = 5;
                }

                // Frames per step are chosen by distance. Example: with 30 items and a distance of
                // 12, 30/3 = 10 is not above 12 and 12 is not under 5, so each step takes 7
                // frames.
                if (Items.Count / 3 > Math.Abs(CurrentIndex - m_SelectIndex))
                {
                    MaxDrawStepNext = 20;
                }
                else
                {
                    if (Math.Abs(CurrentIndex - m_SelectIndex) < 5)
                    {
                        MaxDrawStepNext = 30;
                    }
                    else
                    {
                        MaxDrawStepNext = 7;
                    }
                }

                timer1.Interval = TimerInterval;
                TimerCount = 0;
                timer1.Start();
                IsMouseDown = false;
            }
        }

        private void PicBox_MouseDown(object sender, MouseEventArgs e)
        {
            // Records the time and x of the press so that MouseUp can compute drag distance and
            // speed.
            IsMouseDown = true;
            st = DateTime.Now;

            CX = e.X;
            DownX = e.X;
            MX = 0;

            //モーメンタム停止
            if (timer1.Enabled)
                timer1.Stop();

        }

        private void PicBox_MouseMove(object sender, MouseEventArgs e)
        {
            // While the button is held, MX holds only the latest move delta; MouseUp replaces it
            // with the full drag distance.
            if (IsMouseDown)
            {
                MX = e.X - CX;
                CX = e.X;
            }
        }

        private void PicBox_MouseUp(object sender, MouseEventArgs e)
        {
            // MX becomes the total drag since the press. For example, 150 px over 300 ms gives
            // Speed 0.5, which falls through to 20 frames per step; a faster flick gets fewer
            // frames and a slow drag gets 30.
            MX = e.X - DownX;
            ts = DateTime.Now.Subtract(st);
            Speed = Math.Abs(MX / ts.TotalMilliseconds);

            MaxDrawStepNext = 20;
            if (Speed < 0.2)
            {
                MaxDrawStepNext = 30;
            }
            else if (Speed > 1)
            {
                MaxDrawStepNext = 7;
            }
            else if (Speed > 0.5)
            {
                MaxDrawStepNext = 10;
            }

            // Release always restarts the timer, even for a click without movement; MX is then 0
            // and the ticks draw nothing.
            timer1.Interval = TimerInterval;
            TimerCount = 0;
            timer1.Start();
            IsMouseDown = false;

        }

        /// <summary>
        /// Each tick with a nonzero MX draws one frame. Once TimerCount exceeds |MX|/5, the
        /// animation stops at the next boundary between transitions unless a Select target is still
        /// unreached, so a 100 px drag runs at least 21 ticks and then finishes the step in
        /// progress.
        /// </summary>
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            if (MX != 0)
            {
                TimerCount++;
                if (TimerCount > Math.Abs(MX) / 5)
                {
                    if (DrawCount == 0)
                    {
                        if (m_SelectIndex < 0 || m_SelectIndex == CurrentIndex)
                        {
                            timer1.Stop();
                            m_SelectIndex = -1;
                            return;
                        }
                    }
                }
                // Dragging right (positive MX) moves focus toward lower indices.
                CurrentNext = 1;
                if (MX > 0)
                    CurrentNext = -1;

                if (DrawCount == 0)
                {
                    MaxDrawStep = MaxDrawStepNext;
                }
                Draw();
            }
        }

        /// <summary>
        /// Grows the back buffer when the box becomes larger in either direction, then calls Draw,
        /// which advances the animation one frame unless it returns early; a smaller box keeps the
        /// existing buffer.
        /// </summary>
        public void Resize(Object sender, EventArgs e)
        {

            Size s = ((PictureBox)sender).Size;

            if (bmpImage.Width < s.Width || bmpImage.Height < s.Height)
            {
                bmpImage = new Bitmap(s.Width, s.Height);
                m_gr.Dispose();
                m_gr = Graphics.FromImage(bmpImage);

                Console.WriteLine(((PictureBox)sender).Name + " S " + ((PictureBox)sender).Size.Width);
                Draw();
            }

        }

        /// <summary>
        /// Renders the next animation frame.
        /// </summary>
        public void Draw()
        {
            DrawLikeiPod();
        }


        /// <summary>
        /// Draws the items unscaled, side by side from LeftPos at y = 10, and fills uncovered areas
        /// black. MX is made negative when the strip has moved past the left edge and positive when
        /// it ends before the right edge.
        /// </summary>
        public void DrawList()
        {
            //移動量計算
            if (LeftPos > 0 && MX > 0)
            {
                MX = MX * -1;
            }
            if (LeftPos > 0)
            {
                try
                {
                    m_gr.FillRectangle(Brushes.Black, new Rectangle(0, 0, (int)LeftPos, bmpImage.Height));
                }
                catch (Exception)
                {
                    return;
                }
            }
            int X = (int)LeftPos;
            bool NoFill = true;
            foreach (ImageItem i in Items)
            {
                //filter
                if (X + i.Bitmap.Width > 0)
                {
                    m_gr.DrawImage(i.Bitmap, new Point(X, 10));
                }
                X += i.Bitmap.Width;

                if (X > bmpImage.Width)
                {
                    NoFill = false;
                    break;
                }
            }

            if (NoFill)
            {
                m_gr.FillRectangle(Brushes.Black, new Rectangle(X, 0, bmpImage.Width - X, bmpImage.Height));
                if (MX < 0)
                    MX = MX * -1;
            }

            m_PicBox.Image = bmpImage;
        }

        /// <summary>
        /// Renders one frame of the move from CurrentIndex to CurrentIndex + CurrentNext: each
        /// item's pixels are copied column by column into the locked buffer, with width scaled by R
        /// and height by a per-column taper. It then draws the fading caption and advances
        /// DrawCount, and it returns without drawing when the move would pass either end.
        /// </summary>
        public void DrawLikeiPod()
        {
            //画像がなければ描かず、4枚に満たなければ最後の画像から始める
            if (Items.Count == 0)
                return;
            if (CurrentIndex >= Items.Count)
                CurrentIndex = Items.Count - 1;

            if (CurrentIndex <= 0 && CurrentNext < 0)
                return;

            if (CurrentIndex >= Items.Count - 1 && CurrentNext > 0)
                return;

            // X takes LeftPos before this frame's shift below, so the shift shows in the next
            // frame.
            int X = (int)LeftPos;
            bool NoFill = true;

            float WidthRate = WidthRateIni;
            float HeightRate = ShortSideRateIni;
            float R = WidthRate;
            LastX = 0;

            // Each frame moves the strip by one collapsed width divided by MaxDrawStep, e.g. 204 x
            // 0.3 = 61.2 px / 20 = 3.06 px. At DrawCount 0 the position is recomputed from
            // LeftIndex, so rounding does not build up; AddImage makes every item 204 wide.
            LeftPos = LeftPos - (CurrentNext * (Items[0].Bitmap.Width * WidthRateIni)) / MaxDrawStep;
            if (DrawCount == 0)
                LeftPos = -LeftIndex * (Items[0].Bitmap.Width * WidthRateIni);


            m_gr.Clear(BackColor);

            //描画位置
            int w, h, stride, lastRow;
            w = bmpImage.Width;
            h = bmpImage.Height;
            // Rows are taken as packed 4-byte pixels; lastRow is the offset of the bottom row, and
            // rows are addressed upward from it as in BitmapPointer.GetIndex.
            stride = w * 4;
            lastRow = stride * (h - 1);
            
            BitmapData drawData = bmpImage.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            unsafe
            {
                byte* drawPtr = (byte*)drawData.Scan0.ToPointer();

                for (int i = 0; i < Items.Count; i++)
                {
                    ImageItem srcbmp = Items[i];
                    //縮小倍率
                    R = WidthRate;
                    // Items lying wholly left of the view are skipped but still advance X by their
                    // collapsed width.
                    if ((X + srcbmp.Bitmap.Width) <= 0)
                    {
                        X += (int)(srcbmp.Bitmap.Width * R);
                        if (X > bmpImage.Width)
                        {
                            NoFill = false;
                            break;
                        }
                        continue;
                    }

                    int itemW, itemH, itemStride, itemLastRow;
                    itemW = srcbmp.Bitmap.Width;
                    itemH = srcbmp.Bitmap.Height;
                    itemStride = itemW * 4;
                    itemLastRow = itemStride * (itemH - 1);
                    // The source and the buffer are both addressed from their bottom row, so the
                    // picture is not flipped.
                    BitmapData mergedata = srcbmp.Bitmap.LockBits(new Rectangle(0, 0, itemW, itemH), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                    byte* mergeptr = (byte*)mergedata.Scan0.ToPointer();

                    HeightRate = ShortSideRateIni;
                    // The outgoing item shrinks from full height while the incoming one grows:
                    // with MaxDrawStep 20, the current item is 1.0 at DrawCount 0 and 0.715 at 19,
                    // and the next item is 0.715 at 0 and 1.0 at 19.
                    if (i == CurrentIndex)
                        HeightRate = ShortSideRateIni + ((WidthRateIni / MaxDrawStep) * (MaxDrawStep - DrawCount));
                    if (i == CurrentIndex + CurrentNext)
                        HeightRate = ShortSideRateIni + ((WidthRateIni / MaxDrawStep)* (DrawCount+1));

                    float NewHeight = (itemH * HeightRate);

                    // Vertical inset added per column toward one edge. For 192 high, 204 wide and
                    // HeightRate 0.7 it is (192 - 134.4) / 204 / 2 ≈ 0.141, so the far column is
                    // inset about 28.7 px at top and bottom, leaving about 70% of the height.
                    float NewHeightJ = (itemH - NewHeight) / itemW / 2;

                    //描画開始位置設定
                    int FromIndex = 0;
                    int ToIndex = 0;
                    int LastY = 0;

                    int Z1 = 0;
                    for (int xi = 0; xi < itemW; xi++)
                    {
                        float Y1 = 0;
                        float Y2 = itemH;
                        float YR = 1;
                        // On forward moves, items left of the current one taper toward their right
                        // edge and items beyond the next one taper toward their left; the current
                        // and next items take the animated width R and the sideways offset Z1.
                        if (CurrentNext > 0)
                        {
                            if (i < CurrentIndex)
                            {
                                Y1 = (NewHeightJ * xi);
                                Y2 = itemH - Y1 * 2;
                                YR = Y2 / itemH;
                            }
                            else if (i > CurrentIndex + 1)
                            {
                                Y1 = (NewHeightJ * (itemW - xi));
                                Y2 = itemH - Y1 * 2;
                                YR = Y2 / itemH;
                             }
                            else if (i == CurrentIndex)
                            {
                                // Z1 pushes the outgoing item left by 3 px per frame until halfway
                                // and then back: with 20 steps it goes 0, -3, ..., -27, then -30
                                // at frame 10, then -27 back down to -3.
                                Z1 = 0;
                                if (DrawCount < MaxDrawStep / 2)
                                {
                                    Z1 = -3 * DrawCount;
                                }
                                else
                                {
                                    Z1 = -3 * (MaxDrawStep - DrawCount);
                                }
                                // R falls from 1.0 at frame 0 toward 0.3 as 0.3 + 0.7/MaxDrawStep
                                // x (MaxDrawStep - DrawCount); the incoming item's R rises the
                                // same way using DrawCount + 1.
                                Y1 = (NewHeightJ * xi);
                                Y2 = itemH - Y1 * 2;
                                YR = Y2 / itemH;
                                //ステート選択
                                R = WidthRateIni + (ShortSideRateIni / MaxDrawStep) * (MaxDrawStep - DrawCount);
                            }
                            else if (i == CurrentIndex + 1)
                            {
                                // The incoming item is pushed right by the same amounts.
                                Z1 = 0;
                                if (DrawCount < MaxDrawStep / 2)
                                {
                                    Z1 = 3 * DrawCount;
                                }
                                else
                                {
                                    Z1 = 3 * (MaxDrawStep - DrawCount);
                                }

                                // Remembers the incoming item for the second half of the caption
                                // fade.
                                NextIndex = CurrentIndex + 1;

                                Y1 = (NewHeightJ * (itemW - xi));
                                Y2 = itemH - Y1 * 2;
                                YR = Y2 / itemH;
                                //ステート選択
                                R = WidthRateIni + (ShortSideRateIni / MaxDrawStep) * (DrawCount+1);
                            }
                        }
                        else
                        {
                            // Backward moves mirror this: CurrentIndex - 1 grows with a leftward
                            // offset, and the current item shrinks with a rightward one.
                            if (i < CurrentIndex - 1)
                            {
                                Y1 = (NewHeightJ * xi);
                                Y2 = itemH - Y1 * 2;
                                YR = Y2 / itemH;
                            }
                            else if (i > CurrentIndex)
                            {
                                Y1 = (NewHeightJ * (itemW - xi));
                                Y2 = itemH - Y1 * 2;
                                YR = Y2 / itemH;
                            }
                            else if (i == CurrentIndex - 1)
                            {
                                NextIndex = CurrentIndex - 1;
                                Z1 = 0;
                                if (DrawCount < MaxDrawStep / 2)
                                {
                                    Z1 = -3 * DrawCount;
                                }
                                else
                                {
                                    Z1 = -3 * (MaxDrawStep - DrawCount);
                                }
                                Y1 = (NewHeightJ * xi);
                                Y2 = itemH - Y1 * 2;
                                YR = Y2 / itemH;
                                //ステート選択
                                R = WidthRateIni + (ShortSideRateIni / MaxDrawStep) * (DrawCount + 1);
                            }
                            else if (i == CurrentIndex)
                            {
                                Z1 = 0;
                                if (DrawCount < MaxDrawStep / 2)
                                {
                                    Z1 = 3 * DrawCount;
                                }
                                else
                                {
                                    Z1 = 3 * (MaxDrawStep - DrawCount);
                                }
                                Y1 = (NewHeightJ * (itemW - xi));
                                Y2 = itemH - Y1 * 2;
                                YR = Y2 / itemH;
                                //ステート選択
                                R = WidthRateIni + (ShortSideRateIni / MaxDrawStep) * (MaxDrawStep - DrawCount);
                            }
                        }

                        for (int yi = 0; yi < itemH; yi++)
                        {
                            // Source row yi lands on buffer row yz, compressed by YR and raised by
                            // Y1 plus TopPos; when several source rows fall on one buffer row,
                            // only the first is copied.
                            int yz = (int)(Y1 + yi * YR) + TopPos;
 
                            if (LastY != yz)
                            {
                                // Columns are squeezed by R and shifted by Z1; when R < 1, several
                                // source columns land on one buffer column and the later ones
                                // overwrite.
                                int ZY = (int)(X + xi * R) + Z1;

                                ToIndex = lastRow - ((yz) * stride) + ZY * 4;
                                FromIndex = itemLastRow - (yi * itemStride) + xi * 4;
                                LastY = yz;

                                // For items right of the focus, a column that lands left of the
                                // last written column is skipped, so they stay behind the item
                                // before them; items on the left are drawn over their left
                                // neighbours instead.
                                if (LastX > ZY && CurrentIndex < i)
                                {
                                    break;
                                }
                                LastX = ZY;

                                //上→上
                                try
                                {
                                    // Writes are kept within the buffer's width and height.
                                    if (ZY >= 0 && ZY <w && yz < h)
                                    {
                                        drawPtr[ToIndex] = mergeptr[FromIndex];
                                        drawPtr[ToIndex + 1] = mergeptr[FromIndex + 1];
                                        drawPtr[ToIndex + 2] = mergeptr[FromIndex + 2];
                                        drawPtr[ToIndex + 3] = mergeptr[FromIndex + 3];
                                    }
                                }
                                catch (Exception)
                                {
                                    // An exception abandons the rest of this column.
                                    break;
                                }
                            }
                        }
                    }
                    // X advances by the item's scaled width, which is where the next item starts;
                    // once X passes the right edge, the remaining items are not drawn.
                    X += (int)(srcbmp.Bitmap.Width * R);
                    srcbmp.Bitmap.UnlockBits(mergedata);
                    if (X > bmpImage.Width)
                    {
                        NoFill = false;
                        break;
                    }
                }
            }
            bmpImage.UnlockBits(drawData);

            // Any area to the right of the last item drawn is filled black.
            if (NoFill)
            {
                m_gr.FillRectangle(Brushes.Black, new Rectangle(X, 0, bmpImage.Width - X, bmpImage.Height));
            }

           //text

            float Col = (255) / ((float)MaxDrawStep / 2);
            // The current caption fades to black over the first half of the transition and the
            // next caption rises from black over the second: with 20 steps Col is 25.5, giving
            // brightness 255 at frame 0, 26 at frame 9, 0 at frame 10 and 229 at frame 19.
            float PreCol = 255;
            string Text = "";
            if (DrawCount < MaxDrawStep / 2)
            {
                PreCol = 255 - (int)(Col * DrawCount);
                Text = Items[CurrentIndex].Caption;
            }
            else
            {
                PreCol = (int)(Col * (DrawCount - MaxDrawStep / 2));
                Text = Items[NextIndex].Caption;
            }
            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;
            Font fntText = new Font("MS UI Gothic", 11.5f);
            Brush brText = new SolidBrush(Color.FromArgb(255, (int)(PreCol), (int)(PreCol), (int)(PreCol)));
            // The caption is centred in an 80 px band that starts 70 px above the bottom of
            // DrawRect.
            m_gr.DrawString(Text, fntText,
                                         brText,
                                         new RectangleF(0, m_DrawRect.Height-70, m_DrawRect.Width, 80), sf);
            fntText.Dispose(); brText.Dispose(); sf.Dispose();
 
           Count++;
            // DrawCount wraps to 0 after MaxDrawStep frames; the wrap completes the transition by
            // moving LeftIndex and CurrentIndex one step, with CurrentIndex clamped to the list.
            DrawCount++;
            DrawCount = DrawCount % MaxDrawStep;
            if (DrawCount == 0)
            {
                LeftIndex += CurrentNext;
                CurrentIndex += CurrentNext;
                if (CurrentIndex < 0)
                    CurrentIndex = 0;
                if ((CurrentIndex >= Items.Count))
                    CurrentIndex = Items.Count - 1;
             }

            // Assigning the buffer to the PictureBox displays the frame.
            m_PicBox.Image = bmpImage;
        }

    }
}
