/*
 * Plain data holder; Items starts as an empty list, not null.
 */
using System.Collections.Generic;

namespace PrisaVel
{
    public class PadPage
    {
        public string Name;
        public string MemberID;
        public List<PadItem> Items = new List<PadItem>();
    }
}
