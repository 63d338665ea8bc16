/*
 * Draws a sliding toggle into a PictureBox: a gradient track, a knob bitmap with normal and
 * pressed looks, and optional captions. ButtonLeft, the knob's x offset, is the shared state.
 * Drags move it directly, while mouse release and the Checked setter choose a signed Step that the
 * Tick handler adds until the knob reaches an end. Only then does m_Checked change and
 * CheckedChanged fire. Draw must run once before the knob is pressed or Checked is set, because
 * both read bmpButton.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PrisaVel
{
    public class ELRAFENSlider
    {
        protected Font m_TextFont;
        protected Rectangle m_DrawRect;
        protected PictureBox m_PicBox;
        protected string m_CaptionButton;
        protected string m_CaptionLeft;
        protected string m_CaptionRight;
        /// <summary>
        /// Knob width as a fraction of the draw width; 0.5 gives a 50-pixel knob on a 100-pixel
        /// control.
        /// </summary>
        protected float m_ButtonWideRate;

        public event EventHandler CheckedChanged;

        protected Bitmap bmpBody;
        protected Bitmap bmpButton;
        protected Bitmap bmpButtonPushed;

        /// <summary>
        /// Mouse helper whose down state, drag distance, Step value and Tick event this class uses,
        /// driving the ticks with Start and Stop.
        /// </summary>
        protected ELRAFENMouseCapture Mouse;

        /// <summary>
        /// ELRAFENSliderオブジェクトを初期化します
        /// </summary>
        public ELRAFENSlider(PictureBox PicBox, string CaptionButton, string CaptionLeft, string CaptionRight, float ButtonWideRate)
            : this(PicBox, new Rectangle(0, 0, PicBox.Width, PicBox.Height), CaptionButton, CaptionLeft, CaptionRight, ButtonWideRate)
        {
        }

        protected Color m_ButtonColor = Color.Red;
        protected Color m_BackColor = Color.Gray;
        protected Color m_PictureBackColor = Color.Black;
        protected Color m_TextColor = Color.White;

        /// <summary>
        /// Set by on/off subclasses. It stops mouse-down from starting the knob and moves caption
        /// drawing from the track bitmap into Paint.
        /// </summary>
        protected bool IsOnOff = false;
        /// <summary>
        /// The knob's x offset, running from 0 (off) to Width minus knob width (on).
        /// </summary>
        protected int ButtonLeft = 0;
        protected bool m_Checked = false;
        /// <summary>
        /// The default 1 means a released knob snaps to on only when it was dragged all the way to
        /// the right end.
        /// </summary>
        protected float m_StateChangeRate = 1f;

        /// <summary>
        /// ELRAFENSliderオブジェクトを初期化します
        /// </summary>
        public ELRAFENSlider(PictureBox PicBox, Rectangle DrawRect, string CaptionButton, string CaptionLeft, string CaptionRight, float ButtonWideRate)
        {
            Mouse = new ELRAFENMouseCapture(PicBox);

            m_PicBox = PicBox;
            m_PicBox.BackColor = m_PictureBackColor;
            m_DrawRect = DrawRect;
            m_CaptionButton = CaptionButton;
            m_CaptionLeft = CaptionLeft;
            m_CaptionRight = CaptionRight;
            m_ButtonWideRate = ButtonWideRate;

            // Captions use this fixed font until TextFont is set. That setter, like the color
            // setters, does not redraw, so Draw has to be called afterwards.
            m_TextFont = new Font("MS UI Gothic", 9);

            Mouse.MouseDown += new ELRAFENMouseCapture.MouseEventArgsHandler(m_PicBox_MouseDown);
            Mouse.MouseMove += new ELRAFENMouseCapture.MouseEventArgsHandler(m_PicBox_MouseMove);
            Mouse.MouseUp += new ELRAFENMouseCapture.MouseEventArgsHandler(m_PicBox_MouseUp);
            m_PicBox.Paint += new PaintEventHandler(m_PicBox_Paint);
            Mouse.Tick += new EventHandler(Mouse_Tick);
        }

        /// <summary>
        /// 状態変更比率を設定・取得します（推奨 0～1）
        /// </summary>
        public float StateChangeRate
        {
            get { return m_StateChangeRate; }
            set
            {
                // Values outside 0 to 1 are clamped. The value scales the track length in the
                // release test.
                m_StateChangeRate = value;
                if (value < 0) m_StateChangeRate = 0f;
                if (value > 1) m_StateChangeRate = 1f;
            }
        }

        /// <summary>
        /// 描画先ピクチャボックスの背景色を設定・取得します
        /// </summary>
        public Color PictureBackColor
        {
            get { return m_PictureBackColor; }
            // Unlike the other color setters, this one also applies the color to the picture box
            // right away.
            set { m_PictureBackColor = value; m_PicBox.BackColor = value; }
        }

        /// <summary>
        /// 背景色を設定・取得します
        /// </summary>
        public Color BackColor
        {
            get { return m_BackColor; }
            set { m_BackColor = value; }
        }

        /// <summary>
        ///　グラデーションの色を設定・取得します
        /// </summary>
        public Color ButtonColor
        {
            get { return m_ButtonColor; }
            set { m_ButtonColor = value; }
        }

        /// <summary>
        /// 文字色を設定・取得します
        /// </summary>
        public Color TextColor
        {
            get { return m_TextColor; }
            set { m_TextColor = value; }
        }

        /// <summary>
        /// 文字フォントを設定・取得します
        /// </summary>
        public Font TextFont
        {
            get { return m_TextFont; }
            set { m_TextFont = value; }
        }

        /// <summary>
        /// ボタンのキャプションを設定・取得します
        /// </summary>
        public string CaptionButton
        {
            get { return m_CaptionButton; }
            set
            {
                m_CaptionButton = value;
                // Caption setters redraw immediately.
                Draw();
            }
        }

        /// <summary>
        /// ボタン左キャプションを設定・取得します
        /// </summary>
        public string CaptionLeft
        {
            get { return m_CaptionLeft; }
            set
            {
                m_CaptionLeft = value;
                Draw();
            }
        }

        /// <summary>
        /// ボタン右キャプションを設定・取得します
        /// </summary>
        public string CaptionRight
        {
            get { return m_CaptionRight; }
            set
            {
                m_CaptionRight = value;
                Draw();
            }
        }

        /// <summary>
        /// 現在の状態を表すbool型の値を取得・設定を行います
        /// </summary>
        public bool Checked
        {
            get { return m_Checked; }
            set
            {
                // Setting the current value does nothing. Otherwise only the knob starts moving:
                // m_Checked and CheckedChanged follow when Mouse_Tick reaches an end, so the
                // getter returns the old value until then.
                if (m_Checked != value)
                {
                    if (value == true)
                    {
                        // Step is a fifth of the remaining distance, at least 1, and stays fixed
                        // for the whole run. With 50 pixels to travel the knob moves 10 per tick
                        // and arrives after 5 ticks.
                        Mouse.Step = Math.Max(1, (m_DrawRect.Width - bmpButton.Width - ButtonLeft) / 5);
                    }
                    else
                    {
                        // Moving left uses a fifth of ButtonLeft, negated. Below 5 pixels that
                        // rounds to 0, so −1 is used instead; for example, ButtonLeft 3 gives −1.
                        int Walk = -ButtonLeft / 5;
                        Mouse.Step = Walk >= 0 ? -1 : Walk;
                    }
                    Mouse.Start();
                }
            }
        }

        private void Mouse_Tick(object sender, EventArgs e)
        {
            // Each tick adds the fixed Step. The end checks below snap the knob exactly to 0 or to
            // the right end and stop the ticks.
            ButtonLeft += Mouse.Step;

            if (ButtonLeft <= 0)
            {
                Mouse.Stop();
                ButtonLeft = 0;
                // The event fires only on a real change, so snapping back to the starting side
                // raises nothing. The picture box is passed as the sender.
                if (Checked)
                {
                    m_Checked = false;

                    if (CheckedChanged != null)
                    {
                        CheckedChanged(m_PicBox, e);
                    }
                }
            }
            //	どちらかと言うとスペースを開けたまま右にいってしまうので、余裕を持たせる
            else if (ButtonLeft >= m_DrawRect.Width - bmpButton.Width - 2)
            {
                Mouse.Stop();
                ButtonLeft = m_DrawRect.Width - bmpButton.Width;
                if (!Checked)
                {
                    m_Checked = true;

                    if (CheckedChanged != null)
                    {
                        CheckedChanged(m_PicBox, e);
                    }
                }
            }

            Draw();
        }

        //*********************************************************
        // マウスイベント処理
        //*********************************************************
        private void m_PicBox_MouseUp(object sender, MouseEventArgs e)
        {
            // Release decides the side. With a 100-wide control, a 50-wide knob and rate 0.5, the
            // knob goes on when ButtonLeft is at least 25 and otherwise returns to off. This
            // handler does not check that the knob was pressed first.
            if (ButtonLeft >= (m_DrawRect.Width - bmpButton.Width) * m_StateChangeRate)
            {
                Mouse.Step = Math.Max(1, (m_DrawRect.Width - bmpButton.Width - ButtonLeft) / 5);
            }
            else
            {
                int Walk = -ButtonLeft / 5;
                Mouse.Step = Walk >= 0 ? -1 : Walk;
            }

            Mouse.Start();
            m_PicBox.Cursor = Cursors.Default;
        }

        private void m_PicBox_MouseMove(object sender, MouseEventArgs e)
        {
            if (Mouse.IsDown)
            {
                // A drag adds the horizontal movement reported by the helper. The range clamp
                // happens later, in Paint.
                ButtonLeft += Mouse.MoveDistance.Width;
                Draw();
            }
        }

        private void m_PicBox_MouseDown(object sender, MouseEventArgs e)
        {
            // Only a left-button press whose x lies within the knob's span counts.
            if (ButtonLeft <= e.X && ButtonLeft + bmpButton.Width >= e.X && e.Button == MouseButtons.Left)
            {
                Draw();
                m_PicBox.Cursor = Cursors.Hand;
                if (!IsOnOff)
                {
                    // A plain slider starts creeping 2 pixels per tick toward the opposite side as
                    // soon as the knob is pressed. Release then replaces this Step.
                    Mouse.Step = Checked ? -2 : 2;
                    Mouse.Start();
                }
            }
        }

        //*********************************************************
        // グラフィックパートの中心になる関数
        //*********************************************************
        public void Draw()
        {
            // DrawButton runs before Invalidate so that the repaint sees the new bitmaps.
            DrawButton();
            m_PicBox.Invalidate();
        }

        protected virtual void DrawButton()
        {
            // DrawButtonTop disposes bmpBody and recreates it at control size, so it must run
            // before the track is drawn onto bmpBody.
            DrawButtonTop(ButtonColor);

            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;

            Graphics gr = Graphics.FromImage(bmpBody);
            gr.Clear(Color.White);

            int cng = 2;
            int R = BackColor.R;
            int G = BackColor.G;
            int B = BackColor.B;
            // The track gradient starts at BackColor and lightens by 2 per row, with each channel
            // stopping at 255.
            for (int x = 0; x < m_DrawRect.Height; x++)
            {
                Color Color = Color.FromArgb(R, G, B);
                using (Pen pen = new Pen(Color)) gr.DrawLine(pen, 0, x, m_DrawRect.Width, x);
                R = R + cng > 255 ? 255 : R + cng;
                G = G + cng > 255 ? 255 : G + cng;
                B = B + cng > 255 ? 255 : B + cng;
            }

            Brush brText = new SolidBrush(m_TextColor);
            // Plain sliders draw the left caption in a knob-wide area at the left and the right
            // caption over the rest of the track.
            if (!IsOnOff && m_CaptionLeft.Length > 0) gr.DrawString(m_CaptionLeft, m_TextFont, brText, new RectangleF(0, 0, bmpButton.Width, m_DrawRect.Height), sf);
            if (!IsOnOff && m_CaptionRight.Length > 0) gr.DrawString(m_CaptionRight, m_TextFont, brText, new RectangleF(bmpButton.Width, 0, m_DrawRect.Width - bmpButton.Width, m_DrawRect.Height), sf);
            brText.Dispose(); gr.Dispose(); sf.Dispose();

            bmpBody = GraphicsUtil.RoundCorner(bmpBody, 5, Color.Black);
            // The track becomes the picture box image, so Paint only draws the knob over it.
            m_PicBox.Image = bmpBody;
        }

        protected void DrawButtonTop(Color Color)
        {
            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;

            //	前回のビットマップを解放（ボディはピクチャボックスの画像で、DrawButtonが直後に置き換える）
            if (bmpButton != null) { bmpButton.Dispose(); bmpButtonPushed.Dispose(); bmpBody.Dispose(); }
            //	通常時
            bmpButton = new Bitmap((int)(m_DrawRect.Width * m_ButtonWideRate), m_DrawRect.Height);
            // Knob width is Width × ButtonWideRate, truncated.
            Graphics gr = Graphics.FromImage(bmpButton);
            //	クリック時
            bmpButtonPushed = new Bitmap(bmpButton);
            // The pressed copy has the same size as the normal knob.
            Graphics grPushed = Graphics.FromImage(bmpButtonPushed);

            gr.Clear(Color.White);
            grPushed.Clear(Color.White);

            // The normal knob darkens from Color by 2 per row. The pressed knob starts 128
            // lighter, capped at 255, and darkens by 3 per row, so red (255,0,0) gives a pressed
            // top of (255,128,128).
            int R = Color.R; int G = Color.G; int B = Color.B;
            int R2 = Color.R + 128 > 255 ? 255 : Color.R + 128; int G2 = Color.G + 128 > 255 ? 255 : Color.G + 128; int B2 = Color.B + 128 > 255 ? 255 : Color.B + 128;
            for (int x = 0; x < m_DrawRect.Height; x++)
            {
                Color LineColor = Color.FromArgb(R, G, B);
                using (Pen pen = new Pen(LineColor)) gr.DrawLine(pen, 0, x, bmpButton.Width, x);
                R = R - 2 < 0 ? 0 : R - 2;
                G = G - 2 < 0 ? 0 : G - 2;
                B = B - 2 < 0 ? 0 : B - 2;

                Color Color2 = Color.FromArgb(R2, G2, B2);
                using (Pen pen = new Pen(Color2)) grPushed.DrawLine(pen, 0, x, bmpButton.Width, x);
                R2 = R2 - 3 < 0 ? 0 : R2 - 3;
                G2 = G2 - 3 < 0 ? 0 : G2 - 3;
                B2 = B2 - 3 < 0 ? 0 : B2 - 3;
            }
            if (m_CaptionButton.Length > 0)
            {
                Brush brText = new SolidBrush(m_TextColor);
                gr.DrawString(m_CaptionButton, m_TextFont, brText, new RectangleF(0, 0, bmpButton.Width, m_DrawRect.Height), sf);
                grPushed.DrawString(m_CaptionButton, m_TextFont, brText, new RectangleF(0, 0, bmpButton.Width, m_DrawRect.Height), sf);
                brText.Dispose();
            }
            gr.Dispose(); grPushed.Dispose(); sf.Dispose();

            // RoundCorner returns the bitmap that is kept, which is why both knob fields are
            // reassigned.
            bmpButton = GraphicsUtil.RoundCorner(bmpButton, 5, Color.Black);

            //	バックを生成
            bmpBody = new Bitmap(m_DrawRect.Width, m_DrawRect.Height);

            bmpButtonPushed = GraphicsUtil.RoundCorner(bmpButtonPushed, 5, Color.Black);
        }

        private void m_PicBox_Paint(object sender, PaintEventArgs e)
        {
            // Before the first Draw there is no knob to paint.
            if (bmpButton == null) return;

            Paint(e.Graphics);
        }

        protected virtual void Paint(Graphics gr)
        {
            // This clamp keeps drags inside the draw rectangle. It changes ButtonLeft itself, not
            // only the drawn position.
            if (ButtonLeft < m_DrawRect.Left) ButtonLeft = m_DrawRect.Left;
            if (ButtonLeft + bmpButton.Width > m_DrawRect.Right) ButtonLeft = m_DrawRect.Right - bmpButton.Width;

            if (Mouse.IsDown)
            {
                gr.DrawImage(bmpButtonPushed, ButtonLeft, 0);
            }
            else
            {
                gr.DrawImage(bmpButton, ButtonLeft, 0);
            }

            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;

            // On/off mode shows the left caption on the knob and the right caption on the track to
            // its right.
            if (IsOnOff)
            {
                gr.DrawString(m_CaptionLeft, m_TextFont, new SolidBrush(m_TextColor), new RectangleF(ButtonLeft, 0, bmpButton.Width, m_DrawRect.Height), sf);
            }
            if (IsOnOff)
            {
                gr.DrawString(m_CaptionRight, m_TextFont, new SolidBrush(m_TextColor), new RectangleF(ButtonLeft + bmpButton.Width, 0, m_DrawRect.Width - bmpButton.Width, m_DrawRect.Height), sf);
            }
            sf.Dispose();
        }
    }
}
