// Part of the stand-in SSMS host: its services, the text manager (SVsTextManager) with each buffer's
// hidden-text session, which keeps the buffer's collapsible regions.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.TextManager.Interop;

namespace SsmsHost
{
    public partial class Host
    {
        private const int E_FAIL = unchecked((int)0x80004005);

        public object GetService(Type serviceType)
        {
            return serviceType == typeof(SVsTextManager) ? HostProxy.Of<IVsTextManager>(this, typeof(IVsHiddenTextManager)) : null;
        }

        // IVsTextManager: the view of the active document
        public int GetActiveView(int fMustHaveFocus, IVsTextBuffer pBuffer, out IVsTextView ppView)
        {
            ppView = _activeDocument == null ? null : HostProxy.Of<IVsTextView>(_activeDocument);
            return ppView == null ? E_FAIL : 0;
        }

        // IVsHiddenTextManager
        public int GetHiddenTextSession(object pOwningObject, out IVsHiddenTextSession ppHiddenTextSession)
        {
            HiddenTextSession session = ((HostWindow)HostProxy.TargetOf(pOwningObject)).HiddenTextSession;
            ppHiddenTextSession = session == null ? null : HostProxy.Of<IVsHiddenTextSession>(session);
            return session == null ? E_FAIL : 0;
        }

        public int CreateHiddenTextSession(uint dwFlags, object pOwningObject, IVsHiddenTextClient pClient, out IVsHiddenTextSession ppHiddenTextSession)
        {
            HiddenTextSession session = new HiddenTextSession();
            ((HostWindow)HostProxy.TargetOf(pOwningObject)).HiddenTextSession = session;
            ppHiddenTextSession = HostProxy.Of<IVsHiddenTextSession>(session);
            return 0;
        }
    }

    public class HiddenTextSession
    {
        /// <summary>The buffer's hidden regions.</summary>
        public List<NewHiddenRegion> Regions { get; } = new List<NewHiddenRegion>();

        /// <summary>Ends the session's regions.</summary>
        public int Terminate()
        {
            Regions.Clear();
            return 0;
        }

        /// <summary>The add-in only hands the enumerator on, so none is made.</summary>
        public int EnumHiddenRegions(uint dwFindFlags, IntPtr dwCookie, TextSpan[] ptsRange, out IVsEnumHiddenRegions ppEnum)
        {
            ppEnum = null;
            return 0;
        }

        public int AddHiddenRegions(uint dwUpdateFlags, int cRegions, NewHiddenRegion[] rgHidReg, IVsEnumHiddenRegions[] ppEnum)
        {
            Regions.AddRange(rgHidReg.Take(cRegions));
            return 0;
        }
    }
}
