// Stand-in for the maker's CommonLib.ResultLine, which can't be had: one coloured line of a
// ResultBox report. An empty line is a blank spacer.
using System.Drawing;

namespace CommonLib
{
    public class ResultLine
    {
        public string Text { get; }
        public Brush Color { get; }
        public ResultBox.CenterState Center { get; }

        public ResultLine() : this("") { }

        public ResultLine(string aText) : this(aText, Brushes.Black) { }

        public ResultLine(string aText, Brush aColor) : this(aText, aColor, ResultBox.CenterState.Start) { }

        public ResultLine(string aText, Brush aColor, ResultBox.CenterState aCenter)
        {
            Text = aText ?? "";
            Color = aColor;
            Center = aCenter;
        }
    }
}
