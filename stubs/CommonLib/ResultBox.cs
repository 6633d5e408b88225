// Stand-in for the maker's CommonLib.ResultBox, which can't be had: a modal WinForms message
// box that shows plain text or a list of coloured ResultLines. Only the members the game calls.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CommonLib
{
    public static class ResultBox
    {
        /// <summary>
        /// Where a line's text sits: Start at the left, BACK at the right, XCenter and YCenter
        /// in the middle.
        /// </summary>
        public enum CenterState
        {
            Start,
            XCenter,
            YCenter,
            BACK
        }

        public static DialogResult ShowError(string aText)
        {
            return ShowError(aText, null, CenterState.Start, MessageBoxButtons.OK);
        }

        public static DialogResult ShowError(List<string> aLines)
        {
            return ShowError(string.Join("\r\n", aLines));
        }

        public static DialogResult ShowError(string aText, IWin32Window aOwner, CenterState aCenter, MessageBoxButtons aButtons)
        {
            return Show("Error", new List<ResultLine>() { new ResultLine(aText, Brushes.DarkRed, aCenter) }, aOwner, true, aButtons, null);
        }

        public static DialogResult Show(string aTitle, string aText, IWin32Window aOwner, bool aTopMost, CenterState aCenter, MessageBoxButtons aButtons)
        {
            return Show(aTitle, new List<ResultLine>() { new ResultLine(aText, Brushes.Black, aCenter) }, aOwner, aTopMost, aButtons, null);
        }

        public static DialogResult ShowF(string aTitle, List<ResultLine> aLines, Font aFont, bool aTopMost, MessageBoxButtons aButtons)
        {
            return Show(aTitle, aLines, null, aTopMost, aButtons, aFont);
        }

        /// <summary>
        /// One label per line, in the line's colour and alignment, above the buttons that
        /// aButtons names. Returns the button the user pressed.
        /// </summary>
        public static DialogResult Show(string aTitle, List<ResultLine> aLines, IWin32Window aOwner, bool aTopMost, MessageBoxButtons aButtons, Font aFont)
        {
            using (Form form = new Form())
            {
                form.Text = aTitle;
                form.TopMost = aTopMost;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.AutoSize = true;
                form.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                if (aFont != null)
                    form.Font = aFont;

                TableLayoutPanel panel = new TableLayoutPanel() { AutoSize = true, ColumnCount = 1, Padding = new Padding(12) };
                foreach (ResultLine line in aLines)
                {
                    Label lab = new Label()
                    {
                        Text = line.Text.Length == 0 ? " " : line.Text,
                        AutoSize = true,
                        MaximumSize = new Size(900, 0),
                        ForeColor = (line.Color as SolidBrush)?.Color ?? Color.Black,
                        Anchor = line.Center == CenterState.Start ? AnchorStyles.Left : line.Center == CenterState.BACK ? AnchorStyles.Right : AnchorStyles.None
                    };
                    panel.Controls.Add(lab);
                }

                FlowLayoutPanel buttons = new FlowLayoutPanel() { AutoSize = true, Anchor = AnchorStyles.None };
                foreach (DialogResult res in ButtonResults(aButtons))
                {
                    Button btn = new Button() { Text = res.ToString(), DialogResult = res, AutoSize = true };
                    buttons.Controls.Add(btn);
                    if (form.AcceptButton == null)
                        form.AcceptButton = btn;
                }
                panel.Controls.Add(buttons);
                form.Controls.Add(panel);

                return form.ShowDialog(aOwner);
            }
        }

        private static DialogResult[] ButtonResults(MessageBoxButtons aButtons)
        {
            switch (aButtons)
            {
                case MessageBoxButtons.OKCancel: return new[] { DialogResult.OK, DialogResult.Cancel };
                case MessageBoxButtons.AbortRetryIgnore: return new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };
                case MessageBoxButtons.YesNoCancel: return new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
                case MessageBoxButtons.YesNo: return new[] { DialogResult.Yes, DialogResult.No };
                case MessageBoxButtons.RetryCancel: return new[] { DialogResult.Retry, DialogResult.Cancel };
                default: return new[] { DialogResult.OK };
            }
        }
    }
}
