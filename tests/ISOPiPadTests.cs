using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Xunit;

namespace PrisaVel.Tests
{
    public class ISOPiPadTests
    {
        static readonly Color Back = Color.FromArgb(0, 0, 128);
        static readonly Color[] IconColors = { Color.FromArgb(255, 0, 0), Color.FromArgb(0, 255, 0) };
        static readonly Rectangle IconRow = new Rectangle(20, 30, 160, 40);

        TestBox box;
        ISOPiPad pad;
        List<int> changed = new List<int>();

        /// <summary>A shown pad of two pages of three icons, in the colours of IconColors.</summary>
        void MakePad()
        {
            box = Util.ShownBox(320, 240);
            pad = new ISOPiPad(box, new Size(20, 30));
            pad.BackgloundImage = Util.Solid(320, 240, Back);
            for (int p = 0; p < 2; p++)
            {
                PadPage pg = pad.NewPage();
                pg.Name = "Page " + p;
                pg.MemberID = "m" + p;
                for (int i = 0; i < 3; i++)
                {
                    pad.AddItem(pg.MemberID, new PadItem { Num = i, Name = "Item" + i, Icon = Util.Solid(40, 40, IconColors[p]), Rect = new Rectangle(0, 0, 40, 40) });
                }
            }
            pad.SetMenuPosition();
            pad.PageChanged += delegate (int page) { changed.Add(page); };
            Util.Pump(20);
        }

        /// <summary>The page's icons stand at rest in their places, and no other page's icons show.</summary>
        bool Shows(int page)
        {
            Bitmap shot = box.Shot();
            return Util.Same(IconColors[page], shot.GetPixel(20, 50)) && Util.Same(IconColors[page], shot.GetPixel(59, 50))
                && Util.Same(Back, shot.GetPixel(19, 50)) && Util.Same(Back, shot.GetPixel(60, 50))
                && !Util.Any(shot, IconRow, c => Util.Same(c, IconColors[1 - page]));
        }

        /// <summary>Runs the animation until the pad shows the page over its own background again.</summary>
        bool Ends(int page, Image back)
        {
            return Util.Until(() => box.Image == back && Shows(page));
        }

        [Fact]
        public void AddItemUsesTheLastPageOfItsMemberOpensANewPageWhenFullOrFallsBackToPageZero()
        {
            pad = new ISOPiPad(Util.ShownBox(320, 240), new Size(20, 30));
            pad.PageMaxItem = 2;
            PadPage a = pad.NewPage(); a.MemberID = "a"; a.Name = "A";
            PadPage b = pad.NewPage(); b.MemberID = "b";
            PadItem unknown = new PadItem(), a1 = new PadItem(), a2 = new PadItem(), a3 = new PadItem(), b1 = new PadItem();
            pad.AddItem("nobody", unknown);
            pad.AddItem("a", a1);
            pad.AddItem("a", a2);
            pad.AddItem("a", a3);
            pad.AddItem("b", b1);
            PadItem unknown2 = new PadItem(), unknown3 = new PadItem();
            pad.AddItem("nobody", unknown2);
            pad.AddItem("nobody", unknown3);

            Assert.Equal(4, pad.Pages.Count);
            Assert.Equal(new[] { unknown, a1 }, pad.Pages[0].Items);
            Assert.Equal(new[] { a2, a3 }, pad.Pages[1].Items);
            Assert.Equal("a", pad.Pages[1].MemberID);
            Assert.Equal("A", pad.Pages[1].Name);
            Assert.Equal(new[] { unknown2, unknown3 }, pad.Pages[2].Items);
            Assert.Equal(new[] { b1 }, pad.Pages[3].Items);
        }

        [Fact]
        public void SetMenuPositionLaysItemsOutInRowsInsideTheDrawRectangle()
        {
            pad = new ISOPiPad(Util.ShownBox(320, 240), new Size(20, 30));
            PadPage pg = pad.NewPage();
            for (int i = 0; i < 6; i++) pg.Items.Add(new PadItem { Rect = new Rectangle(0, 0, 40, 40) });
            pad.SetMenuPosition();

            Assert.Equal(new[] { 20, 80, 140, 200, 260, 20 }, pg.Items.ConvertAll(pi => pi.Rect.X));
            Assert.Equal(new[] { 30, 30, 30, 30, 30, 100 }, pg.Items.ConvertAll(pi => pi.Rect.Y));
        }

