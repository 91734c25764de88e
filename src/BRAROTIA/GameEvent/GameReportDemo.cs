/*
 * Game report with an extra string field, written by JsonUtility as "demoValue" beside duration
 * and is_tuto.
 */
using System;

namespace BRAROTIA.GameEvent
{
    [Serializable]
    public class GameReportDemo : GameReport
    {
        public string demoValue;
    }
}
