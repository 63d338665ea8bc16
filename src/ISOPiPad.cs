/*
 * Draws pages of icon items on a PictureBox and lets the user change page by dragging sideways or
 * through Roll and Curtain transitions. Mouse handlers set DrawLeft and invalidate, and the Paint
 * handler draws the current page plus, while dragged, the neighbouring one. On release timer1
 * steps DrawLeft back to zero or past the draw width, which moves CurrentPage and raises
 * PageChanged. Roll and Curtain render both pages onto copies of bmpBack, so BackgloundImage must
 * be set first, and animate them on timerRoll while InSwap blocks normal painting. SetMenuPosition
 * sets the item rectangles that drawing and hit tests read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace PrisaVel
{
   public class ISOPiPad
   {
      /// <summary>
      /// Chooses which animation timerRoll_Tick advances: Roll sets Swap, Curtain sets Curtain.
      /// </summary>
      private enum SwapModes { Swap, Curtain }

      public delegate void PageChangedClickEventHandler(int CurrentPage);
      /// <summary>
      /// Raised by timer1_Tick once the offset passes a full page width, carrying the clamped
      /// index, which can equal the old one at either end.
      /// </summary>
      public event PageChangedClickEventHandler PageChanged;

      /// <summary>
      /// Contain fires on every MouseMove while no press is active, once per item under the cursor;
      /// Click fires from MouseDown only while timer1 is idle.
      /// </summary>
      public delegate void ContainEventHandler(PadItem pi, int Page);
      public event ContainEventHandler Contain;   //マウスカーソルがパッドアイテムに含まれていたらイベントを発生 
      public event ContainEventHandler Click;   //マウスカーソルがパッドアイテムに含まれていたらイベントを発生 

      public Point Position = new Point(0, 0);
      public ISOPiPad(PictureBox PicBox, Size Distance)
         : this(PicBox, new Rectangle(0, 0, PicBox.Width, PicBox.Height), Distance)
      {
      }

      /// <summary>
      /// Background scaled to the PictureBox with rounded corners; Roll and Curtain copy it and
      /// restore it as the Image when they finish.
      /// </summary>
      Bitmap bmpBack;
      PictureBox m_PicBox = null;
      Size m_Distance;
      Rectangle m_DrawRect;
      Timer timer1, timerRoll, timerSelect;
      List<PadPage> m_Page = new List<PadPage>();

      Font fntTitle;
      Brush brTitle;

      /// <summary>
      /// mx and my hold the press point; cx holds the last X, used when a drag starts while timer1
      /// is still moving the page.
      /// </summary>
      int mx = 0, my = 0, cx = 0;

      PadItem SelectedItem = null;
      /// <summary>
      /// SelectedWait counts timerSelect ticks; SelectedSize is SelectedWait minus SelectedStart,
      /// and only a positive value makes Draw enlarge SelectedItem.
      /// </summary>
      int SelectedWait = 0, SelectedSize = 0;
      public int SelectedStart = 20;
      public int SelectedWaitMax = 20;

      public int PageMaxItem = 14;         //１ページ当たりの最大アイテム数

      /// <summary>
      /// Releasing with the offset at least this many pixels from zero carries on to the
      /// neighbouring page; below it the page springs back.
      /// </summary>
      public int ScrollStartMin = 100;     //スクロール最低量

      int CurrentPage = 0;
      string m_BackImagePath = "";
      Color m_BackColor = Color.Black;

      /// <summary>
      /// StepValue is the pixels timer1 moves per tick; Step carries the current sign.
      /// </summary>
      int StepValue = 20;
      int Step = 10;
      bool IsMDown = false;
      /// <summary>
      /// Negative DrawLeft reveals the next page at the right, positive the previous page at the
      /// left.
      /// </summary>
      int DrawLeft = 0;

      ISOPiPad.SwapModes SwapMode = ISOPiPad.SwapModes.Swap;
      Bitmap bmpIn, bmpNew, bmpBody;
      /// <summary>
      /// True while a Roll or Curtain frame is the PictureBox Image.
      /// </summary>
      bool InSwap = false;
      /// <summary>
      /// CurAngle runs between 0 and 90 degrees in AngleStep increments; m_NewPage becomes
      /// CurrentPage when a transition ends; CurrentY is the curtain offset.
      /// </summary>
      int CurAngle = 0;
      int AngleStep = 3;
      int m_NewPage;
      public int CurrentY = 0;
      public int CurtainStep;

      /// <summary>
      /// The timers are created stopped and get their intervals when started.
      /// </summary>
      public ISOPiPad(PictureBox PicBox, Rectangle DrawRect, Size Distance)
      {
         PicBox.BackColor = m_BackColor;
         m_PicBox = PicBox;
         m_Distance = Distance;
         m_DrawRect = DrawRect;
         fntTitle = new Font("MS UI Gothic", 9f);
         brTitle = new SolidBrush(Color.White);
         m_PicBox.MouseDown += new MouseEventHandler(m_PicBox_MouseDown);
         m_PicBox.MouseMove += new MouseEventHandler(m_PicBox_MouseMove);
         m_PicBox.MouseUp += new MouseEventHandler(m_PicBox_MouseUp);
         m_PicBox.MouseLeave += new EventHandler(m_PicBox_MouseLeave);
         m_PicBox.Resize += new EventHandler(m_PicBox_Resize);
         m_PicBox.Paint += new PaintEventHandler(m_PicBox_Paint);
         timer1 = new Timer();
         timer1.Tick += new EventHandler(timer1_Tick);
         timerRoll = new Timer();
         timerRoll.Tick += new EventHandler(timerRoll_Tick);
         timerSelect = new Timer();
         timerSelect.Tick += new EventHandler(timerSelect_Tick);
      }

      /// <summary>
      /// 背景画像
      /// </summary>
      public Image BackgloundImage
      {
         // While InSwap is true this returns the current transition frame.
         get { return m_PicBox.Image; }
         set
         {
            // Scaled to the PictureBox size at the time of setting; later resizes do not rescale
            // bmpBack.
            bmpBack = new Bitmap(m_PicBox.Width, m_PicBox.Height);
            System.Drawing.Graphics gr = System.Drawing.Graphics.FromImage(bmpBack);
            gr.DrawImage(value, new Rectangle(0, 0, bmpBack.Width, bmpBack.Height));
            gr.Dispose();
            bmpBack = GraphicsUtil.RoundCorner(bmpBack, 15, Color.Azure);
            m_PicBox.Image = bmpBack;
         }
      }

      /// <summary>
      /// 背景画像ファイル名
      /// </summary>
      public string BackgloundImageFile
      {
         get { return m_BackImagePath; }
         set
         {
            m_BackImagePath = value;
            // The file bitmap can be disposed because the setter draws it into a new bmpBack
            // instead of keeping it.
            using (Bitmap bmp = new Bitmap(m_BackImagePath)) BackgloundImage = bmp;
         }
      }

      /// <summary>
      /// 背景色
      /// </summary>
      public Color BackColor
      {
         get { return m_BackColor; }
         // Only used as the corner colour of curtain frames; the PictureBox BackColor is set once,
         // in the constructor.
         set { m_BackColor = value; }
      }

      /// <summary>
      /// 描画エリアを設定
      /// </summary>
      /// <param name="Page">描画ページ</param>
      public void SetPage(int Page)
      {
         // Not range-checked; an index outside Pages makes the Page getter and painting throw.
         CurrentPage = Page;
         Draw();
      }


      private void timer1_Tick(object sender, EventArgs e)
      {
         // At or beyond the threshold the page keeps moving in the drag's direction, turning back
         // only at the last page (dragged left) or the first (dragged right).
         if (DrawLeft >= ScrollStartMin | DrawLeft <= -ScrollStartMin)
         {
            if (DrawLeft < 0) { Step = -StepValue; }
            if (DrawLeft > 0) { Step = StepValue; }
            if ((DrawLeft < 0) & ((CurrentPage >= (m_Page.Count - 1)))) { Step = StepValue; }
            if ((DrawLeft > 0) & ((CurrentPage == 0))) { Step = -StepValue; }
         }
         else
         {
            // When Step is positive, an offset within one step of zero is zeroed so the stop test
            // below can be met.
            if (DrawLeft > -Step & DrawLeft < Step) DrawLeft = 0;
            if (DrawLeft < 0) { Step = StepValue; }
            if (DrawLeft > 0) { Step = -StepValue; }
         }

         DrawLeft += Step;
         Draw();
         // Past a full width the neighbour has slid into place, so CurrentPage moves and is
         // clamped to the page range.
         if (DrawLeft < -m_DrawRect.Width | DrawLeft > m_DrawRect.Width)
         {
            if (DrawLeft < -m_DrawRect.Width)
            {  //右から左へ
               CurrentPage++;
            }
            else if (DrawLeft > m_DrawRect.Width)
            { //左から右へ
               CurrentPage--;
            }
            if (CurrentPage < 0) CurrentPage = 0;
            if (CurrentPage >= m_Page.Count) CurrentPage = m_Page.Count - 1;
            // The remainder keeps the sign: width 320 turns -330 into -10, which later ticks
            // spring back to zero.
            DrawLeft %= m_DrawRect.Width;
            if (this.PageChanged != null)
            {
               PageChanged(CurrentPage);
            }
         }
         if (DrawLeft == 0) { DrawLeft = 0; timer1.Stop(); }
      }

      void m_PicBox_Resize(object sender, EventArgs e)
      {
         Draw();
      }

      void m_PicBox_MouseLeave(object sender, EventArgs e)
      {
      }

      void m_PicBox_MouseUp(object sender, MouseEventArgs e)
      {
         // Releasing before the enlargement begins cancels it; a later release lets timerSelect
         // finish.
         IsMDown = false;
         if (SelectedWait < SelectedStart)
         {
            SelectedWait = 0;
            timerSelect.Stop();
         }
         if (DrawLeft != 0)
         {
            timer1.Interval = 10;
            timer1.Start();
         }
      }

      void m_PicBox_MouseMove(object sender, MouseEventArgs e)
      {
         if (IsMDown)
         {  //マウスがダウンしている場合
            // With timer1 idle the offset is measured from the press point; if the page was
            // grabbed mid-animation, mx is stale, so deltas from cx are added.
            if (!timer1.Enabled)
            {
               DrawLeft = e.X - mx;
            }
            else
            {
               DrawLeft += e.X - cx;
               cx = e.X;
            }
            // Any drag stops the hold-to-enlarge timer and resets its count.
            SelectedWait = 0;
            if (timerSelect.Enabled)
            {
               timerSelect.Stop();
            }
            Draw();
         }
         else
         {
            // Page creates an empty page when none exists, so this works before pages are added.
            foreach (PadItem pi in Page.Items)
            {
               if (pi.Rect.Contains(e.X, e.Y))
               {
                  if (this.Contain!=null) this.Contain(pi, CurrentPage);
               }
            }
         }
      }

      void m_PicBox_MouseDown(object sender, MouseEventArgs e)
      {
         IsMDown = true;
         if (!timer1.Enabled)
         {  //画面が自動的に移動していない場合
            mx = e.X; my = e.Y;
            foreach (PadItem pi in Page.Items)
            {
               // Every item under the cursor gets Click; SelectedItem ends as the last one in the
               // list.
               if (pi.Rect.Contains(e.X, e.Y))
               {  //マウスカーソルがパッドアイテムに含まれている
                  SelectedItem = pi;
                  SelectedWait = 0;
                  timerSelect.Interval = 10;
                  timerSelect.Start();
                  if (this.Click != null) this.Click(pi, CurrentPage);
               }
            }
         }
         cx = e.X;
      }

      void m_PicBox_Paint(object sender, PaintEventArgs e)
      {
         this.Draw(e.Graphics, CurrentPage);
      }

      /// <summary>
      /// ページ数を取得
      /// </summary>
      public List<PadPage> Pages
      {
         get
         {
            if (m_Page == null)
            {
               m_Page = new List<PadPage>();
            }
            // The live list is returned, so callers may change it; CurrentPage is not adjusted for
            // such changes.
            return m_Page;
         }
      }

      /// <summary>
      /// ページを取得
      /// </summary>
      public PadPage Page
      {
         get
         {
            if (m_Page == null) { m_Page = new List<PadPage>(); }
            if (m_Page.Count == 0) { NewPage(); }
            return m_Page[CurrentPage];
         }
      }

      /// <summary>
      /// ページを生成する
      /// </summary>
      /// <returns>生成したページを返す</returns>
      public PadPage NewPage()
      {
         PadPage pg = new PadPage();
         m_Page.Add(pg);
         return pg;
      }

      /// <summary>
      /// アイテムを追加する
      /// </summary>
      /// <param name="MenberID">メンバーＩＤ</param>
      /// <param name="pi">追加するパッドアイテム</param>
      public void AddItem(string MenberID, PadItem pi)
      {
         PadPage pg = null; int p = 0;
         // Searching from the end finds the member's latest page, including continuation pages
         // inserted below.
         for (int i = m_Page.Count - 1; i >= 0; i--)
         {  //指定メンバーのページを検索する
            if (m_Page[i].MemberID == MenberID)
            {
               p = i;
               pg = m_Page[i];
               break;
            }
         }
         // Page 0's MemberID always matches page 0, so the recursion goes one level; at least one
         // page must exist.
         if (pg == null) { AddItem(m_Page[0].MemberID, pi); return; } //目次ページ（のメンバーの最後のページ）に追加
         // With PageMaxItem 14 and the member's last page at index 2 full, a page with the same
         // MemberID and Name is inserted at index 3 and takes the item.
         if (pg.Items.Count >= PageMaxItem)
         {
            PadPage pn = new PadPage();
            pn.MemberID = pg.MemberID;
            pn.Name = pg.Name;
            m_Page.Insert(p + 1, pn);
            pg = pn;
         }
         pg.Items.Add(pi);
      }

      /// <summary>
      /// パッドアイテムの表示位置を設定する
      /// </summary>
      public void SetMenuPosition()
      {
         if (m_Page != null)
         {
            foreach (PadPage pp in m_Page)
            {
               // Each page is laid out from its own top-left corner, shifted by the current
               // DrawLeft.
               int left = m_Distance.Width + DrawLeft;
               int top = m_Distance.Height;
               foreach (PadItem pi in pp.Items)
               {
                  // With width 320, gaps of 10 and items 64 wide, lefts are 10, 84, 158, 232; the
                  // fifth item (306 + 64 > 320) starts a new row, one item-height plus gap lower.
                  if (m_DrawRect.Width < left + pi.Rect.Width)
                  {
                     left = m_Distance.Width + DrawLeft;
                     top += pi.Rect.Height + m_Distance.Height;
                  }
                  // Once a row starts below the drawing height, the remaining items keep their
                  // previous rectangles.
                  if (m_DrawRect.Height < top) break;
                  pi.Rect.X = left + Position.X;
                  pi.Rect.Y = top + Position.Y;
                  left += pi.Rect.Width + m_Distance.Width;
               }
            }
         }
      }

      /// <summary>
      /// 描画を開始する
      /// </summary>
      public void Draw()
      {
         // Only invalidates; drawing happens in the Paint handler.
         m_PicBox.Invalidate();
      }

      private void Draw(Graphics gr, int CurPage)
      {
         // Normal painting would cover the transition frames; Roll and Curtain draw their
         // snapshots through here before setting InSwap.
         if (InSwap) return;

         if (SelectedSize > 0)
         {
            DrawSelected(gr, CurPage);
         }
         else
         {
            DrawMovePage(gr, CurPage);
         }
         // Page dots are 4-pixel squares 15 apart; with width 320 and 5 pages the first is at (320
         // - 75) / 2 = 122, the current page's dot white.
         int w = (m_DrawRect.Width - m_Page.Count * 15) / 2, i = 0;
         for (i = 0; i < m_Page.Count; i++)
         {
            if (i == CurPage)
            {
               gr.FillRectangle(Brushes.White, new Rectangle(w, 20, 4, 4));
            }
            else
            {
               gr.FillRectangle(Brushes.Gray, new Rectangle(w, 20, 4, 4));
            }
            w += 15;
         }
      }

      /// <summary>
      /// Draws without drag offset; SelectedItem grows by SelectedSize on each side and its name
      /// font by SelectedSize / 2 in integer division, so size 5 gives 9 + 2 points.
      /// </summary>
      private void DrawSelected(Graphics gr, int CurPage)
      {
         if (m_Page != null && m_Page.Count > 0)
         {
            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Near;
            SizeF s = gr.MeasureString("X", fntTitle);

            PadPage pg = m_Page[CurPage];
            foreach (PadItem pi in pg.Items)
            {
               Font f1 = fntTitle;
               Rectangle r4 = new Rectangle(pi.Rect.Left, pi.Rect.Top, pi.Rect.Width, pi.Rect.Height);
               if (SelectedItem == pi)
               {
                  r4.Inflate(new Size(SelectedSize, SelectedSize));
                  f1 = new Font(fntTitle.Name, fntTitle.Size + SelectedSize / 2);
               }
               gr.DrawImage(pi.Icon, r4);
               // Num appears in brackets one text line above the icon; Name is centred in a box
               // below, widened by the horizontal gap.
               gr.DrawString("【" + pi.Num.ToString() + "】", fntTitle, brTitle, r4.Left, r4.Top - s.Height);
               r4 = new Rectangle(r4.Left - m_Distance.Width / 2, r4.Top + r4.Height,
                  r4.Width + m_Distance.Width, r4.Height + m_Distance.Height);
               gr.DrawString(pi.Name, f1, brTitle, r4, sf);
               if (f1 != fntTitle) f1.Dispose();
            }
            gr.DrawString(pg.Name, fntTitle, brTitle, new Rectangle(0, 4, m_DrawRect.Width, 20), sf);
            sf.Dispose();
         }
      }

      private void DrawMovePage(Graphics gr, int CurPage)
      {
         if (m_Page != null && m_Page.Count > 0)
         {
            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Near;
            SizeF s = gr.MeasureString("X", fntTitle);

            PadPage pg = m_Page[CurPage];
            // A negative offset draws the next page one width to the right, only items starting
            // before the right border: with width 320 and offset -100, an item at 10 lands at 230,
            // one at 232 would start at 452 and is skipped.
            if (DrawLeft < 0 & CurPage < m_Page.Count - 1)
            {
               pg = m_Page[CurPage + 1];
               foreach (PadItem pi in pg.Items)
               {
                  if (pi.Rect.Left + DrawLeft + m_DrawRect.Width < m_DrawRect.Width)
                  {
                     Rectangle r3 = new Rectangle(pi.Rect.Left + DrawLeft + m_DrawRect.Width, pi.Rect.Top,
                        pi.Rect.Width, pi.Rect.Height);
                     gr.DrawImage(pi.Icon, r3);
                     gr.DrawString("【" + pi.Num.ToString() + "】", fntTitle, brTitle, r3.Left, r3.Top - s.Height);
                     r3 = new Rectangle(pi.Rect.Left - m_Distance.Width / 2 + DrawLeft + m_DrawRect.Width, pi.Rect.Top + pi.Rect.Height,
                        pi.Rect.Width + m_Distance.Width, pi.Rect.Height + m_Distance.Height);
                     gr.DrawString(pi.Name, fntTitle, brTitle, r3, sf);
                  }
               }
            }

            // The current page is drawn shifted by DrawLeft, and the title always names it.
            pg = m_Page[CurPage];
            foreach (PadItem pi in pg.Items)
            {
               Rectangle r3 = new Rectangle(pi.Rect.Left + DrawLeft, pi.Rect.Top, pi.Rect.Width, pi.Rect.Height);
               gr.DrawImage(pi.Icon, r3);
               gr.DrawString("【" + pi.Num.ToString() + "】", fntTitle, brTitle, r3.Left, r3.Top - s.Height);
               r3 = new Rectangle(pi.Rect.Left - m_Distance.Width / 2 + DrawLeft, pi.Rect.Top + pi.Rect.Height, pi.Rect.Width + m_Distance.Width, pi.Rect.Height + m_Distance.Height);
               gr.DrawString(pi.Name, fntTitle, brTitle, r3, sf);
            }
            gr.DrawString(pg.Name, fntTitle, brTitle, new Rectangle(0, 4, m_DrawRect.Width, 20), sf);
            // A positive offset draws the previous page one width to the left of the current one.
            if (DrawLeft > 0 & CurPage > 0)
            {
               pg = m_Page[CurPage - 1];
               foreach (PadItem pi in pg.Items)
               {
                  if (pi.Rect.Left + DrawLeft + m_DrawRect.Right > m_DrawRect.Left)
                  {
                     Rectangle r3 = new Rectangle(pi.Rect.Left + DrawLeft - m_DrawRect.Width, pi.Rect.Top,
                        pi.Rect.Width, pi.Rect.Height);
                     gr.DrawImage(pi.Icon, r3);
                     gr.DrawString("【" + pi.Num.ToString() + "】", fntTitle, brTitle, r3.Left, r3.Top - s.Height);
                     r3 = new Rectangle(pi.Rect.Left - m_Distance.Width / 2 + DrawLeft - m_DrawRect.Width, pi.Rect.Top + pi.Rect.Height,
                     pi.Rect.Width + m_Distance.Width, pi.Rect.Height + m_Distance.Height);
                     gr.DrawString(pi.Name, fntTitle, brTitle, r3, sf);
                  }
               }
            }
            sf.Dispose();
         }
      }

      public void Roll(int NewPage)
      {
         if (NewPage == CurrentPage) return;
         SwapMode = SwapModes.Swap;
         m_NewPage = NewPage;
         // Frames start from copies of bmpBack, so BackgloundImage must already be set.
         bmpIn = new Bitmap(bmpBack);
         Graphics gIn = System.Drawing.Graphics.FromImage(bmpIn);
         bmpNew = new Bitmap(bmpBack);
         Graphics gNew = System.Drawing.Graphics.FromImage(bmpNew);
         bmpBody = new Bitmap(bmpBack);
         // bmpIn always holds the lower-numbered page; forward rolls raise CurAngle from 0 to 90,
         // backward ones lower it from 90 to 0.
         if (CurrentPage < NewPage)
         {
            CurAngle = 0;
            AngleStep = 3;
            Draw(gIn, CurrentPage);
            Draw(gNew, NewPage);
         }
         else
         {
            CurAngle = 90;
            AngleStep = -3;
            Draw(gIn, NewPage);
            Draw(gNew, CurrentPage);
         }
         gIn.Dispose(); gNew.Dispose();
         // Set only after the snapshots are drawn, since Draw returns at once while it is true.
         InSwap = true;
         timerRoll.Interval = 10;
         timerRoll.Start();
      }

      /// <summary>
      /// Renders one frame of a turning cube: the old page is squeezed to cos(Angle) of the width
      /// at the left and tapers toward its right edge, the new page fills the rest and tapers
      /// toward its left edge; Angle 0 shows the old page whole, 90 the new.
      /// </summary>
      unsafe private void Swap(float Angle)
      {
         System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmpBody);
         // Cleared each frame so areas neither page covers show black.
         g.Clear(Color.Black);
         g.Dispose();
         // Rows are CW * 4 bytes, matching a 32-bit ARGB lock's stride; y counts from the bottom
         // row, the same way for source and target.
         int CW = bmpIn.Width, CH = bmpIn.Height, CL = CW * 4;
         int CMax = CL * (CH - 1);
         System.Drawing.Imaging.BitmapData bmpDataIn = bmpIn.LockBits(new Rectangle(0, 0, CW, CH), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
         byte* pIn = (byte*)bmpDataIn.Scan0.ToPointer();
         System.Drawing.Imaging.BitmapData bmpDataNew = bmpNew.LockBits(new Rectangle(0, 0, CW, CH), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
         byte* pNew = (byte*)bmpDataNew.Scan0.ToPointer();

         int PW = bmpBody.Width, PH = bmpBody.Height, PL = PW * 4;
         int PMax = PL * (PH - 1);
         System.Drawing.Imaging.BitmapData bmpDataBody = bmpBody.LockBits(new Rectangle(0, 0, PW, PH), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
         byte* pBody = (byte*)bmpDataBody.Scan0.ToPointer();

         float h_In = CH - CH * (Angle / 90);
         float c_In = (CH - h_In) / CW / 2;
         // Angle is in degrees, converted to radians for Math.Cos.
         float a_In = (float)(CW * Math.Cos(Angle / 57.29577951308232));
         float p_In = a_In / CW;
         float h_New = CH - CH * ((90 - Angle) / 90);
         float c_New = (CH - h_New) / CW / 2;
         float p_New = (CW - a_In) / CW;

         for (int x = 0; x < CW; x++)
         {
            float CIn = c_In * x;
            float hIn = CH - CIn * 2;
            float rate_in = hIn / CH;

            int x_In = (int)(p_In * x);

            float CNew = c_New * (CW - x);
            float hNew = CH - CNew * 2;
            float rate_new = hNew / CH;

            // Maps the new page into the right-hand CW - a_In columns, keeping its last column at
            // CW - 1.
            int x_New = CW - 1 - (int)(p_New * (CW - 1 - x));
            for (int y = 0; y < CH; y++)
            {
               int y_In,y_New;
               // Rows are scaled by the column's height ratio and offset by half the lost height,
               // centring the tapered column.
               y_In = (int)(rate_in * y + CIn);
               y_New = (int)(rate_new * y + CNew);

               int poI = (CMax - y * CL) + x * 4;
               int pbI = (PMax - y_In * PL) + x_In * 4;
               int pbN = (PMax - y_New * PL) + x_New * 4;
               // An exception ends only the current column.
               try
               {
                  pBody[pbN] = pNew[poI];
                  pBody[pbN + 1] = pNew[poI + 1];
                  pBody[pbN + 2] = pNew[poI + 2];
                  pBody[pbN + 3] = pNew[poI + 3];

                  pBody[pbI] = pIn[poI];
                  pBody[pbI + 1] = pIn[poI + 1];
                  pBody[pbI + 2] = pIn[poI + 2];
                  pBody[pbI + 3] = pIn[poI + 3];
               }
               catch (Exception)
               {
                  break;
               }
            }
         }

         bmpIn.UnlockBits(bmpDataIn);
         bmpNew.UnlockBits(bmpDataNew);
         bmpBody.UnlockBits(bmpDataBody);

         m_PicBox.Image = bmpBody;
      }


      private void timerRoll_Tick(object sender, EventArgs e)
      {
         if (SwapMode == SwapModes.Swap)
         {
            // Forward rolls end when CurAngle reaches 93, backward ones at -3; with step 3 each
            // shows 31 frames.
            if (CurAngle < 0 | CurAngle > 90)
            {
               timerRoll.Stop();
               InSwap = false;
               m_PicBox.Image = bmpBack;
               CurrentPage = m_NewPage;
               Draw();
               return;
            }
            else
            {
               Swap(CurAngle);
            }
            CurAngle += AngleStep;
         }

         if (SwapMode == SwapModes.Curtain)
         {
            // With step 8 a 240-pixel-high forward curtain ends after 30 ticks.
            CurrentY += CurtainStep;
            if ((CurrentY < -bmpBack.Height) | (CurrentY >= bmpBack.Height))
            {
               m_PicBox.Image = bmpBack;
               CurrentPage = m_NewPage;
               timerRoll.Stop();
               InSwap = false;
               Draw();
            }
            else
            {
               try
               {
                  // Forward: bmpNew is drawn CurrentY rows from the bottom of bmpBody, which
                  // starts as the old page, so the new page rises from below.
                  if (CurrentY > 0)
                  {
                     System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmpBody);
                     g.DrawImage(bmpNew, 0, bmpNew.Height - CurrentY);
                     g.Dispose();
                     m_PicBox.Image = GraphicsUtil.RoundCorner(bmpBody, 15, m_BackColor);
                  }
                  else
                  {
                     // Backward: the bottom -CurrentY rows of bmpIn go to the top of bmpBody;
                     // CurrentY -16 copies rows 224 to 239 of a 240-high image into rows 0 to 15,
                     // so the target page descends.
                     System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmpBody);
                     g.DrawImage(bmpIn, new Rectangle(0, 0, bmpNew.Width, -CurrentY), new Rectangle(0, bmpNew.Height + CurrentY, bmpNew.Width, -CurrentY),  GraphicsUnit.Pixel);
                     g.Dispose();
                     m_PicBox.Image = GraphicsUtil.RoundCorner(bmpBody, 15, m_BackColor);
                  }
               }
               catch (Exception a)
               {
                  // A failed frame is logged and the next tick tries again.
                  Console.WriteLine(a.Message);

               }
            }
         }
      }

      public void Curtain(int NewPage)
      {
         if (NewPage == CurrentPage) return;
         SwapMode = SwapModes.Curtain;
         m_NewPage = NewPage;
         bmpIn = new Bitmap(bmpBack);
         Graphics gIn = System.Drawing.Graphics.FromImage(bmpIn);
         bmpNew = new Bitmap(bmpBack);
         Graphics gNew = System.Drawing.Graphics.FromImage(bmpNew);
         // bmpBody starts as a copy of the page currently shown, which the curtain covers;
         // CurtainStep's sign sets the direction.
         if (CurrentPage < NewPage)
         {
            Draw(gIn, CurrentPage);
            Draw(gNew, NewPage);
            CurtainStep = 8; bmpBody = new Bitmap(bmpIn);
         }
         else
         {
            Draw(gIn, NewPage);
            Draw(gNew, CurrentPage);
            CurtainStep = -8; bmpBody = new Bitmap(bmpNew);
         }
         gIn.Dispose(); gNew.Dispose();
         CurrentY = 0;
         InSwap = true;
         timerRoll.Interval = 10;
         timerRoll.Start();
      }

      private void timerSelect_Tick(object sender, EventArgs e)
      {
         // With defaults, ticks 1 to 20 change nothing visible, ticks 21 to 40 grow SelectedSize
         // from 1 to 20, and tick 41 stops the timer.
         SelectedWait++;
         if (SelectedWait > SelectedStart + SelectedWaitMax)
         {
            timerSelect.Stop();
            // The line after this block then leaves SelectedSize at minus SelectedStart, which
            // Draw treats like zero.
            SelectedSize = 0; SelectedWait = 0; SelectedItem = null;
         }
         SelectedSize = SelectedWait - SelectedStart;
         m_PicBox.Invalidate();
      }
   }
}
