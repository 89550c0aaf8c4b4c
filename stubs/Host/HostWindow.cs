// Part of the stand-in SSMS host: a window and, for a query window, its document, text selection,
// text view and text buffer, over the document's text.
using System;
using EnvDTE;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.SqlServer.Management.Smo.RegSvrEnum;

namespace SsmsHost
{
    public class HostWindow
    {
        private readonly Host _host;
        private int _selectionStart;
        private int _selectionLength;

        internal HostWindow(Host host, string caption, string objectKind, string fullName, string content, UIConnectionInfo connection)
        {
            _host = host;
            Caption = caption;
            ObjectKind = objectKind;
            FullName = fullName;
            Content = content;
            Connection = connection;
            Window = HostProxy.Of<Window>(this);
        }

        public Window Window { get; }

        /// <summary>The whole text of the document.</summary>
        public string Content { get; private set; }

        public UIConnectionInfo Connection { get; }

        /// <summary>The buffer's hidden-text session, once one is created.</summary>
        public HiddenTextSession HiddenTextSession { get; internal set; }

        /// <summary>Selects the first occurrence of the text.</summary>
        public void Select(string text)
        {
            _selectionStart = Content.IndexOf(text, StringComparison.Ordinal);
            _selectionLength = text.Length;
        }

        // Window
        public string Caption { get; }
        public string ObjectKind { get; }
        public Document Document { get { return FullName == null ? null : HostProxy.Of<Document>(this); } }
        public void Activate() { _host.activate(this); }

        // Document
        public string FullName { get; }
        public object Selection { get { return HostProxy.Of<TextSelection>(this); } }
        public object Object(string ModelKind) { return HostProxy.Of<TextDocument>(this); }

        // TextDocument
        public TextPoint StartPoint { get { return HostProxy.Of<TextPoint>(new HostPoint(this, 0)); } }
        public TextPoint EndPoint { get { return HostProxy.Of<TextPoint>(new HostPoint(this, Content.Length)); } }

        // TextSelection
        public string Text { get { return Content.Substring(_selectionStart, _selectionLength); } }

        public void SelectAll()
        {
            _selectionStart = 0;
            _selectionLength = Content.Length;
        }

        /// <summary>Deletes the selection, or Count characters after an empty one.</summary>
        public void Delete(int Count)
        {
            Content = Content.Remove(_selectionStart, _selectionLength > 0 ? _selectionLength : Math.Min(Count, Content.Length - _selectionStart));
            _selectionLength = 0;
        }

        /// <summary>Replaces the selection with the text and leaves the cursor after it.</summary>
        public void Insert(string Text, int Flags)
        {
            Content = Content.Remove(_selectionStart, _selectionLength).Insert(_selectionStart, Text);
            _selectionStart += Text.Length;
            _selectionLength = 0;
        }

        // IVsTextView
        public int GetBuffer(out IVsTextLines ppBuffer)
        {
            ppBuffer = HostProxy.Of<IVsTextLines>(this);
            return 0;
        }
    }

    /// <summary>A place in a document's text: TextPoint and EditPoint.</summary>
    internal class HostPoint
    {
        private readonly HostWindow _window;
        private readonly int _offset;

        internal HostPoint(HostWindow window, int offset)
        {
            _window = window;
            _offset = offset;
        }

        public EditPoint CreateEditPoint() { return HostProxy.Of<EditPoint>(this); }

        public string GetText(object PointOrCount)
        {
            return _window.Content.Substring(_offset, ((HostPoint)HostProxy.TargetOf(PointOrCount))._offset - _offset);
        }
    }
}
