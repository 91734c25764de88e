/*
 * Serializable containers for parsed sheet music: a sheet holds tracks, a track holds notes, and a
 * note pairs a midi value with a time. Constructors store the given lists as they are, while the
 * list getters return new shallow copies, so callers can add to or reorder the result without
 * touching the stored list.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace DrumsScripts.Sheet.Parser
{

    [Serializable]
    public class RawSheetMusic
    {
        [UsedImplicitly] [SerializeField] private List<RawNotes> tracks;

        public RawSheetMusic(List<RawNotes> tracks)
        {
            this.tracks = tracks;
        }

        /// <summary>
        /// If the stored list is null, the copy constructor throws ArgumentNullException.
        /// </summary>
        public List<RawNotes> GetTracks()
        {
            return new List<RawNotes>(tracks);
        }
    }

    [Serializable]
    public class RawNotes
    {
        [UsedImplicitly] [SerializeField] private List<RawEvent> notes;

        public RawNotes(List<RawEvent> notes)
        {
            this.notes = notes;
        }

        public List<RawEvent> GetNotes()
        {
            return new List<RawEvent>(notes);
        }
    }

    [Serializable]
    [UsedImplicitly]
    public class RawEvent
    {
        [UsedImplicitly] [SerializeField] private int midi;
        [UsedImplicitly] [SerializeField] private float time;

        public RawEvent(int midi, float time)
        {
            this.midi = midi;
            this.time = time;
        }

        public int GetMidi()
        {
            return midi;
        }

        public float GetTime()
        {
            return time;
        }
    }
}
