// Stand-in for the Sgry.Azuki editor control, which no registry here serves: a multi-line text
// box with the members PrimesG calls (Document.FindNext, SearchResult, CaretIndex, SetSelection,
// ScrollToCaret), searching the control's real text.
using System.Windows.Forms;

namespace Sgry.Azuki
{
    public class AzukiControl : TextBox
    {
        public AzukiControl()
        {
            Multiline = true;
            AcceptsTab = true;
            AcceptsReturn = true;
            WordWrap = false;
            ScrollBars = ScrollBars.Both;
            Document = new Document(this);
        }

        public Document Document { get; private set; }

        /// <summary>
        /// The caret sits at the end of the selection that SetSelection made.
        /// </summary>
        public int CaretIndex
        {
            get { return SelectionStart + SelectionLength; }
        }

        /// <summary>
        /// Selects from anchor to caret (anchor &lt;= caret).
        /// </summary>
        public void SetSelection(int anchor, int caret)
        {
            Select(anchor, caret - anchor);
        }
    }

    public class Document
    {
        private readonly AzukiControl owner;

        internal Document(AzukiControl owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// The first match of value at or after startIndex, or null when there is none.
        /// </summary>
        public SearchResult FindNext(string value, int startIndex)
        {
            int index = owner.Text.IndexOf(value, startIndex, System.StringComparison.Ordinal);
            return index < 0 ? null : new SearchResult(index, index + value.Length);
        }
    }

    public class SearchResult
    {
        public SearchResult(int begin, int end)
        {
            Begin = begin;
            End = end;
        }

        public int Begin { get; private set; }
        public int End { get; private set; }
    }
}
