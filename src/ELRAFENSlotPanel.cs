/*
 * Holds the per-column state of a slot-style character display: each column's shown character,
 * scroll step, finished flag, position, width and index. SlotColumns gathers the columns into one
 * ordered list.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace PrisaVel
{
    internal class SlotColumnInfo
    {
        internal string CurrentChar = "0";
        internal int ScrollStep;
        internal bool IsDone;
        internal int Left;
        internal int Width;
        internal int CurrentIndex;
    }

    internal class SlotColumns
    {
        internal List<SlotColumnInfo> Items = new List<SlotColumnInfo>();
        /// <summary>
        /// −1 means no column is selected for scrolling.
        /// </summary>
        private int m_ScrollColumn = -1;

        internal int ScrollColumn
        {
            get { return m_ScrollColumn; }
            set
            {
                this.m_ScrollColumn = value;
                // Selecting a column restarts it by clearing its finished flag and resetting its
                // index to 0.
                if (m_ScrollColumn >= 0) { this.Items[m_ScrollColumn].IsDone = false; this.Items[m_ScrollColumn].CurrentIndex = 0; }
            }
        }
        internal string Value
        {
            get
            {
                string Result = "";
                foreach (SlotColumnInfo S in Items)
                {
                    Result += S.CurrentChar;
                }
                return Result;
            }
            set
            {
                // Short values are padded on the left with spaces, so "7" across three columns
                // becomes "  7". Characters past the column count are ignored, and every column's
                // scroll step is reset to 0.
                string newValue = value.PadLeft(Items.Count, ' ');
                int i = 0;
                foreach (SlotColumnInfo S in Items)
                {
                    S.CurrentChar = newValue.Substring(i++, 1);
                    S.ScrollStep = 0;
                }
            }
        }
    }

    internal class DisplayCharset
    {
        internal string Char;
        internal int Index;
        internal int Center;
    }
}
