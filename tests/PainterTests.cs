using System;
using System.Drawing;
using Xunit;

namespace PrisaVel.Tests
{
    public class PainterTests
    {
        static readonly Color Red = Color.FromArgb(255, 0, 0), Blue = Color.FromArgb(0, 0, 255), Black = Color.FromArgb(0, 0, 0);

        /// <summary>The bounds of the pixels of bmp that match.</summary>
        static Rectangle Bounds(Bitmap bmp, Func<Color, bool> match)
        {
            int left = bmp.Width, top = bmp.Height, right = -1, bottom = -1;
            for (int x = 0; x < bmp.Width; x++)
                for (int y = 0; y < bmp.Height; y++)
                    if (match(bmp.GetPixel(x, y)))
                    {
                        left = Math.Min(left, x); right = Math.Max(right, x);
                        top = Math.Min(top, y); bottom = Math.Max(bottom, y);
                    }
            return Rectangle.FromLTRB(left, top, right + 1, bottom + 1);
        }

        [Fact]
        public void LabelFillsFramesAndAlignsItsTextInEachOfTheNinePlaces()
        {
            Font font = new Font(FontFamily.GenericSansSerif, 10f);
            foreach (ContentAlignment align in Enum.GetValues(typeof(ContentAlignment)))
            {
                Bitmap bmp = ELRAFENControlPaint.Label("Hi", new Size(150, 60), font, Red, Color.White, Blue, align);
                Assert.True(Util.Same(Blue, bmp.GetPixel(0, 0)) && Util.Same(Blue, bmp.GetPixel(149, 59)), "border");
                Assert.True(Util.Same(Color.White, bmp.GetPixel(1, 58)), "fill");

                Rectangle text = Bounds(bmp, c => c.R > 200 && c.G < 120);
                string name = align.ToString();
                int column = name.EndsWith("Left") ? 0 : name.EndsWith("Center") ? 1 : 2;
                int row = name.StartsWith("Top") ? 0 : name.StartsWith("Middle") ? 1 : 2;
                Assert.True(column == (text.Left + text.Right) / 2 / 50 && row == (text.Top + text.Bottom) / 2 / 20, name + " at " + text);
            }

            TestBox box = Util.ShownBox(80, 30);
            Bitmap onBox = ELRAFENControlPaint.Label("Hi", box, Red, Color.White, Blue, ContentAlignment.MiddleCenter);
            Assert.Same(onBox, box.Image);
            Assert.Equal(new Size(80, 30), onBox.Size);
        }

        /// <summary>Which corners of a 100x40 DrawRoundBorder with radius 8 show the transparent colour.</summary>
        static string Corners(RoundBorderFlags flags)
        {
            Bitmap bmp = Util.Solid(100, 40, Color.White);
            using (Graphics gr = Graphics.FromImage(bmp))
                ELRAFENControlPaint.DrawRoundBorder(gr, new Rectangle(0, 0, 100, 40), 8, Color.Yellow, Blue, Color.Magenta, flags);
            string corners = "";
            Point[] points = { new Point(0, 0), new Point(99, 0), new Point(0, 39), new Point(99, 39), new Point(0, 12), new Point(99, 12) };
            foreach (Point p in points)
                corners += Util.Same(Color.Magenta, bmp.GetPixel(p.X, p.Y)) ? "x" : ".";
            return corners;
        }

        [Fact]
        public void DrawRoundBorderRoundsTheCornersOfItsFlags()
        {
            Bitmap plain = Util.Solid(100, 40, Color.White);
            using (Graphics gr = Graphics.FromImage(plain))
                ELRAFENControlPaint.DrawRoundBorder(gr, new Rectangle(0, 0, 100, 40), 8, Color.Yellow, Blue, Color.Magenta, RoundBorderFlags.None);
            Assert.True(Util.Same(Blue, plain.GetPixel(0, 0)) && Util.Same(Color.White, plain.GetPixel(50, 20)), "None: an outline only");

            // top-left, top-right, bottom-left, bottom-right, then half way down the left and right sides
            Assert.Equal("x.x.x.", Corners(RoundBorderFlags.Left));
            Assert.Equal(".x.x.x", Corners(RoundBorderFlags.Right));
            Assert.Equal("x.....", Corners(RoundBorderFlags.LeftTop));
            Assert.Equal(".x....", Corners(RoundBorderFlags.RightTop));
            Assert.Equal("..x...", Corners(RoundBorderFlags.LeftBottom));
            Assert.Equal("...x..", Corners(RoundBorderFlags.RightBottom));
        }

        [Fact]
        public void ButtonDrawsAGrayGradientWithItsText()
        {
            Color before = ELRAFENControlPaint.ButtonTextColor;
            ELRAFENControlPaint.ButtonTextColor = Red;
            try
            {
                Bitmap bmp = ELRAFENControlPaint.Button(new Size(100, 30), new Font(FontFamily.GenericSansSerif, 12f), "OK");
                Color top = bmp.GetPixel(10, 1), bottom = bmp.GetPixel(10, 28);
                Assert.True(top.R == top.G && top.G == top.B && top.R > bottom.R && bottom.R == bottom.B, top + " over " + bottom);
                Assert.True(Util.Any(bmp, new Rectangle(30, 5, 40, 20), c => c.R > 200 && c.G < 80 && c.B < 80), "text");
            }
            finally
            {
                ELRAFENControlPaint.ButtonTextColor = before;
            }
        }

