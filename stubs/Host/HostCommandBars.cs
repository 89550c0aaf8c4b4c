// Part of the stand-in SSMS host: command bars, their popups and buttons; the host raises a button's
// Click when it clicks the button.
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.CommandBars;

namespace SsmsHost
{
    /// <summary>A command bar and its controls.</summary>
    public class HostCommandBar
    {
        private readonly List<HostControl> _items = new List<HostControl>();

        internal CommandBar Bar { get { return HostProxy.Of<CommandBar>(this); } }

        internal void addPopup(string caption)
        {
            HostControl popup = new HostControl(true);
            popup.Caption = caption;
            _items.Add(popup);
        }

        internal HostControl find(string caption)
        {
            return _items.Select(item => item.Caption == caption ? item : item.Popup == null ? null : item.Popup.find(caption)).FirstOrDefault(found => found != null);
        }

        // CommandBar
        public CommandBarControls Controls { get { return HostProxy.Of<CommandBarControls>(this); } }

        // CommandBarControls; the add-in adds each control at the end, leaving Id and Parameter missing
        public int Count { get { return _items.Count; } }
        public CommandBarControl get_Item(object Index) { return _items.First(item => item.Caption == (string)Index).Control; }

        public CommandBarControl Add(object Type, object Id = null, object Parameter = null, object Before = null, object Temporary = null)
        {
            HostControl control = new HostControl((MsoControlType)Type == MsoControlType.msoControlPopup);
            _items.Add(control);
            return control.Control;
        }
    }

    /// <summary>A popup or a button of a command bar.</summary>
    public class HostControl
    {
        internal HostControl(bool popup)
        {
            Popup = popup ? new HostCommandBar() : null;
            Control = popup ? (CommandBarControl)HostProxy.Of<CommandBarPopup>(this) : HostProxy.Of<CommandBarButton>(this);
        }

        internal CommandBarControl Control { get; }

        /// <summary>The popup's own items; null for a button.</summary>
        public HostCommandBar Popup { get; }

        internal void press()
        {
            bool cancelDefault = false;
            Click?.Invoke((CommandBarButton)Control, ref cancelDefault);
        }

        // CommandBarPopup and CommandBarButton
        public string Caption { get; set; }
        public string TooltipText { get; set; }
        public object Picture { get; set; }
        public CommandBarControls Controls { get { return Popup.Controls; } }
        public CommandBar CommandBar { get { return Popup.Bar; } }
        public event _CommandBarButtonEvents_ClickEventHandler Click;
    }
}
