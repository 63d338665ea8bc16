/*
 * Keeps the same press and drag state as the event-relaying capture class, but hooks no control
 * events. The caller passes MouseDown, MouseMove and MouseUp arguments to Down, Move and Up, so
 * all points are in whatever coordinates those arguments use. The constructor creates the timer;
 * Start and Stop control its Tick event.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace PrisaVel
{
    public class ELRAFENMouseControl
    {

        #region << Event >>        

        public event EventHandler Tick;

        #endregion

        #region << Variable & Properties >>

        public Point DownPoint; // Mouse Down 좌표 (WinControl의 좌상단이 XY값(0,0))

        public Point MovePoint; // Mouse Move 좌표 (WinControl의 좌상단이 XY값(0,0))

        public Size MoveSize; // 마지막 Mouse Move에서 직전 Mouse Move의 거리

        public Size MoveSizeFromTop; // 마지막 Mouse Move에서 Mouse Down 좌표의 거리

        public DateTime DownTime; // MouseDown의 시간

        public DateTime UpTime; // MouseUp의 시간


        private Timer timer;        

        public bool IsDown = false; // 현재 MouseDown상황인지 확인하는 변수`
        public int Interval = 10; // Timer의 Tick에 대한 설정값
        public int Step = 0; // Step에 대한 설정값
        #endregion



        #region << Constructor >>

        public ELRAFENMouseControl()
        {
            timer = new Timer();
            timer.Tick += timer_Tick;
        }

        #endregion



        #region << Method >>        

        private void timer_Tick(object sender, EventArgs e)
        {
            if (Tick != null) Tick(sender, e);
        }
        
        public void Down(MouseEventArgs e)
        {
            IsDown = true;
            DownPoint = new Point(e.X, e.Y);
            // Resetting MovePoint here makes the first MoveSize measure from the press point.
            MovePoint = DownPoint;
            DownTime = DateTime.Now;
        }

        public void Move(MouseEventArgs e)
        {
            
            // Moves without a press are ignored, so MoveSize and MoveSizeFromTop keep their values
            // from the last drag.
            if (IsDown == true)
            {
                MoveSizeFromTop = new Size(e.X - DownPoint.X, e.Y - DownPoint.Y);
                MoveSize = new Size(e.X - MovePoint.X, e.Y - MovePoint.Y);
                MovePoint = new Point(e.X, e.Y);
            }            
        }

        public void Up(MouseEventArgs e)
        {
            IsDown = false;
            UpTime = DateTime.Now;            
        }

        public int ElpTime()
        {
            // Truncated to int; while a button is held it uses the previous release time, so it
            // can be negative.
            return (int)UpTime.Subtract(DownTime).TotalMilliseconds;
        }

        public void Start()
        {
            // Interval is applied only when starting a stopped timer, and must be at least 1.
            if (!timer.Enabled)
            {
                timer.Interval = Interval;
                timer.Start();
            }
        }

        public void Stop()
        {
            timer.Stop();
        }

        #endregion
    }
}
