using System;
using System.Drawing;
using System.IO;
using Xunit;

namespace PrisaVel.Tests
{
    public class ISOPiPodTests
    {
        static readonly Color[] Colors = { Color.Red, Color.Lime, Color.Blue, Color.Yellow, Color.Magenta, Color.Cyan };

        TestBox box;
        ISOPiPod pod;

        /// <summary>A shown pod of one-colour pictures loaded from files, captioned pic0 and on.</summary>
        void MakePod(int count = 6, int height = 300)
        {
            box = Util.ShownBox(640, height);
            pod = new ISOPiPod(box);
            string folder = Path.Combine(Path.GetTempPath(), "prisavel-pod");
            Directory.CreateDirectory(folder);
            for (int i = 0; i < count; i++)
            {
                string file = Path.Combine(folder, "pic" + i + ".png");
                Util.Solid(100, 80, Colors[i]).Save(file);
                pod.AddImage(file, "pic" + i, null);
            }
        }

        /// <summary>Which picture is drawn wide at (x, y), by default in the middle, or -1.</summary>
        int Current(int x = 285, int y = 100)
        {
            Color c = box.Image == null ? Color.Empty : ((Bitmap)box.Image).GetPixel(x, y);
            return Array.FindIndex(Colors, k => Util.Same(k, c));
        }

        /// <summary>Runs the animation until the picture in the middle has stayed the same for a while.</summary>
        int Settled()
        {
            int last = -2, same = 0;
            Util.Until(() => { int now = Current(); same = now == last ? same + 1 : 0; last = now; return same >= 10; });
            return last;
        }

        [Fact]
        public void DrawShowsTheFourthPictureWideWithItsFadingReflectionAndCaption()
        {
            MakePod();
            pod.Draw();
            Bitmap shot = (Bitmap)box.Image;

            Assert.Equal(3, Current());
            Color upper = shot.GetPixel(285, 213), lower = shot.GetPixel(285, 250);
            Assert.True(upper.R > 240 && upper.G > 240 && upper.B < 20 && upper.A < 255 && lower.A < upper.A, upper + " over " + lower);
            Assert.True(Util.Any(shot, new Rectangle(185, 260, 200, 30), c => c.R > 200 && c.G > 200 && c.B > 200), "caption");
        }

        [Fact]
        public void AFlickMovesToTheNextOrPreviousPicture()
        {
            MakePod();
            pod.Draw();
            box.Drag(400, 100, -100, 10);
            int next = Settled();
            Assert.True(next > 3, "forwards to " + next);

            box.Drag(200, 100, 100, 10);
            int back = Settled();
            Assert.True(back >= 0 && back < next, "backwards to " + back);
        }

        [Fact]
        public void APodLowerThan232PixelsOrWithFewerThanFourPicturesDrawsAndFlicks()
        {
            // The pictures stand 40 pixels above the bottom edge, so a short pod shows their lower part.
            MakePod(6, 150);
            pod.Draw();
            Assert.Equal(3, Current(285, 30));

            // An empty pod takes a flick, then two pictures.
            MakePod(0);
            pod.Draw();
            box.Drag(200, 100, 100, 10);
            Util.Pump(300);
            for (int i = 0; i < 2; i++) pod.AddImage(Util.Solid(100, 80, Colors[i]));
            pod.Draw();
            box.Drag(200, 100, 100, 10);
            Util.Pump(1500);
            Assert.Equal(0, Current(150));
            box.Drag(400, 100, -100, 10);
            Assert.True(Util.Until(() => Current(150) == 1));
        }

        [Fact]
        public void SelectMovesToThePictureOfTheCaptionAndAnUnknownCaptionDoesNothing()
        {
            MakePod();
            pod.Draw();
            pod.Select("pic1");
            Assert.Equal(1, Settled());
            pod.Select("nothing");
            Util.Pump(300);
            Assert.Equal(1, Current());
        }

        [Fact]
        public void DrawListPaintsThePlainRow()
        {
            MakePod();
            pod.DrawList();
            Bitmap shot = (Bitmap)box.Image;
            for (int i = 0; i < 3; i++)
                Assert.True(Util.Same(Colors[i], shot.GetPixel(102 + 204 * i, 50)), "picture " + i);
        }
    }
}
