/*
 * Four-part address entry control built from four borderless TextBoxes with dot labels between
 * them. Every text change runs onChanged, which pulls a number outside its segment's min..max back
 * into range and otherwise raises that segment's own event. IPaddress joins and splits the four
 * parts. The per-segment properties read or write one part's value, enabled state or bounds
 * through the same arrays.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ipTextbox
{
    /// <summary>
    /// IP地址输入框：四段，每段有范围与是否可编辑
    /// </summary>
    public class ipTextBox : UserControl
    {
        /// <summary>
        /// A segment's event is raised after its text changes and is in range; a clamped entry
        /// raises it once, for the clamped value.
        /// </summary>
        public delegate void rangeAChangedEventHandler();
        public delegate void rangeBChangedEventHandler();
        public delegate void rangeCChangedEventHandler();
        public delegate void rangeDChangedEventHandler();
        public event rangeAChangedEventHandler rangeAChanged;
        public event rangeBChangedEventHandler rangeBChanged;
        public event rangeCChangedEventHandler rangeCChanged;
        public event rangeDChangedEventHandler rangeDChanged;

        /// <summary>
        /// Index 0 to 3 is segment A to D in all three arrays, and the bounds default to 0..255.
        /// </summary>
        private readonly TextBox[] boxes = new TextBox[4];
        private readonly int[] min = { 0, 0, 0, 0 };
        private readonly int[] max = { 255, 255, 255, 255 };

        public ipTextBox()
        {
            this.Size = new Size(130, 22);
            for (int i = 0; i < 4; i++)
            {
                // A per-iteration copy is needed because a for loop variable is shared by all
                // iterations; capturing i would make every handler see 4 and index past the array.
                int k = i;
                // Boxes sit 31 pixels apart from x 3, each dot 24 pixels after its box. MaxLength
                // limits typing only, not text set in code; onChanged clamps that text instead.
                boxes[i] = new TextBox { BorderStyle = BorderStyle.None, TextAlign = HorizontalAlignment.Center, MaxLength = 3, Text = "0", Location = new Point(3 + 31 * i, 3), Width = 24 };
                boxes[i].TextChanged += (s, e) => onChanged(k);
                this.Controls.Add(boxes[i]);
                if (i < 3)
                {
                    this.Controls.Add(new Label { Text = ".", Location = new Point(27 + 31 * i, 3), Size = new Size(6, 16) });
                }
            }
        }

        private void onChanged(int i)
        {
            int v;
            // Setting Text here re-enters onChanged, which finds the value in range and raises the
            // event, so typing 300 into a 0..255 segment shows 255. Text that is not a number,
            // such as an empty box, is left as it is and still raises the event; getValue reads it
            // as 0.
            if (int.TryParse(boxes[i].Text, out v) && (v < min[i] || v > max[i]))
            {
                boxes[i].Text = Math.Max(min[i], Math.Min(max[i], v)).ToString();
                return;
            }
            if (i == 0 && rangeAChanged != null) rangeAChanged();
            if (i == 1 && rangeBChanged != null) rangeBChanged();
            if (i == 2 && rangeCChanged != null) rangeCChanged();
            if (i == 3 && rangeDChanged != null) rangeDChanged();
        }

        private int getValue(int i)
        {
            int v;
            return int.TryParse(boxes[i].Text, out v) ? v : 0;
        }

        public string IPaddress
        {
            // Unreadable segments read as 0, so an empty control yields 0.0.0.0.
            get { return getValue(0) + "." + getValue(1) + "." + getValue(2) + "." + getValue(3); }
            set
            {
                // Parts are applied in order, each through onChanged's clamp. Fewer than four
                // parts leave the remaining boxes unchanged, extra parts are ignored, and a null
                // value throws.
                string[] parts = value.Split('.');
                for (int i = 0; i < 4 && i < parts.Length; i++) boxes[i].Text = parts[i].Trim();
            }
        }

        /// <summary>
        /// These setters write Text, so out-of-range numbers are clamped by onChanged.
        /// </summary>
        public int RangeAValue { get { return getValue(0); } set { boxes[0].Text = value.ToString(); } }
        public int RangeBValue { get { return getValue(1); } set { boxes[1].Text = value.ToString(); } }
        public int RangeCValue { get { return getValue(2); } set { boxes[2].Text = value.ToString(); } }
        public int RangeDValue { get { return getValue(3); } set { boxes[3].Text = value.ToString(); } }
        public bool rangeAEnabled { get { return boxes[0].Enabled; } set { boxes[0].Enabled = value; } }
        public bool rangeBEnabled { get { return boxes[1].Enabled; } set { boxes[1].Enabled = value; } }
        public bool rangeCEnabled { get { return boxes[2].Enabled; } set { boxes[2].Enabled = value; } }
        public bool rangeDEnabled { get { return boxes[3].Enabled; } set { boxes[3].Enabled = value; } }
        /// <summary>
        /// Changing a bound does not re-check the text already shown; it takes effect from the next
        /// change.
        /// </summary>
        public int rangeAMaximun { get { return max[0]; } set { max[0] = value; } }
        public int rangeBMaximun { get { return max[1]; } set { max[1] = value; } }
        public int rangeCMaximun { get { return max[2]; } set { max[2] = value; } }
        public int rangeDMaximun { get { return max[3]; } set { max[3] = value; } }
        public int rangeAMininum { get { return min[0]; } set { min[0] = value; } }
        public int rangeBMininum { get { return min[1]; } set { min[1] = value; } }
        public int rangeCMininum { get { return min[2]; } set { min[2] = value; } }
        public int rangeDMininum { get { return min[3]; } set { min[3] = value; } }
    }
}
