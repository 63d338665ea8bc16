/*
 * Paints control looks onto GDI+ surfaces: gradient buttons, filled labels with a border and
 * aligned text, and borders with rounded corners cut from ellipse quadrants. Every Button or Label
 * overload that takes a bitmap, size or picture box only creates or wraps a Graphics and forwards
 * to the overload that takes a Graphics, so each kind of drawing lives in one method.
 * ButtonTextColor is static state read by every Button call. The Label overloads always pass
 * RoundBorderFlags.None, and DrawRoundBorder is the separate entry point for rounded outlines.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace PrisaVel
{
    public class ELRAFENControlPaint
    {
        /// <summary>
        /// Shared by the whole process, so changing it affects every button drawn afterwards.
        /// </summary>
        public static Color ButtonTextColor = Color.Black;

        /// <summary>
        /// Wraps bmp in a Graphics and forwards to the Graphics overload with the same rect.
        /// </summary>
        public static void Button(Bitmap bmp, Rectangle rect, Font Font, string Text)
        {
            Graphics gr = Graphics.FromImage(bmp);
            Button(gr, rect, Font, Text);
            gr.Dispose();
        }

        /// <summary>
        /// Creates a bitmap of the given size, forwards with a rectangle covering all of it, and
        /// returns that bitmap, which the caller then owns.
        /// </summary>
        public static Bitmap Button(System.Drawing.Size size, Font Font, string Text)
        {
            Bitmap bmp = new Bitmap(size.Width,size.Height);
            Graphics gr = Graphics.FromImage(bmp);
            Button(gr, new Rectangle(0, 0, size.Width, size.Height), Font, Text);
            gr.Dispose();
            return bmp;
        }

        /// <summary>
        /// Builds two button images of rect's size on white, each made of one gray line per row.
        /// The first image darkens by 2 per row. The second starts from the base color plus 128,
        /// capped at 255, and darkens by 3 per row. Any text is centered on both images in
        /// ButtonTextColor, and each image is then passed to GraphicsUtil.RoundCorner with radius 5
        /// and black. The first image, the button, is then drawn onto gr at rect.
        /// </summary>
        public static void Button(Graphics gr, Rectangle rect, Font Font, string Text)
        {
            // Centering on both axes keeps the text in the middle of the button whatever its size.
            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;

            Bitmap bmp = new Bitmap(rect.Width, rect.Height);
            Graphics gr1 = Graphics.FromImage(bmp);

            Bitmap bmp2 = new Bitmap(bmp);
            Graphics gr2 = Graphics.FromImage(bmp2);

            gr1.Clear(Color.White);
            gr2.Clear(Color.White);

            // The start color is white, so R, G and B all begin at 255 and both gradients stay
            // gray.
            Color color = Color.White;
            int R = color.R;
            int G = color.G;
            int B = color.B;
            // The second gradient starts at the base channel plus 128, capped at 255. From white
            // that is 255; from a channel of 100 it would be 228.
            int R2 = (color.R+128>255)?255:(color.R +128);
            int G2 = (color.G + 128 > 255) ? 255 : (color.G + 128);
            int B2 = (color.B + 128 > 255) ? 255 : (color.B + 128);
            // One horizontal line per row, so each gradient runs from top to bottom over exactly
            // rect.Height rows.
            for (int i = 0; i < rect.Height; i++)
            {
                Color c1 = Color.FromArgb(R,G,B);
                Pen pen1 = new Pen(c1);
                gr1.DrawLine(
                    pen1,
                    0,
                    i,
                    bmp.Width,
                    i);
                pen1.Dispose();

                // Darkens by 2 per row and clamps at 0. Row 10 is 235, and from row 128 on the
                // line is black.
                R = ((R-2) < 0) ? 0 : (R-2);
                G = ((G-2) < 0) ? 0 : (G-2);
                B = ((B-2) < 0) ? 0 : (B-2);

                Color c2 = Color.FromArgb(R2, G2, B2);
                Pen pen2 = new Pen(c2);
                gr2.DrawLine(
                    pen2,
                    0,
                    i,
                    bmp.Width,
                    i);
                pen2.Dispose();

                // Darkens by 3 per row and clamps at 0. Row 10 is 225, and from row 85 on the line
                // is black.
                R2 = ((R2-3) < 0) ? 0 : (R2-3);
                G2 = ((G2-3) < 0) ? 0 : (G2-3);
                B2 = ((B2 - 3) < 0) ? 0 : (B2 - 3);
            }
            // Empty text skips drawing; a null Text throws NullReferenceException here.
            if (Text.Length > 0)
            {
                // The text must go over the gradient, so this has to follow the row loop.
                Brush brText = new SolidBrush(ButtonTextColor);
                gr1.DrawString(Text,
                    Font,
                    brText,
                    new RectangleF(0, 0, bmp.Width, rect.Height),
                    sf);
                gr2.DrawString(Text,
                    Font,
                    brText,
                    new RectangleF(0, 0, bmp.Width, rect.Height),
                    sf);
                brText.Dispose();
            }           

            bmp = GraphicsUtil.RoundCorner(bmp, 5, Color.Black);
            bmp2 = GraphicsUtil.RoundCorner(bmp2, 5, Color.Black);
            gr.DrawImage(bmp, rect);
            sf.Dispose(); gr1.Dispose(); gr2.Dispose(); bmp.Dispose(); bmp2.Dispose();
        }

        /// <summary>
        /// Renders into a new bitmap sized to picBox using picBox's own font, then sets that bitmap
        /// as picBox.Image. The previous image is replaced, not disposed, and the new bitmap is
        /// also returned.
        /// </summary>
        public static Bitmap Label(string Text,PictureBox picBox, Color ForeColor, Color BackColor, Color BorderColor, ContentAlignment TextAlign)
        {
            Bitmap bmp = new Bitmap(picBox.Width, picBox.Height);
            Graphics gr = Graphics.FromImage(bmp);

            Label(Text, gr, new Rectangle(0, 0, picBox.Width, picBox.Height), picBox.Font, ForeColor, BackColor, BorderColor, TextAlign, RoundBorderFlags.None);
            gr.Dispose();

            picBox.Image = bmp;

            return bmp;
        }

        /// <summary>
        /// Returns a new bitmap of Size with the label drawn over its whole area.
        /// </summary>
        public static Bitmap Label(string Text, System.Drawing.Size Size, Font Font, Color ForeColor, Color BackColor, Color BorderColor, ContentAlignment TextAlign)
        {
            Bitmap bmp = new Bitmap(Size.Width, Size.Height);
            Graphics gr = Graphics.FromImage(bmp);
            Label(Text, gr, new Rectangle(0, 0, Size.Width, Size.Height), Font, ForeColor, BackColor, BorderColor, TextAlign, RoundBorderFlags.None);
            gr.Dispose();

            return bmp;
        }

       
        /// <summary>
        /// Draws the label into Rect of an existing bitmap through a Graphics wrapped around it.
        /// </summary>
        public static void Label(string Text, Bitmap bmp, Rectangle Rect, Font Font, Color ForeColor, Color BackColor, Color BorderColor, ContentAlignment TextAlign)
        {
            Graphics gr = Graphics.FromImage(bmp);
            Label(Text, gr, Rect, Font, ForeColor, BackColor, BorderColor, TextAlign, RoundBorderFlags.None);
            gr.Dispose();
        }

        public static void Label(string Text, Graphics gr, Rectangle Rect, Font Font, Color ForeColor, Color BackColor, Color BorderColor, ContentAlignment TextAlign, RoundBorderFlags Flags)
        {          
            using (Brush brBack = new SolidBrush(BackColor)) gr.FillRectangle(brBack, Rect);
            // Width and height are reduced by 1 because DrawRectangle covers one pixel more than
            // its size. A 100x30 rect at the origin is outlined on x 0..99 and y 0..29.
            using (Pen penBorder = new Pen(BorderColor)) gr.DrawRectangle(penBorder, new Rectangle(Rect.Left,Rect.Top,Rect.Width-1,Rect.Height-1));

            StringFormat sf = new StringFormat();
            // The Left/Center/Right part of TextAlign sets Alignment to Near/Center/Far, and the
            // Top/Middle/Bottom part sets LineAlignment the same way. A value outside the nine
            // cases keeps the StringFormat defaults.
            switch (TextAlign)
            {
                case ContentAlignment.TopLeft:
                    sf.Alignment = StringAlignment.Near;
                    sf.LineAlignment = StringAlignment.Near;
                    break;
                case ContentAlignment.TopCenter:
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Near;
                    break;
                case ContentAlignment.TopRight:
                    sf.Alignment = StringAlignment.Far;
                    sf.LineAlignment = StringAlignment.Near;
                    break;
                case ContentAlignment.MiddleLeft:
                    sf.Alignment = StringAlignment.Near;
                    sf.LineAlignment = StringAlignment.Center;
                    break;
                case ContentAlignment.MiddleCenter:
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Center;
                    break;
                case ContentAlignment.MiddleRight:
                    sf.Alignment = StringAlignment.Far;
                    sf.LineAlignment = StringAlignment.Center;
                    break;
                case ContentAlignment.BottomLeft:
                    sf.Alignment = StringAlignment.Near;
                    sf.LineAlignment = StringAlignment.Far;
                    break;
                case ContentAlignment.BottomCenter:
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Far;
                    break;
                case ContentAlignment.BottomRight:
                    sf.Alignment = StringAlignment.Far;
                    sf.LineAlignment = StringAlignment.Far;
                    break;
            }

            // Text is laid out inside Rect, so it wraps at Rect's width.
            using (Brush brText = new SolidBrush(ForeColor)) gr.DrawString(Text, Font, brText, Rect, sf);
            sf.Dispose();
           
        }

        /// <summary>
        /// Draws a BackColor shape outlined in BorderColor, with corners chosen by Flags. Left or
        /// Right makes a corner half the rectangle's height, which gives a pill-shaped end on that
        /// side.
        /// </summary>
        public static void DrawRoundBorder(Graphics gr, Rectangle Rect, int Radius, Color BackColor, Color BorderColor, Color TranceparentColor, RoundBorderFlags Flags)
        {
            // With no flags, only a plain rectangle outline is drawn, with no background fill.
            if (Flags == RoundBorderFlags.None)
            {
                gr.DrawRectangle(new Pen(BorderColor), new Rectangle(Rect.Left, Rect.Top, Rect.Width - 1, Rect.Height - 1));
                return;
            }

            int CornerWidth = Radius;
            int CornerHeight = Radius;
            // Left or Right makes each corner half the rectangle's height, so the two corners on
            // that side join into a half ellipse. A height of 40 gives 20-pixel corners, and odd
            // heights round down.
            if ((Flags & RoundBorderFlags.Left) != 0 || (Flags & RoundBorderFlags.Right) != 0)
            {
                CornerHeight = Rect.Height / 2;
            }

            // One full ellipse of twice the corner size holds all four corners, one per quadrant.
            // Radius 8 with a 40-high Left-rounded rect gives a 16x40 ellipse with 8x20 quadrants.
            // A zero Radius or height makes a zero-sized bitmap, which the Bitmap constructor
            // rejects with an exception.
            Bitmap bmpCorner = new Bitmap(CornerWidth * 2, CornerHeight * 2);
            Graphics grCorner = Graphics.FromImage(bmpCorner);

            Brush brBack = new SolidBrush(BackColor);
            Pen penBorder = new Pen(BorderColor);

            // The area outside the ellipse is painted TranceparentColor and shows wherever a
            // corner is copied onto gr.
            grCorner.Clear(TranceparentColor);
            grCorner.FillEllipse(brBack, new Rectangle(0, 0, bmpCorner.Width - 1, bmpCorner.Height - 1));
            grCorner.DrawEllipse(penBorder, new Rectangle(0, 0, bmpCorner.Width - 1, bmpCorner.Height - 1));

            // Fills the central band between the corner columns at full height. With Radius 8 and
            // a 100-wide rect at the origin, it covers x from 8 to 91.
            gr.FillRectangle(brBack, new Rectangle(Rect.Left + Radius, Rect.Top, Rect.Width - Radius * 2, Rect.Height));

            gr.DrawLine(penBorder,Rect.Left + Radius,Rect.Top,Rect.Right - Radius,Rect.Top);
            gr.DrawLine(penBorder, Rect.Left + Radius, Rect.Bottom, Rect.Right - Radius, Rect.Bottom);

            // The middle section is filled edge to edge and gets vertical side lines only when the
            // rect is taller than two corner heights.
            if (Rect.Height > CornerHeight * 2)
            {
                gr.FillRectangle(brBack, new Rectangle(Rect.Left, Rect.Top + Radius, Rect.Width, Rect.Height - Radius * 2));
                gr.DrawLine(penBorder, Rect.Left, Rect.Top + Radius, Rect.Left, Rect.Bottom - Radius);
                gr.DrawLine(penBorder, Rect.Right, Rect.Top + Radius, Rect.Right, Rect.Bottom - Radius);
            }

            // Each block below copies one quadrant of the ellipse into a corner of Rect. The
            // source rectangles pick the top-left, bottom-left, top-right and bottom-right
            // quadrants in turn.
            if ((Flags & RoundBorderFlags.Left) != 0 || (Flags & RoundBorderFlags.LeftTop) != 0 )
            {
                gr.DrawImage(bmpCorner,
                       new Rectangle(Rect.X,Rect.Y,CornerWidth, CornerHeight),
                       new Rectangle(0, 0, CornerWidth, CornerHeight), GraphicsUnit.Pixel);
            }
            if ((Flags & RoundBorderFlags.Left) != 0 || (Flags & RoundBorderFlags.LeftBottom) != 0)
            {
                gr.DrawImage(bmpCorner,
                    new Rectangle(Rect.X,Rect.Bottom - CornerHeight,CornerWidth,CornerHeight),
                    new Rectangle(0,CornerHeight,CornerWidth,CornerHeight), GraphicsUnit.Pixel);
            }
            if ((Flags & RoundBorderFlags.Right) != 0 || (Flags & RoundBorderFlags.RightTop) != 0)
            {
                gr.DrawImage(bmpCorner,
                    new Rectangle(Rect.Right - CornerWidth, Rect.Y, CornerWidth, CornerHeight),
                    new Rectangle(CornerWidth, 0, CornerWidth, CornerHeight),GraphicsUnit.Pixel);
            }
            if ((Flags & RoundBorderFlags.Right) != 0 || (Flags & RoundBorderFlags.RightBottom) != 0)
            {
                gr.DrawImage(bmpCorner,
                    new Rectangle(Rect.Right - CornerWidth, Rect.Bottom - CornerHeight, CornerWidth, CornerHeight),
                    new Rectangle(CornerWidth, CornerHeight, CornerWidth, CornerHeight), GraphicsUnit.Pixel);
            }
            penBorder.Dispose(); brBack.Dispose(); grCorner.Dispose(); bmpCorner.Dispose();
        }
    }
}
