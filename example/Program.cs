/*
 * One window that hosts the PrisaVel controls: a paged icon pad with Roll and Curtain buttons, a
 * picture flow filled from the folder named on the command line, a slider and an On/Off switch.
 * Their events are written to the console. Start: mono Example.exe <folder of pictures>
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace PrisaVel.Example
{
    public class MainForm : Form
    {
        static readonly string[] PageNames = { "Tools", "Games", "Media" };
        static readonly Color[] PageColors = { Color.SteelBlue, Color.SeaGreen, Color.IndianRed };

        ISOPiPad pad;
        int page = 0;

        public MainForm(string folder)
        {
            Text = "PrisaVel example";
            ClientSize = new Size(660, 550);
            string[] pictures = Directory.GetFiles(folder, "*.png");
            Array.Sort(pictures);

            pad = new ISOPiPad(AddBox(10, 10, 320, 240), new Size(20, 30));
            pad.BackgloundImageFile = pictures[0];
            for (int p = 0; p < PageNames.Length; p++)
            {
                PadPage pg = pad.NewPage();
                pg.Name = PageNames[p];
                pg.MemberID = PageNames[p].ToLower();
                for (int i = 1; i <= 4 + p; i++)
                {
                    pad.AddItem(pg.MemberID, new PadItem { Num = i, Name = pg.Name + " " + i, Icon = MakeIcon(PageColors[p], i), Rect = new Rectangle(0, 0, 40, 40) });
                }
            }
            pad.SetMenuPosition();
            pad.PageChanged += delegate (int CurrentPage) { page = CurrentPage; Console.WriteLine("PageChanged " + CurrentPage); };
            pad.Click += delegate (PadItem pi, int Page) { Console.WriteLine("Click " + pi.Name + " on page " + Page); };

            AddButton("Roll", 350, delegate (int NewPage) { pad.Roll(NewPage); });
            AddButton("Curtain", 450, delegate (int NewPage) { pad.Curtain(NewPage); });

            ELRAFENSlider slider = new ELRAFENSlider(AddBox(350, 60, 150, 30), "", "On", "Off", 0.4f);
            slider.CheckedChanged += delegate { Console.WriteLine("Slider CheckedChanged " + slider.Checked); };
            slider.Draw();

            ELRAFENOnOff onOff = new ELRAFENOnOff(AddBox(350, 110, 120, 40));
            onOff.CheckedChanged += delegate { Console.WriteLine("OnOff CheckedChanged " + onOff.Checked); };
            onOff.Draw();

            PictureBox podBox = AddBox(10, 260, 640, 280);
            ISOPiPod pod = new ISOPiPod(podBox);
            foreach (string picture in pictures)
            {
                pod.AddImage(picture, Path.GetFileNameWithoutExtension(picture), null);
            }
            podBox.Resize += pod.Resize;
            pod.Draw();
        }

        PictureBox AddBox(int left, int top, int width, int height)
        {
            PictureBox box = new PictureBox();
            box.SetBounds(left, top, width, height);
            Controls.Add(box);
            return box;
        }

        /// <summary>A button that turns the pad to the next page, or back to the first from the last.</summary>
        void AddButton(string text, int left, Action<int> turn)
        {
            Button button = new Button();
            button.Text = text;
            button.SetBounds(left, 10, 90, 30);
            button.Click += delegate
            {
                page = page + 1 < pad.Pages.Count ? page + 1 : 0;
                turn(page);
            };
            Controls.Add(button);
        }

        static Bitmap MakeIcon(Color color, int num)
        {
            Bitmap bmp = new Bitmap(40, 40);
            using (Graphics gr = Graphics.FromImage(bmp))
            {
                gr.FillEllipse(new SolidBrush(color), 0, 0, 39, 39);
                gr.DrawString(num.ToString(), new Font(FontFamily.GenericSansSerif, 14f), Brushes.White, 12, 9);
            }
            return bmp;
        }

        [STAThread]
        static void Main(string[] args)
        {
            Application.Run(new MainForm(args.Length > 0 ? args[0] : "pictures"));
        }
    }
}
