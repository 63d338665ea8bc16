/*
 * Turns the slider into a two-state switch whose knob is half the control's width. DrawButton
 * builds one strip wider than the control, holding a blue On gradient, the knob and a gray Off
 * gradient. Paint then shifts that whole strip with the knob, so the face slides along instead of
 * being redrawn on each move, and it lays the pressed knob on top while the mouse is held.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PrisaVel
{
    public class ELRAFENOnOff : ELRAFENSlider
    {
        /// <summary>
        /// ELRAFENOnOffオブジェクトを初期化します
        /// </summary>
        public ELRAFENOnOff(PictureBox PicBox)
            : base(PicBox, "", "On", "Off", 0.5f)
        {
            // With this flag set, the base mouse-down handler does not start the knob moving, so
            // it moves only by drag, by the release snap or through Checked.
            IsOnOff = true;
        }

        protected override void DrawButton()
        {
            DrawButtonTop(Color.FromArgb(222, 222, 222));

            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;

            bmpBody.Dispose();
            // The strip is 2×Width−knob wide, with the knob drawn at x=Width−knob. For Width 100
            // and a 50-wide knob the strip is 150 wide: On region 0–75, knob 50–100, Off region
            // 75–150.
            bmpBody = new Bitmap(m_DrawRect.Width * 2 - bmpButton.Width, m_DrawRect.Height);
            Graphics gr = Graphics.FromImage(bmpBody);

            gr.Clear(Color.White);

            int cng = 2;
            int R = 192; int G = 192; int B = 192;
            int RedOn = 0;
            int GreenOn = 0;
            // Blue starts Height×2 below 255, floored at 0, and gains 2 per row, so a 20-pixel
            // control runs from 215 to 253.
            int BlueOn = (255 - m_DrawRect.Height * cng);
            for (int x = 0; x < m_DrawRect.Height; x++)
            {
                Color Color = Color.FromArgb(RedOn, GreenOn, BlueOn < 0 ? 0 : BlueOn);
                using (Pen pen = new Pen(Color)) gr.DrawLine(pen, 0, x, m_DrawRect.Width - bmpButton.Width / 2, x);

                RedOn = RedOn + cng > 255 ? 255 : RedOn + cng;
                GreenOn = GreenOn + cng > 255 ? 255 : GreenOn + cng;
                BlueOn = BlueOn + cng > 255 ? 255 : BlueOn + cng;

                Color Color2 = Color.FromArgb(R, G, B);
                using (Pen pen = new Pen(Color2)) gr.DrawLine(pen, m_DrawRect.Width - bmpButton.Width / 2, x, bmpBody.Width, x);
                R = R + cng > 255 ? 255 : R + cng;
                G = G + cng > 255 ? 255 : G + cng;
                B = B + cng > 255 ? 255 : B + cng;
            }

            using (Brush brText = new SolidBrush(m_TextColor)) gr.DrawString(m_CaptionLeft, m_TextFont, brText, new RectangleF(0, 0, m_DrawRect.Width - bmpButton.Width, m_DrawRect.Height), sf);
            gr.DrawString(m_CaptionRight, m_TextFont, Brushes.Gray, new RectangleF(m_DrawRect.Width, 0, m_DrawRect.Width - bmpButton.Width, m_DrawRect.Height), sf);

            gr.DrawImage(bmpButton, m_DrawRect.Width - bmpButton.Width, 0);
            gr.Dispose(); sf.Dispose();

            bmpBody = GraphicsUtil.RoundCorner(bmpBody, 5, Color.Black);
        }

        protected override void Paint(Graphics gr)
        {
            if (ButtonLeft < m_DrawRect.Left) ButtonLeft = m_DrawRect.Left;
            if (ButtonLeft + bmpButton.Width > m_DrawRect.Right) ButtonLeft = m_DrawRect.Right - bmpButton.Width;

            // Offsetting by Width−knob puts the strip's knob at ButtonLeft. With the numbers
            // above, ButtonLeft 0 draws the strip from −50 and shows the Off side, and ButtonLeft
            // 50 draws it from 0 and shows On.
            gr.DrawImage(bmpBody, ButtonLeft - (m_DrawRect.Width - bmpButton.Width), 0);
            if (Mouse.IsDown)
            {
                gr.DrawImage(bmpButtonPushed, ButtonLeft, 0);
            }
            GraphicsUtil.DrawRoundCorner(gr, m_DrawRect, 5, m_PictureBackColor);
        }
    }
}
