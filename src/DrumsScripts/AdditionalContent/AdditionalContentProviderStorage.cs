/*
 * Persists two string lists, sheet id order and new sheet ids, each read and written whole, and
 * can wipe its storage.
 */
using System.Collections.Generic;

namespace DrumsScripts.AdditionalContent
{
    public interface AdditionalContentProviderStorage
    {
        List<string> ReadSheetIdsOrder();
        void WriteSheetIdsOrder(List<string> sheetIds);
        List<string> ReadNewSheetIds();
        void WriteNewSheetIds(List<string> newSheetIds);
        void CleanStorage();
    }
}
