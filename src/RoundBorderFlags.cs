using System;

namespace PrisaVel
{
    /// <summary>
    /// Which corners DrawRoundBorder rounds. Left and Right round both corners of that side with
    /// half the rectangle's height; the other members round one corner each.
    /// </summary>
    [Flags]
    public enum RoundBorderFlags
    {
        None = 0,
        Left = 1,
        Right = 2,
        LeftTop = 4,
        LeftBottom = 8,
        RightTop = 16,
        RightBottom = 32
    }
}
