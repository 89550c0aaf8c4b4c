/*
 * Wraps an Office command bar popup so menu code can hold it as an MMControl with a name and a
 * kind. Child popups and buttons are created on the wrapped popup's Controls and tracked in a
 * sub-item list. Buttons are registered there automatically, but child popups are registered only
 * when the caller passes a wrapper to setSubMenu. The wrapped popup must be set, through the
 * constructor or setMenu, before captions, tooltips or children are used.
 */
using Microsoft.VisualStudio.CommandBars;
using System;
using System.Collections.Generic;

namespace MireRex_SSMS_Tools_2012.Menus
{
    public class MMPopupMenu : MMControl
    {
        string _name;
        CommandBarPopup _facilitated;
        MMMenuTypes.MMKindControl _menuKind;
        /// <summary>
        /// Holds the children in the order they were added; subItens returns this same list, so
        /// callers can change it.
        /// </summary>
        List<MMControl> _subItens;

        /// <summary>
        /// Leaves the wrapped popup null, so setMenu must supply it before caption, tooltipText,
        /// addSubMenu or addSubButtom are used, since each of them reads it.
        /// </summary>
        public MMPopupMenu()
        {
            _menuKind = MMMenuTypes.MMKindControl.popupMenu;
            _subItens = new List<MMControl>();
        }

        public MMPopupMenu(CommandBarPopup facilitate)
        {
            _facilitated = facilitate;
            _menuKind = MMMenuTypes.MMKindControl.popupMenu;
            _subItens = new List<MMControl>();
        }
        public void setMenu(ref CommandBarPopup facilitated)
        {
            _facilitated = facilitated;
        }

        public CommandBarPopup getMenu()
        {

            return _facilitated;
        }


        public string name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// Reads and writes straight through to the wrapped popup, so nothing is stored in this
        /// object.
        /// </summary>
        public string caption
        {
            get
            {
                return _facilitated.Caption;
            }
            set
            {
                _facilitated.Caption = value;
            }
        }

        public string tooltipText
        {
            get
            {
                return _facilitated.TooltipText;
            }
            set
            {
                _facilitated.TooltipText = value;
            }
        }

        public MMMenuTypes.MMKindControl menuKind
        {
            get
            {
                return _menuKind;
            }
        }

        public void setSubMenu(ref MMPopupMenu subMenu)
        {
            _subItens.Add(subMenu);
        }

        public CommandBarPopup addSubMenu()
        {
            // The position Count + 1 appends after the existing controls. The final argument true
            // makes the control temporary, so it is not kept by the host between sessions.
            // The new popup is returned but not added to subItens. The caller wraps it and
            // registers it with setSubMenu.
            return (CommandBarPopup)_facilitated.Controls.Add(MsoControlType.msoControlPopup, Type.Missing, Type.Missing, _facilitated.Controls.Count + 1, true);

        }

        /// <summary>
        /// Appends a temporary button after the existing controls, passes it to the given wrapper
        /// through setButton, and records that wrapper as a child.
        /// </summary>
        public void addSubButtom(MMButton inheritedButton)
        {
            CommandBarButton newButton = (CommandBarButton)_facilitated.Controls.Add(MsoControlType.msoControlButton, Type.Missing, Type.Missing, _facilitated.Controls.Count + 1, true);
            inheritedButton.setButton(ref newButton);
            _subItens.Add(inheritedButton);
        }

        public List<MMControl> subItens
        {
            get
            {
                return _subItens;
            }
        }
    }


}
