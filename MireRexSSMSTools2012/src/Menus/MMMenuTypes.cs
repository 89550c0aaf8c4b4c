/*
 * Lists the kinds of menu control, where none is zero, the enum's default value.
 */
namespace MireRex_SSMS_Tools_2012.Menus
{
    public static class MMMenuTypes
    {
        public enum MMKindControl
        {
            none = 0,
            menuButton = 1,
            popupMenu = 2,
        }

    }
}