        /// <summary>
        /// A second picture shorter than the frame is refused and leaves the first one unlocked; a
        /// first picture of another size gets a frame of its own size.
        /// </summary>
        static void RollFollowsTheFirstPicturesSize(Func<int, int, Bitmap, Bitmap, Bitmap> roll)
        {
            Bitmap first = Util.Solid(160, 120, Red);
            Assert.Throws<ArgumentException>(() => roll(2, 4, first, Util.Solid(160, 60, Blue)));
            foreach (Bitmap picture in new[] { Util.Solid(200, 150, Red), first })
            {
                Bitmap frame = roll(2, 4, picture, Util.Solid(picture.Width, picture.Height, Blue));
                Assert.Equal(picture.Size, frame.Size);
                Assert.True(Util.Same(Red, frame.GetPixel(picture.Width / 4, picture.Height / 4)), "first " + picture.Size);
                Assert.True(Util.Same(Blue, frame.GetPixel(picture.Width * 3 / 4, picture.Height * 3 / 4)), "second " + picture.Size);
            }
        }

        [Fact]
        public void RollV3DDrawsTheFirstPictureAboveTheSeamAndTheSecondBelow()
        {
            ELRAFENRollV3D roll = new ELRAFENRollV3D();
            foreach (int step in new[] { 1, 3 })
            {
                Bitmap frame = roll.Roll(step, 4, Util.Solid(160, 120, Red), Util.Solid(160, 120, Blue));
                int seam = 120 * step / 4;
                Assert.True(Util.Same(Red, frame.GetPixel(80, 2)) && Util.Same(Red, frame.GetPixel(80, seam - 2)), "step " + step);
                Assert.True(Util.Same(Blue, frame.GetPixel(80, seam + 1)) && Util.Same(Blue, frame.GetPixel(80, 117)), "step " + step);
                Assert.True(Util.Same(Black, frame.GetPixel(1, step == 1 ? 1 : 117)), "the far edge is narrower");
            }
            RollFollowsTheFirstPicturesSize(roll.Roll);
        }

        [Fact]
        public void RollH3DFramesHoldOnlyTheTwoPicturesColoursOnBlack()
        {
            ELRAFENRollH3D roll = new ELRAFENRollH3D();
            for (int step = 1; step < 4; step++)
            {
                Bitmap frame = roll.Roll(step, 4, Util.Solid(160, 120, Red), Util.Solid(160, 120, Blue));
                int seam = 160 * step / 4;
                Assert.True(Util.Same(Red, frame.GetPixel(seam - 2, 60)) && Util.Same(Blue, frame.GetPixel(seam + 1, 60)), "step " + step);
                Assert.False(Util.Any(frame, new Rectangle(0, 0, 160, 120), c => !Util.Same(c, Red) && !Util.Same(c, Blue) && !Util.Same(c, Black)), "step " + step);
            }
            RollFollowsTheFirstPicturesSize(roll.Roll);
        }

        [Fact]
        public void CurtainMovesTheFirstPictureDownThroughTheBodyByStep()
        {
            Bitmap picture = Util.Solid(40, 30, Blue);
            picture.SetPixel(5, 0, Red);
            Bitmap body = Util.Solid(40, 30, Color.White);
            ELRAFENCurtain curtain = new ELRAFENCurtain(body, picture, Util.Solid(40, 30, Color.Green));
            curtain.Step = 10;

            Assert.Same(body, curtain.Curtain());
            Assert.True(Util.Same(Red, body.GetPixel(5, 0)) && Util.Same(Blue, body.GetPixel(5, 29)));
            curtain.Curtain();
            Assert.True(Util.Same(Red, body.GetPixel(5, 10)) && Util.Same(Blue, body.GetPixel(6, 10)));
            Assert.Equal(20, curtain.CurrentY);

            Bitmap wide = Util.Solid(50, 30, Color.White);
            new ELRAFENCurtain(wide, picture, Util.Solid(40, 30, Color.Green)).Curtain();
            Assert.True(Util.Same(Blue, wide.GetPixel(39, 10)) && Util.Same(Color.White, wide.GetPixel(45, 10)), "a wider body keeps its own right side");
            Assert.Same(body, new ELRAFENCurtain(body, picture, Util.Solid(10, 10, Color.Green)).Curtain());
        }

        [Fact]
        public void RoundCornerPaintsTheCornersInTheColourGivenAndKeepsTheInside()
        {
            Bitmap bmp = GraphicsUtil.RoundCorner(Util.Solid(60, 40, Color.Lime), 8, Color.Magenta);
            foreach (Point p in new[] { new Point(0, 0), new Point(59, 0), new Point(0, 39), new Point(59, 39), new Point(1, 1) })
                Assert.True(Util.Same(Color.Magenta, bmp.GetPixel(p.X, p.Y)), p.ToString());
            foreach (Point p in new[] { new Point(30, 0), new Point(0, 20), new Point(59, 20), new Point(30, 39), new Point(30, 20), new Point(4, 4), new Point(55, 35) })
                Assert.True(Util.Same(Color.Lime, bmp.GetPixel(p.X, p.Y)), p.ToString());
        }

        [Fact]
        public void BitmapPointerCopiesAPixelBetweenLockedBitmapsCountingRowsFromTheBottom()
        {
            Bitmap from = Util.Solid(4, 3, Color.White), to = Util.Solid(4, 3, Color.White);
            from.SetPixel(1, 0, Red);
            BitmapPointer bpFrom = new BitmapPointer(from), bpTo = new BitmapPointer(to);
            Assert.Equal(4 * 4 * 2 + 1 * 4, bpFrom.GetIndex(1, 0));
            bpFrom.CopyColorTo(bpFrom.GetIndex(1, 2), bpTo, bpTo.GetIndex(3, 1));
            bpFrom.Unlock();
            bpTo.Unlock();
            Assert.True(Util.Same(Red, to.GetPixel(3, 1)));
        }
    }
}
