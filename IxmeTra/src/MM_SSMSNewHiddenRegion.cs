/*
 * Mutable holder for one collapsible region while getRegions scans the document. It collects the
 * banner, the state and the start and end positions, plus an isClosed flag that getRegions uses to
 * pair end markers and to drop unclosed regions. toNewHiddenRegion copies every field except
 * isClosed into the NewHiddenRegion struct that the hidden-text API takes.
 */
using Microsoft.VisualStudio.TextManager.Interop;

namespace IxmeTra
{
    class MM_SSMSNewHiddenRegion
    {
        public bool isClosed { get; set; }
        public uint dwBehavior { get; set; }
        public uint dwClient { get; set; }
        public uint dwState { get; set; }
        public int iType { get; set; }
        public string pszBanner { get; set; }
        public int iStartLine { get; set; }
        public int iStartIndex { get; set; }
        public int iEndLine { get; set; }
        public int iEndIndex { get; set; }

        public NewHiddenRegion toNewHiddenRegion()
        {
            NewHiddenRegion hiddenRegion = new NewHiddenRegion();

            hiddenRegion.dwBehavior = dwBehavior;
            // The interop field is pointer-sized, so the stored uint is converted explicitly.
            hiddenRegion.dwClient = (System.IntPtr)dwClient;
            hiddenRegion.dwState = dwState;

            hiddenRegion.iType = iType;
            hiddenRegion.pszBanner = pszBanner;

            hiddenRegion.tsHiddenText.iStartLine = iStartLine;
            hiddenRegion.tsHiddenText.iStartIndex = iStartIndex;

            hiddenRegion.tsHiddenText.iEndLine = iEndLine;
            hiddenRegion.tsHiddenText.iEndIndex = iEndIndex;

            return hiddenRegion;
        }
    }
}
