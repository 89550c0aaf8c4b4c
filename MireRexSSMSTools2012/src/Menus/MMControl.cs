/*
 * Common contract for menu items: a settable name and a fixed control kind.
 */
namespace MireRex_SSMS_Tools_2012.Menus
{
   public interface MMControl
    {
        string name { get; set; }
        MMMenuTypes.MMKindControl menuKind { get; }
    }
}
