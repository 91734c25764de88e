/*
 * Access tiers for sheets: free, rewarded or VIP.
 */
using System;

namespace DrumsScripts.Sheet
{
    /// <summary>
    /// Indicate if accessibility to a sheet.
    /// </summary>
    public enum SheetType
    {
        // The sheet is always accessible.
        Free,
        // The user must watch an add to have access to the sheet.
        Rewarded,
        // The user must have access to the vip room.
        Vip
    }
    
    
    // ReSharper disable once InconsistentNaming
    public static class SheetTypeUtils
    {
        public static SheetType GetSheetTypeForStringType(string sheetType)
        {
            switch (sheetType)
            {
                case "Free":
                    return SheetType.Free;
                case "Rewarded":
                    return SheetType.Rewarded;
                case "Vip":
                    return SheetType.Vip;
                default:
                    throw new ArgumentException("Unknown type id " + sheetType);
            }
        }
    }
}
