/*
 * Access tiers for sheets: free, rewarded or VIP.
 */
namespace DrumsScripts.Sheet
{
    public enum SheetType
    {
        Free,
        Rewarded,
        Vip
    }
}
