using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace PrisaVel.Tests
{
    public class MouseTests
    {
        static MouseEventArgs At(int x, int y)
        {
            return new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
        }

        static void AssertTicksBetweenStartAndStop(Action<EventHandler> subscribe, Action start, Action stop)
        {
            int ticks = 0;
            subscribe(delegate { ticks++; });
            start();
            Assert.True(Util.Until(() => ticks >= 2));
            stop();
            int stopped = ticks;
            Util.Pump(100);
            Assert.Equal(stopped, ticks);
        }

        [Fact]
        public void CapturePassesEventsOnAndRecordsPressDragAndReleaseTime()
        {
            TestBox box = Util.ShownBox(100, 80);
            ELRAFENMouseCapture mouse = new ELRAFENMouseCapture(box);
            var seen = new List<string>();
            mouse.MouseDown += (s, e) => seen.Add("down " + e.X);
            mouse.MouseMove += (s, e) => seen.Add("move " + e.X + " " + mouse.MoveDistance.Width);
            mouse.MouseUp += (s, e) => seen.Add("up " + mouse.IsDown);

            box.Down(50, 40);
            Assert.True(mouse.IsDown);
            box.MoveTo(60, 45);
            box.MoveTo(72, 41);
            Thread.Sleep(30);
            box.Up(72, 41);

            Assert.Equal(new[] { "down 50", "move 60 10", "move 72 12", "up False" }, seen);
            Assert.Equal(new Point(50, 40), mouse.DownPoint);
            Assert.Equal(new Size(22, 1), mouse.MoveDistanceFromTop);
            Assert.Equal(new Size(12, -4), mouse.MoveDistance);
            Assert.InRange(mouse.ElpTime(), 25, 5000);
        }

        [Fact]
        public void CaptureMapsTheFormsWheelIntoTheControlWhileThePointerIsOverIt()
        {
            TestForm form = new TestForm();
            form.ClientSize = new Size(300, 200);
            Panel panel = new Panel();
            panel.SetBounds(100, 50, 150, 120);
            TestBox box = new TestBox();
            box.SetBounds(10, 20, 60, 40);
            panel.Controls.Add(box);
            form.Controls.Add(panel);
            form.Show();
            ELRAFENMouseCapture mouse = new ELRAFENMouseCapture(box);
            var wheels = new List<string>();
            mouse.MouseWheel += (s, e) => wheels.Add(e.X + "," + e.Y + "," + e.Delta + (s == form ? " form" : ""));

            form.Wheel(130, 90, 120);
            box.MoveTo(20, 20);
            form.Wheel(130, 90, 120);
            form.Wheel(10, 10, 120);

            Assert.Equal(new[] { "20,20,120 form" }, wheels);
        }

        [Fact]
        public void CaptureTicksBetweenStartAndStop()
        {
            ELRAFENMouseCapture mouse = new ELRAFENMouseCapture(Util.ShownBox(20, 20));
            AssertTicksBetweenStartAndStop(h => mouse.Tick += h, mouse.Start, mouse.Stop);
        }

        [Fact]
        public void ControlRecordsTheDragFedToItAndTicksBetweenStartAndStop()
        {
            ELRAFENMouseControl mouse = new ELRAFENMouseControl();
            mouse.Move(At(5, 5));
            Assert.Equal(Size.Empty, mouse.MoveSize);

            mouse.Down(At(50, 40));
            mouse.Move(At(60, 45));
            mouse.Move(At(72, 41));
            Thread.Sleep(30);
            mouse.Up(At(72, 41));
            Assert.False(mouse.IsDown);
            Assert.Equal(new Size(22, 1), mouse.MoveSizeFromTop);
            Assert.Equal(new Size(12, -4), mouse.MoveSize);
            Assert.InRange(mouse.ElpTime(), 25, 5000);

            AssertTicksBetweenStartAndStop(h => mouse.Tick += h, mouse.Start, mouse.Stop);
        }
    }
}
