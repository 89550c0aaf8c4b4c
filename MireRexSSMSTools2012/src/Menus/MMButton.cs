using System;
using System.Linq;
using Microsoft.VisualStudio.CommandBars;

using MireRex_SSMS_Tools_2012.SupportClasses;
using System.Drawing;
using stdole;
using Microsoft.SqlServer.Management.UI.VSIntegration;
using EnvDTE80;
using EnvDTE;

using Microsoft.SqlServer.Management.UI.VSIntegration.Editors;

using TextDocument = Microsoft.SqlServer.Management.UI.VSIntegration.TextDocument;



namespace MireRex_SSMS_Tools_2012.Menus
{
    public abstract class MMButton : MMControl
    {
        /*---------- CONSTRUCTOR ---------------*/
        public MMButton() 
        {
            _menuKind = MMMenuTypes.MMKindControl.menuButton;
        }

        /*---------- METHODS / FUNCTIONS  ---------------*/
        public CommandBarButton getButton()
        {
            return _facilitated;

        }

        //keeps the command bar button and runs onClick when it is clicked
        public void setButton(ref CommandBarButton facilitated)
        {
            _facilitated = facilitated;
            _facilitated.Click += new _CommandBarButtonEvents_ClickEventHandler(onClickInternal);
        }

        //this method is overrided at the instancition
        public abstract void onClick(MMButton control, ref bool cancelDefault);

        /*---------- PROPERTIES  ---------------*/
        //Name of control
        private String _name;

        private CommandBarButton _facilitated;

        public String caption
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

        public MsoButtonStyle style
        {
            get
            {
                return _facilitated.Style;
            }
            set
            {
                _facilitated.Style = value;
            }
        }

        public String name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
            }
        }

        public Icon icon
        {
            set
            {
                // The command bar needs an OLE picture, so the icon is turned into a bitmap and
                // then into an IPictureDisp.
                _facilitated.Picture = (StdPicture)SupportClasses.IconConverter.GetIPictureDispFromImage(value.ToBitmap());
            }
        }


        private MMMenuTypes.MMKindControl _menuKind;

        public MMMenuTypes.MMKindControl menuKind
        {
            get
            {
                return _menuKind;
            }
        }

        /*---------- PRIVATE FUNCTIONS ---------------*/
        private void onClickInternal(CommandBarButton cntrl, ref bool cancel)
        {
            // The handler receives this wrapper, not the raw CommandBarButton. Cancel is passed by
            // ref so a subclass can suppress the default action.
            this.onClick(this, ref cancel);
        }

        //returns database name from tab caption
        public string getDatabaseNameByTab(string tabCaption)
        {
            string retVal = null;

            // Keep only the text after the first " - ". If there is none, IndexOf gives -1 and the
            // first two characters are dropped instead. Example: "SQLQuery1.sql - SRV.master (sa
            // (52))" becomes "SRV.master (sa (52))".
            tabCaption = tabCaption.Substring(tabCaption.IndexOf(" - ") + 3);
            // A tab that is not connected has no "(" and no database, and gives null.
            if (tabCaption.IndexOf("(") > -1)
            {
                // Take the text after the last dot before the first "(", so a dot in the login
                // is skipped and "SRV.master (DOM\j.doe (52))" gives "master (DOM\j.doe (52))".
                retVal = tabCaption.Substring(tabCaption.LastIndexOf(".", tabCaption.IndexOf("(")) + 1);
                // Cut at the "(" after the database name. Here the result is "master".
                retVal = retVal.Substring(0, retVal.IndexOf("(")).Trim();
            }

            return retVal;
        }
    }
}
