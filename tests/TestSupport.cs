/*
 * Test helpers that show a PictureBox on a real form, feed it mouse events and pump the WinForms
 * message loop until a condition holds or time runs out. Pixel helpers then read the rendered
 * result from a screenshot. Tests run one at a time, because they set the process-wide
 * XDG_CONFIG_HOME and share the one message loop.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrisaVel.Tests
{
    /// <summary>A PictureBox that sends mouse events as a hand does.</summary>
    public class TestBox : PictureBox
    {
        /// <summary>
        /// The protected handlers are called directly, so the control reacts without real input; a
        /// move reports no button held.
        /// </summary>
        public void Down(int x, int y) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
        public void MoveTo(int x, int y) { OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, x, y, 0)); }
        public void Up(int x, int y) { OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }

        /// <summary>Drags from (x, y) by dx in steps of step pixels, repainting between steps.</summary>
        public void Drag(int x, int y, int dx, int step, bool release = true)
        {
            // The message loop is pumped after the press and after each move, so the control can
            // repaint and animate between events.
            Down(x, y);
            Util.Pump(10);
            int moved = 0;
            while (moved != dx)
            {
                // The last step is clamped to what remains, so moved lands exactly on dx: dx 14
                // with step 4 moves 4, 8, 12, 14. A negative dx moves left, and a dx of 0 skips
                // the loop. step must be positive, or moved never changes and the loop never ends.
                moved += Math.Sign(dx) * Math.Min(step, Math.Abs(dx - moved));
                MoveTo(x + moved, y);
                Util.Pump(5);
            }
            // With release false the button stays held, so a test can inspect mid-drag state and
            // send Up itself.
            if (release) Up(x + dx, y);
        }

        public Bitmap Shot()
        {
            Bitmap bmp = new Bitmap(Width, Height);
            // DrawToBitmap renders the control's current painting, so Shot reflects whatever
            // animation frame was last drawn.
            DrawToBitmap(bmp, new Rectangle(0, 0, Width, Height));
            return bmp;
        }
    }

    /// <summary>The class derived from Form that ELRAFENMouseCapture looks for.</summary>
    public class TestForm : Form
    {
        public void Wheel(int x, int y, int delta) { OnMouseWheel(new MouseEventArgs(MouseButtons.None, 0, x, y, delta)); }
    }

    public static class Util
    {
        public static TestBox ShownBox(int width, int height)
        {
            TestForm form = new TestForm();
            // The client area is 20 pixels larger, so the box placed at (10, 10) has a 10-pixel
            // margin on every side.
            form.ClientSize = new Size(width + 20, height + 20);
            TestBox box = new TestBox();
            box.SetBounds(10, 10, width, height);
            form.Controls.Add(box);
            form.Show();
            Pump(20);
            return box;
        }

        /// <summary>Runs the message loop for about ms milliseconds.</summary>
        public static void Pump(int ms)
        {
            // The condition never holds, so the loop always runs the full ms.
            Until(() => false, ms);
        }

        /// <summary>
        /// Runs the message loop until done holds, asked every 40 ms, or ms milliseconds have passed.
        /// </summary>
        public static bool Until(Func<bool> done, int ms = 8000)
        {
            Stopwatch sw = Stopwatch.StartNew();
            long asked = 0;
            // asked starts at 0, so done is first asked after 40 ms; with Pump(20) it is never
            // asked inside the loop.
            while (sw.ElapsedMilliseconds < ms)
            {
                Application.DoEvents();
                if (sw.ElapsedMilliseconds - asked >= 40)
                {
                    if (done()) return true;
                    asked = sw.ElapsedMilliseconds;
                }
                System.Threading.Thread.Sleep(1);
            }
            // A last check after the deadline counts a condition that became true during the final
            // wait.
            return done();
        }

        public static Bitmap Solid(int width, int height, Color color)
        {
            Bitmap bmp = new Bitmap(width, height);
            using (Graphics gr = Graphics.FromImage(bmp)) gr.Clear(color);
            return bmp;
        }

        public static bool Same(Color a, Color b)
        {
            // Comparing ToArgb values ignores whether a Color is a named color, which Color
            // equality would not.
            return a.ToArgb() == b.ToArgb();
        }

        /// <summary>The first column of row y whose pixel matches, or -1.</summary>
        public static int FirstX(Bitmap bmp, int y, Func<Color, bool> match)
        {
            for (int x = 0; x < bmp.Width; x++)
                if (match(bmp.GetPixel(x, y))) return x;
            return -1;
        }

        public static bool Any(Bitmap bmp, Rectangle area, Func<Color, bool> match)
        {
            // Right and Bottom are exclusive, so an empty area returns false without reading any
            // pixels.
            for (int x = area.Left; x < area.Right; x++)
                for (int y = area.Top; y < area.Bottom; y++)
                    if (match(bmp.GetPixel(x, y))) return true;
            return false;
        }
    }
}
