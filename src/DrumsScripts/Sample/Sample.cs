/*
 * An immutable audio sample tying an id and a drum to a file path, with value equality over all
 * three fields. Extract looks a sample up by id in any sequence.
 */
using System;
using System.Collections.Generic;
using DrumsScripts.Common;
using DrumsScripts.Drums;
using JetBrains.Annotations;

namespace DrumsScripts.Sample
{
    public class Sample
    {
        public readonly string Id;
        public readonly DrumId DrumId;
        public readonly string FilePath;

        public Sample(string id, DrumId drumId, string filepath)
        {
            Precondition.CheckNotNull(id);
            Precondition.CheckNotNull(drumId);
            Precondition.CheckNotNull(filepath);
            
            Id = id;
            DrumId = drumId;
            FilePath = filepath;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != GetType())
            {
                return false;
            }

            // Two samples are equal only if they have the same runtime type and the same id, drum
            // and file path. This matches the fields combined in GetHashCode.
            return Equals((Sample) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = Id != null ? Id.GetHashCode() : 0;
                // Multiplying by the odd constant 397 before each XOR spreads the fields, so
                // swapped values are less likely to produce the same hash.
                hashCode = (hashCode * 397) ^ DrumId.GetHashCode();
                hashCode = (hashCode * 397) ^ (FilePath != null ? FilePath.GetHashCode() : 0);
                return hashCode;
            }
        }

        public override string ToString()
        {
            return "Sample {Id: " + Id + ", DrumId: " + DrumId + ", FilePath: " + FilePath + "}";
        }

        private bool Equals(Sample other)
        {
            return string.Equals(Id, other.Id) && DrumId == other.DrumId &&
                   string.Equals(FilePath, other.FilePath);
        }

        /// <summary>
        /// Returns the first sample whose id is exactly equal to the given one (case-sensitive), or
        /// null when none matches or the sequence is empty.
        /// </summary>
        [CanBeNull]
        public static Sample Extract(IEnumerable<Sample> samples, string id)
        {
            foreach (Sample sample in samples)
            {
                if (sample.Id == id)
                {
                    return sample;
                }
            }

            return null;
        }
    }
}
