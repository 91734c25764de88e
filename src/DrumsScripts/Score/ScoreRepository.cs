/*
 * Reads and writes best scores and perfect-note percents as whole string-keyed dictionaries.
 */
using System;
using System.Collections.Generic;

namespace DrumsScripts.Score
{
    public interface ScoreRepository
    {
        Dictionary<String, int> ReadBestScores();

        void WriteBestScores(Dictionary<String, int> scores);

        Dictionary<String, float> ReadPerfectNotesPercents();

        void WritePerfectNotesPercents(Dictionary<String, float> percents);
    }
}
