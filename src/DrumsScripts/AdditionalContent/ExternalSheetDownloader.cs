/*
 * Turns a list of sheets into external sheets asynchronously, calling back with a success bool and
 * the resulting list.
 */
using System;
using System.Collections.Generic;
using DrumsScripts.Sheet;

namespace DrumsScripts.AdditionalContent
{
    public interface ExternalSheetDownloader
    {
        void GetExternalSheet(List<Sheet.Sheet> sheets, Action<bool, List<ExternalSheet>> callback);
    }
}
