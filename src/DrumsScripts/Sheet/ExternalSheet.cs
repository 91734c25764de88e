/*
 * Sheet subtype that passes every constructor argument unchanged to Sheet and adds no data or
 * behaviour, so it differs from Sheet only by its runtime type.
 */
using System.Collections.Generic;
using DrumsScripts.Sample;

namespace DrumsScripts.Sheet
{
    public class ExternalSheet : Sheet
    {
        public ExternalSheet(string id, List<SheetStep> sheetMusicEasy, List<SheetStep> sheetMusicMedium, List<SheetStep> sheetMusicHard,
            float duration, string title, string subtitle, SheetType type, SamplePackId drumPackId, string accFileName, string prevFileName) : base(id, sheetMusicEasy, sheetMusicMedium, sheetMusicHard,
            duration, title, subtitle, type, drumPackId, accFileName, prevFileName)
        {
        }
    }
}
