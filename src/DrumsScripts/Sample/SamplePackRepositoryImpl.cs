/*
 * Serves the sample pack assets set in the inspector as a fresh list, so callers can add or remove
 * entries without touching the serialized one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DrumsScripts.Sample
{
    public class SamplePackRepositoryImpl : MonoBehaviour,  SamplePackRepository
    {
        [SerializeField] private List<SamplePackData> _samplePackCovers;

        public List<SamplePackData> GetSamplePackData()
        {
            return new List<SamplePackData>(_samplePackCovers);
        }
    }
}
