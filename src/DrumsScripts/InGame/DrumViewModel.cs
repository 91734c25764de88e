/*
 * Pairs a note's time with its drum id, and offers a linear search for the first such note with a
 * given id.
 */
using System.Collections.Generic;
using DrumsScripts.Drums;
using JetBrains.Annotations;

namespace DrumsScripts.InGame
{
    public class DrumViewModel
    {
        public readonly float Time;
        public readonly DrumId Id;

        public DrumViewModel(float time, DrumId id)
        {
            Time = time;
            Id = id;
        }
        
        [CanBeNull]
        public static DrumViewModel GetFirstModelWithGivenId(DrumId drumId, IEnumerable<DrumViewModel> drumViewModels)
        {
            // Returns in enumeration order, so the earliest-added match wins; an empty sequence or
            // no match gives null.
            foreach (DrumViewModel drumViewModel in drumViewModels)
            {
                if (drumId == drumViewModel.Id)
                {
                    return drumViewModel;
                }
            }
            return null;
        }
    }
}
