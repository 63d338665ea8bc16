/*
 * Drives the slider and the on/off switch with simulated drags and reads the button position back
 * from screenshots of the box. A drag that stops short springs the button back, and one that
 * reaches the end sets Checked. Setting Checked in code raises CheckedChanged only once the button
 * arrives.
 */
using System;
using System.Drawing;
using Xunit;

namespace PrisaVel.Tests
{
    public class SliderTests
    {
        /// <summary>
        /// Counts CheckedChanged events; xUnit makes a new instance for each test, so it starts at
        /// zero each time.
        /// </summary>
        int changes;

        /// <summary>The slider's red button starts at the first red column of the middle row.</summary>
        static int SliderButton(TestBox box)
        {
            // Row 15 is the middle of the 30-pixel-high box; 0 means the button sits at the left
            // (unchecked) end.
            return Util.FirstX(box.Shot(), 15, c => c.R > 150 && c.G < 60 && c.B < 60);
        }

        /// <summary>The switch's blue On side runs from the left edge up to its button, above its caption.</summary>
        static int SwitchButton(TestBox box)
        {
            // The first pixel that is not clearly bluer than red marks the button's left edge, so
            // 0 means the switch is off.
            return Util.FirstX(box.Shot(), 8, c => c.B < c.R + 60);
        }

        ELRAFENSlider Slider(TestBox box)
        {
            ELRAFENSlider slider = new ELRAFENSlider(box, "", "No", "Yes", 0.4f);
            slider.StateChangeRate = 0.5f;
            slider.CheckedChanged += delegate { changes++; };
            slider.Draw();
            Util.Pump(20);
            return slider;
        }

        [Fact]
        public void SliderDraggedToTheEndIsCheckedAndAShortDragSpringsBack()
        {
            TestBox box = Util.ShownBox(120, 30);
            ELRAFENSlider slider = Slider(box);
            Assert.Equal(0, SliderButton(box));

            box.Drag(10, 15, 20, 4);
            // A 20-pixel drag, made in 4-pixel steps, is too short to reach the end, so the button
            // slides back to 0 without raising CheckedChanged.
            Assert.True(Util.Until(() => SliderButton(box) == 0));
            Util.Pump(100);
            Assert.False(slider.Checked);
            Assert.Equal(0, changes);

            box.Drag(10, 15, 80, 4);
            Assert.True(Util.Until(() => slider.Checked));
            Assert.Equal(1, changes);
            // In a 120-pixel box, the button's left edge at 72 is the checked end.
            Assert.Equal(72, SliderButton(box));

            // A quick nudge that leaves the button 3 pixels short of the end: it slides back to the end.
            box.Down(90, 15);
            box.MoveTo(87, 15);
            box.Up(87, 15);
            Assert.True(Util.Until(() => SliderButton(box) == 72));
            Assert.True(slider.Checked);
        }

        [Fact]
        public void SettingCheckedMovesTheButtonAndRaisesCheckedChangedWhenItArrives()
        {
            TestBox box = Util.ShownBox(120, 30);
            ELRAFENSlider slider = Slider(box);

            slider.Checked = true;
            // Immediately after the assignment no event has fired; it comes only when the moving
            // button reaches 72.
            Assert.Equal(0, changes);
            Assert.True(Util.Until(() => changes == 1));
            Assert.True(slider.Checked);
            Assert.Equal(72, SliderButton(box));

            slider.Checked = false;
            Assert.True(Util.Until(() => changes == 2));
            Assert.False(slider.Checked);
            Assert.Equal(0, SliderButton(box));
        }

        [Fact]
        public void SwitchFollowsThePointerSpringsBackOffAndTurnsOnAtTheEnd()
        {
            TestBox box = Util.ShownBox(120, 40);
            ELRAFENOnOff onOff = new ELRAFENOnOff(box);
            onOff.CheckedChanged += delegate { changes++; };
            onOff.Draw();
            Util.Pump(20);
            Assert.Equal(0, SwitchButton(box));

            // The mouse stays down, so the button tracks the pointer exactly: a 14-pixel move in
            // 2-pixel steps puts it at 14.
            box.Drag(30, 20, 14, 2, false);
            Assert.Equal(14, SwitchButton(box));
            box.Up(44, 20);
            Assert.True(Util.Until(() => SwitchButton(box) == 0));
            // Repeated repaints after the spring-back must not move the button off 0.
            for (int i = 0; i < 10; i++) box.Refresh();
            Assert.Equal(0, SwitchButton(box));
            Assert.False(onOff.Checked);

            box.Drag(30, 20, 70, 5);
            Assert.True(Util.Until(() => onOff.Checked));
            Assert.Equal(60, SwitchButton(box));
            Assert.Equal(1, changes);

            // A switch taller than 127 pixels draws its blue gradient from black.
            new ELRAFENOnOff(Util.ShownBox(120, 140)).Draw();
        }
    }
}
