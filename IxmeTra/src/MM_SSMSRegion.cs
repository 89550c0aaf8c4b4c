using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.TextManager.Interop;

namespace IxmeTra
{
    public class MM_SSMSRegion
    {
        private string[] _documentLines;
        private IVsTextManager _textManager;
        private IVsHiddenTextManager _hiddenTextManager;

        /// <summary>
        /// The text is read once, and regions are later computed from this snapshot, so edits made
        /// afterwards are not seen by this instance.
        /// </summary>
        public MM_SSMSRegion(EnvDTE.TextDocument textDocument, ref IVsTextManager textManager, ref IVsHiddenTextManager hiddenTextManager)
        {
            _textManager = textManager;
            _hiddenTextManager = hiddenTextManager;

            String theWholeData = textDocument.StartPoint.CreateEditPoint().GetText(textDocument.EndPoint);
            // Normalizing CRLF first lets a single split on '\n' give one entry per line, and each
            // entry's array index becomes the region's line number.
            theWholeData = theWholeData.Replace("\r\n", "\n");
            _documentLines = theWholeData.Split('\n');
        }

        public void createRegions() {
            IVsTextView textView = null;
            IVsTextLines textLines = null;
            IVsHiddenTextSession hiddenTextSession = null; 
            IVsEnumHiddenRegions[] hiddenRegionSession = null;
            Microsoft.VisualStudio.TextManager.Interop.NewHiddenRegion[] hiddenRegions = null;

            try
            {
                hiddenRegions = getRegions();
                
                // With no complete region, the view and its session are left untouched, so regions
                // already shown stay as they are.
                if (hiddenRegions.Length > 0)
                {
                    // The first argument 1 asks for the view that has focus, and a null buffer
                    // accepts any buffer.
                    _textManager.GetActiveView(1, null, out textView);
                    textView.GetBuffer(out textLines);
                    _hiddenTextManager.GetHiddenTextSession(textLines, out hiddenTextSession);

                    if (hiddenTextSession == null)
                    {
                        _hiddenTextManager.CreateHiddenTextSession(0, textLines, null, out hiddenTextSession);
                    }

                    //CloseAllRegions
                    hiddenTextSession.Terminate();

                    //CreateAllRegions
                    hiddenRegionSession = new IVsEnumHiddenRegions[1];
                    hiddenTextSession.EnumHiddenRegions((uint)FIND_HIDDEN_REGION_FLAGS.FHR_ALL_REGIONS, System.IntPtr.Zero, null, out hiddenRegionSession[0]);
                    hiddenTextSession.AddHiddenRegions((uint)CHANGE_HIDDEN_REGION_FLAGS.chrDefault, hiddenRegions.Length, hiddenRegions, hiddenRegionSession);
                }
            }
            catch (Exception)
            {
            }
        }


        private Microsoft.VisualStudio.TextManager.Interop.NewHiddenRegion[] getRegions(){
            List<MM_SSMSNewHiddenRegion> hiddenRegions = null;
            List<Microsoft.VisualStudio.TextManager.Interop.NewHiddenRegion> insertRegions = null;

            int holdingRegion = -1;
            int countDifference = 0;

            try
            {
                hiddenRegions = new List<MM_SSMSNewHiddenRegion>();
                insertRegions = new List<Microsoft.VisualStudio.TextManager.Interop.NewHiddenRegion>();

                //Create the hiddenregion cache
                for (int i = 0; i < _documentLines.Length; i++)
                {
                    if (_documentLines[i].Contains("/*region"))
                    {
                        hiddenRegions.Add(new MM_SSMSNewHiddenRegion());
                        // The banner runs from after "/*region " to the next "*/", or to the end of
                        // the line without one; "/*region*/" has an empty banner.
                        countDifference = ((_documentLines[i] + "*/").IndexOf("*/", _documentLines[i].IndexOf("/*region") + 8) - (_documentLines[i].IndexOf("/*region") + 9));
                        hiddenRegions[hiddenRegions.Count - 1].pszBanner = countDifference > 0 ? _documentLines[i].Substring(_documentLines[i].IndexOf("/*region") + 9, countDifference) : "";
                        hiddenRegions[hiddenRegions.Count - 1].dwState = (uint)HIDDEN_REGION_STATE.hrsExpanded;
                        hiddenRegions[hiddenRegions.Count - 1].isClosed = false;
                        hiddenRegions[hiddenRegions.Count - 1].iStartLine = i;
                        hiddenRegions[hiddenRegions.Count - 1].iStartIndex = _documentLines[i].IndexOf("/*region");
                        holdingRegion += 1;
                    }

                    // Each line opens or closes at most one region, and a line holding both
                    // markers opens a region and then closes that same one.
                    if (_documentLines[i].Contains("/*endregion*/"))
                    {
                        holdingRegion = hiddenRegions.Count - 1;
                        // Searches back from the newest region past those already closed; an end
                        // marker with no open region finds none and changes nothing.
                        while (holdingRegion > -1 && hiddenRegions[holdingRegion].isClosed)
                        {
                            holdingRegion -= 1;
                        }

                        if (holdingRegion > -1)
                        {
                            hiddenRegions[holdingRegion].iEndLine = i;
                            hiddenRegions[holdingRegion].iEndIndex = _documentLines[i].IndexOf("/*endregion*/") + 13;
                            hiddenRegions[holdingRegion].isClosed = true;
                        }
                        holdingRegion -= 1;
                    }
                }

                //Move the content of the cache into the returned array
                if (hiddenRegions.Count > 0)
                {
                    foreach (MM_SSMSNewHiddenRegion hiddenReg in hiddenRegions)
                    {
                        // Regions never closed by an end marker are dropped.
                        if (hiddenReg.isClosed) {
                            insertRegions.Add(hiddenReg.toNewHiddenRegion());
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return insertRegions.ToArray();
        }
    }
}