        [Fact]
        public void PaintsThePageOverItsRoundedBackgroundImageFile()
        {
            MakePad();
            string file = Path.Combine(Path.GetTempPath(), "prisavel-pad-back.png");
            Util.Solid(320, 240, Back).Save(file);
            pad.BackgloundImageFile = file;
            Bitmap shot = box.Shot();

            Assert.True(Util.Same(Color.Azure, shot.GetPixel(0, 0)));
            Assert.True(Util.Same(Back, shot.GetPixel(300, 200)));
            Assert.True(Util.Same(IconColors[0], shot.GetPixel(40, 50)));
            Assert.True(Util.Any(shot, new Rectangle(20, 72, 160, 30), c => c.R > 200 && c.B > 200), "item names");
            Assert.True(Util.Any(shot, new Rectangle(0, 12, 320, 16), c => c.R > 200 && c.G > 200), "numbers and page name");
            Assert.True(Util.Same(Color.White, shot.GetPixel(146, 21)), "dot of the current page");
            Assert.True(Util.Same(Color.Gray, shot.GetPixel(161, 21)), "dot of the other page");
        }

        [Fact]
        public void DragFartherThanScrollStartMinTurnsToTheNextAndPreviousPage()
        {
            MakePad();
            box.Drag(250, 200, -150, 5);
            Assert.True(Util.Until(() => Shows(1)));
            Assert.Equal(new[] { 1 }, changed);

            box.Drag(100, 200, 150, 5);
            Assert.True(Util.Until(() => Shows(0)));
            Assert.Equal(new[] { 1, 0 }, changed);

            // Pressed again while the page still turns, the page follows the pointer step by step.
            box.Drag(250, 200, -150, 5);
            box.Down(100, 200);
            for (int x = 105; x <= 120; x += 5) box.MoveTo(x, 200);
            Assert.True(Util.Same(IconColors[1], box.Shot().GetPixel(215, 50)), "moved by 20");
            box.Up(120, 200);
            Assert.True(Util.Until(() => Shows(1)));
        }

        [Fact]
        public void ShortDragsAndDragsPastTheFirstOrLastPageSpringBack()
        {
            MakePad();
            box.Drag(250, 200, -30, 5, false);
            Assert.True(Util.Same(Back, box.Shot().GetPixel(40, 50)), "the page follows the drag");
            box.Up(220, 200);
            Assert.True(Util.Until(() => Shows(0)));

            box.Drag(50, 200, 150, 5);
            Assert.True(Util.Until(() => Shows(0)));

            pad.SetPage(1);
            box.Drag(250, 200, -150, 5);
            Assert.True(Util.Until(() => Shows(1)));
            Util.Pump(300);
            Assert.Empty(changed);
        }

        [Fact]
        public void PressOnAnItemClicksAndGrowsItForAWhileAndMoveOverItRaisesContain()
        {
            MakePad();
            var clicks = new List<string>();
            var contains = new List<string>();
            pad.Click += delegate (PadItem pi, int page) { clicks.Add(pi.Name + "@" + page); };
            pad.Contain += delegate (PadItem pi, int page) { contains.Add(pi.Name + "@" + page); };

            box.MoveTo(100, 50);
            box.MoveTo(100, 150);
            Assert.Equal(new[] { "Item1@0" }, contains);

            box.Down(160, 50);
            box.Up(160, 50);
            Util.Pump(600);
            Assert.Equal(new[] { "Item2@0" }, clicks);
            Assert.True(Util.Same(Back, box.Shot().GetPixel(135, 50)), "a quick click does not grow the item");

            box.Down(160, 50);
            Assert.True(Util.Until(() => Util.Same(IconColors[0], box.Shot().GetPixel(135, 50))), "held, the item grows");
            Assert.True(Util.Until(() => Util.Same(Back, box.Shot().GetPixel(135, 50))), "and then shrinks back");
            box.Up(160, 50);
        }

        [Fact]
        public void RollTurnsToThePageForwardsAndBackwards()
        {
            MakePad();
            Image back = box.Image;
            pad.Roll(1);
            Assert.True(Ends(1, back));
            pad.Roll(0);
            Assert.True(Ends(0, back));

            Bitmap split = Util.Solid(320, 240, Color.Yellow);
            using (Graphics gr = Graphics.FromImage(split)) gr.FillRectangle(Brushes.Cyan, 160, 0, 160, 240);
            pad.BackgloundImage = split;
            back = box.Image;
            pad.Roll(1);
            Assert.True(Util.Until(() => box.Image != back));
            Assert.True(Util.Same(Color.Yellow, ((Bitmap)box.Image).GetPixel(0, 120)), "the left edge shows the page that rolls away");
            Assert.True(Util.Until(() => box.Image == back));
        }

        [Fact]
        public void CurtainTurnsToThePageOverTheBackgroundAndADragShowsOnlyTheMovingPages()
        {
            MakePad();
            Image back = box.Image;
            pad.Curtain(1);
            Assert.True(Ends(1, back));
            box.Drag(250, 200, -30, 5, false);
            Assert.True(Util.Same(Back, box.Shot().GetPixel(40, 50)), "no frozen copy of the page");
            box.Up(220, 200);
            Assert.True(Util.Until(() => Shows(1)));

            pad.Curtain(0);
            Assert.True(Ends(0, back));
        }
    }
}
