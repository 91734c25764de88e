/*
 * Tracks which app features the user has discovered. The constructor loads the discovered list
 * from storage and seeds a state map in which each of four features is Discovered if stored and
 * ToDiscover otherwise. Marking a feature discovered adds it to the list, writes the whole list
 * back to storage and raises DiscoveryStateChangeEvent. Marking a feature to-discover only changes
 * in-memory state and raises the event. Once a feature is in the discovered list, neither method
 * changes it again.
 */
using System;
using System.Collections.Generic;
using DrumsScripts.Common;

namespace DrumsScripts.FeatureDiscovery
{
    public class FeatureDiscoveryManagerPersistent : FeatureDiscoveryManager
    {
        private readonly FeatureDiscoveryStorage _storage;
    
        /// <summary>
        /// The list is what gets persisted, while the dictionary answers state queries;
        /// MarkFeatureAsDiscovered updates both together.
        /// </summary>
        private readonly List<Feature> _featuresDiscovered;
        private readonly Dictionary<Feature, DiscoveryState> _discoveryStates;
        
        public event Action<Feature, DiscoveryState> DiscoveryStateChangeEvent;
    
        public FeatureDiscoveryManagerPersistent(FeatureDiscoveryStorage storage)
        {
            Precondition.CheckNotNull(storage);
            _storage = storage;
            
            // A new list is built from the storage result, so later additions change only this
            // manager's copy until they are written back.
            _featuresDiscovered = new List<Feature>(_storage.ReadFeaturesDiscovered());
            
            _discoveryStates = new Dictionary<Feature, DiscoveryState>();
            
            // Only these four features get initial entries. GetDiscoveryState for any other
            // Feature throws KeyNotFoundException until one of the Mark methods adds it.
            if(_featuresDiscovered.Contains(Feature.CataloguePlayMusic))
            {
                _discoveryStates[Feature.CataloguePlayMusic] = DiscoveryState.Discovered;
            }
            else
            {
                _discoveryStates[Feature.CataloguePlayMusic] = DiscoveryState.ToDiscover;
            }
            
            if(_featuresDiscovered.Contains(Feature.FinishTutoLesson))
            {
                _discoveryStates[Feature.FinishTutoLesson] = DiscoveryState.Discovered;
            }
            else
            {
                _discoveryStates[Feature.FinishTutoLesson] = DiscoveryState.ToDiscover;
            }
            
            if(_featuresDiscovered.Contains(Feature.DifficultySelection))
            {
                _discoveryStates[Feature.DifficultySelection] = DiscoveryState.Discovered;
            }
            else
            {
                _discoveryStates[Feature.DifficultySelection] = DiscoveryState.ToDiscover;
            }
            
            if (_featuresDiscovered.Contains(Feature.ImportMusic))
            {
                _discoveryStates[Feature.ImportMusic] = DiscoveryState.Discovered;
            }
            else
            {
                _discoveryStates[Feature.ImportMusic] = DiscoveryState.ToDiscover;
            }
        }
	
        public DiscoveryState GetDiscoveryState(Feature feature)
        {
            return _discoveryStates[feature];
        }

        public void MarkFeatureAsDiscovered(Feature feature)
        {
            // A repeated call returns here, with no write and no event.
            if (_featuresDiscovered.Contains(feature))
            {
                return;
            }
        
            _featuresDiscovered.Add(feature);
            _discoveryStates[feature] = DiscoveryState.Discovered;
        
            // Storage is written after the in-memory update, and subscribers are notified after
            // the write.
            _storage.WriteFeaturesDiscovered(_featuresDiscovered);
        
            SendDiscoveryStateChangeEvent(feature, DiscoveryState.Discovered);
        }

        /// <summary>
        /// The ToDiscover state is not persisted; after a restart the constructor derives it again
        /// from the stored list.
        /// </summary>
        public void MarkFeatureAsToDiscover(Feature feature)
        {
            if (_featuresDiscovered.Contains(feature))
            {
                return;
            }
        
            _discoveryStates[feature] = DiscoveryState.ToDiscover;
        
            SendDiscoveryStateChangeEvent(feature, DiscoveryState.ToDiscover);
        }

        private void SendDiscoveryStateChangeEvent(Feature feature, DiscoveryState state)
        {
            // Checked because invoking an event with no subscribers would throw
            // NullReferenceException.
            if(DiscoveryStateChangeEvent != null)
            {
                DiscoveryStateChangeEvent.Invoke(feature, state);
            }
        }
    }
}
