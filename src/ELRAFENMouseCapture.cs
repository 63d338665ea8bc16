/*
 * Passes mouse events from one or more controls through to its own events, and records press and
 * drag state that handlers can read while the event runs. That state is the press point, the last
 * move point, the distance from the previous move and from the press, and the press and release
 * times. Each handler updates the state before it raises the public event. Wheel events are taken
 * from the enclosing form, so the constructor works out each control's rectangle in that form's
 * coordinates, and the wheel handler maps the wheel point back into control coordinates. A timer
 * is created by the first Start call and raises Tick every Interval milliseconds until Stop is
 * called.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace PrisaVel
{
    public class ELRAFENMouseCapture
    {

        #region << Event >>

        public delegate void MouseEventArgsHandler(object sender, MouseEventArgs e);
        public delegate void EventArgsHandler(object sender, EventArgs e);

        public event MouseEventArgsHandler MouseClick;
        public event MouseEventArgsHandler MouseDoubleClick;
        public event MouseEventArgsHandler MouseDown;
        public event MouseEventArgsHandler MouseMove;
        public event MouseEventArgsHandler MouseUp;
        public event MouseEventArgsHandler MouseWheel;
        public event EventArgsHandler MouseLeave;
        public event EventArgsHandler MouseEnter;
        public event EventArgsHandler MouseHover;
        public event EventHandler Tick;

        #endregion



        #region << Variable & Properties >>

        public Point DownPoint; // Mouse Down 좌표 (WinControl의 좌상단이 XY값(0,0))

        public Point MovePoint; // Mouse Move 좌표 (WinControl의 좌상단이 XY값(0,0))

        public Size MoveDistance; // 마지막 Mouse Move에서 직전 Mouse Move의 거리

        public Size MoveDistanceFromTop; // 마지막 Mouse Move에서 Mouse Down 좌표의 거리

        public DateTime DownTime; // MouseDown의 시간

        public DateTime UpTime; // MouseUp의 시간


        private Timer timer;
        /// <summary>
        /// Holds (-1,-1) while the pointer is over none of the tracked controls; MouseLeave resets
        /// it, and wheel events are dropped while either coordinate is negative.
        /// </summary>
        private Point Mouse = new Point(-1, -1); // WinControl의 마우스 좌표 (WinControl의 좌상단이 XY값(0,0))
        /// <summary>
        /// One rectangle per control, in constructor order, in the coordinates of the enclosing
        /// form; it is computed once, so later moves or resizes of the controls are not reflected.
        /// </summary>
        private Rectangle[] Rect; // WinControl의 Rectangle

        public bool IsDown = false; // 현재 MouseDown상황인지 확인하는 변수`
        /// <summary>
        /// Read only when Start starts a stopped timer, so a change takes effect after Stop and
        /// Start; a value below 1 makes the timer throw ArgumentOutOfRangeException.
        /// </summary>
        public int Interval = 10; // Timer의 Tick에 대한 설정값
        public int Step = 0; // Step에 대한 설정값

        #endregion



        #region << Constructor >>

        public ELRAFENMouseCapture(params Control[] WinControls)
        {
            Rect = new Rectangle[WinControls.Length];

            int i = 0;
            foreach (Control WinControl in WinControls)
            {
                Rect[i] = new Rectangle(WinControl.Location, WinControl.Size);

                WinControl.MouseClick += WinControl_MouseClick;
                WinControl.MouseDoubleClick += WinControl_MouseDoubleClick;
                WinControl.MouseDown += WinControl_MouseDown;
                WinControl.MouseMove += WinControl_MouseMove;
                WinControl.MouseUp += WinControl_MouseUp;                
                
                // Walks up the parents and adds each container's Left and Top, stopping at the
                // first ancestor whose immediate base type is named "Form". For example, a control
                // at (10,20) in a panel at (100,50) ends at (110,70). The form's own position is
                // not added, and if no such ancestor exists the walk ends at null and no wheel
                // handler is attached.
                Control _Control = WinControl.Parent;
                while (true)
                {
                    if (_Control == null) break;
                    if (_Control.GetType().BaseType.Name == "Form")
                    {
                        _Control.MouseWheel += WinControl_MouseWheel;
                        break;
                    }
                    Rect[i].X += _Control.Left;
                    Rect[i].Y += _Control.Top;
                    _Control = _Control.Parent;
                }                

                WinControl.MouseEnter += WinControl_MouseEnter;
                WinControl.MouseHover += WinControl_MouseHover;
                WinControl.MouseLeave += WinControl_MouseLeave;

                i++;
            }
        }

        #endregion


        #region << Method >>

        private void WinControl_MouseClick(object sender, MouseEventArgs e)
        {
            if (MouseClick != null) MouseClick(sender, e);
        }

        private void WinControl_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (MouseDoubleClick != null) MouseDoubleClick(sender, e);
        }

        private void WinControl_MouseDown(object sender, MouseEventArgs e)
        {
            IsDown = true;
            DownPoint = new Point(e.X, e.Y);
            // Starting MovePoint at the press point makes the first move's MoveDistance measure
            // from where the press began.
            MovePoint = DownPoint;
            DownTime = DateTime.Now;
            if (MouseDown != null) MouseDown(sender, e);
        }

        private void WinControl_MouseMove(object sender, MouseEventArgs e)
        {
            // Updated on every move, pressed or not, so that the wheel handler knows the pointer
            // is over a tracked control.
            Mouse = new Point(e.X, e.Y);
            if (IsDown == true)
            {
                // For example, a press at (50,40), then moves to (60,45) and (72,41), gives
                // MoveDistanceFromTop (22,1) and MoveDistance (12,-4) after the second move.
                MoveDistanceFromTop = new Size(e.X - DownPoint.X, e.Y - DownPoint.Y);
                MoveDistance = new Size(e.X - MovePoint.X, e.Y - MovePoint.Y);
                MovePoint = new Point(e.X, e.Y);
            }
            if (MouseMove != null) MouseMove(sender, e);
        }

        private void WinControl_MouseUp(object sender, MouseEventArgs e)
        {
            // The drag values keep their last values after release, so handlers of MouseUp can
            // still read them together with ElpTime.
            IsDown = false;
            UpTime = DateTime.Now;
            if (MouseUp != null) MouseUp(sender, e);
        }

        private void WinControl_MouseWheel(object sender, MouseEventArgs e)
        {
            // The first rectangle that contains the point wins, and the point is shifted into that
            // control's coordinates. For example, Rect at (110,70) and a wheel at (130,90) gives
            // (20,20). Button, clicks and delta pass unchanged, and the sender is the form.
            if (MouseWheel != null && Mouse.X >= 0 && Mouse.Y >= 0)
            {
                for (int i = 0; i < Rect.Length; i++)
                {
                    if (Rect[i].Contains(e.X, e.Y))
                    {
                        int X = e.X - Rect[i].X;
                        int Y = e.Y - Rect[i].Y;
                        MouseEventArgs e2 = new MouseEventArgs(e.Button, e.Clicks, X, Y, e.Delta);
                        MouseWheel(sender, e2);
                        break;
                    }
                }
            }
        }

        private void WinControl_MouseEnter(object sender, EventArgs e)
        {
            if (MouseEnter != null) MouseEnter(sender, e);
        }

        private void WinControl_MouseLeave(object sender, EventArgs e)
        {
            Mouse = new Point(-1, -1);
            if (MouseLeave != null) MouseLeave(sender, e);
        }

        private void WinControl_MouseHover(object sender, EventArgs e)
        {
            if (MouseHover != null) MouseHover(sender, e);
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            if (Tick != null) Tick(sender, e);
        }

        /// <summary>
        /// Milliseconds from the last press to the last release, truncated to int; while a button
        /// is held, UpTime is still from the previous release, so the result can be negative.
        /// </summary>
        public int ElpTime()
        {
            return (int)UpTime.Subtract(DownTime).TotalMilliseconds;
        }
                
        /// <summary>
        /// Calling Start again while the timer runs leaves it untouched, including its interval.
        /// </summary>
        public void Start()
        {
            if (timer == null)
            {
                timer = new Timer();
                timer.Tick += timer_Tick;
            }
            if (!timer.Enabled)
            {
                timer.Interval = Interval;
                timer.Start();
            }            
        }

        public void Stop()
        {
            if (timer != null) timer.Stop();
        }

        #endregion
    }
}
