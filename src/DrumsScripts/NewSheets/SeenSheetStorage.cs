/*
 * Reads and saves the seen sheet ids as one whole list.
 */
using System.Collections.Generic;

namespace DrumsScripts.NewSheets
{
    public interface SeenSheetStorage
    {
        List<string> GetSeenSheets();
        void SaveSeenSheets(List<string> seenSheetList);
    }
}
