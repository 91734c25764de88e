/*
 * Holds, as an editor-created asset, the colors used for one drum: the main note color and the
 * particle colors named X2 through X5. Instances are created from the asset menu and assigned per
 * drum in DrumColorManagerImpl. The getters only return the serialized values.
 */
using DrumsScripts.Drums;
using UnityEngine;

namespace DrumsScripts.ApplicationPackage
{
    [CreateAssetMenu(menuName = "BRAROTIADrum/DrumColor", fileName = "DrumColor.asset")]
    public class DrumColor : ScriptableObject
    {
        /// <summary>
        /// Only read back through GetDrumId. The manager picks an asset by its own field and does
        /// not check this id.
        /// </summary>
        [SerializeField] private DrumId _drumId;
        [SerializeField] private Color _noteMainColor;
        [SerializeField] private Color _noteParticleX2Color;
        [SerializeField] private Color _noteParticleX3Color;
        [SerializeField] private Color _noteParticleX4Color;
        [SerializeField] private Color _noteParticleX5Color;

        public DrumId GetDrumId()
        {
            return _drumId;
        }
        
        public Color GetMainColor()
        {
            return _noteMainColor;
        }
        
        public Color GetParticleX2Color()
        {
            return _noteParticleX2Color;
        }
        
        public Color GetParticleX3Color()
        {
            return _noteParticleX3Color;
        }
        
        public Color GetParticleX4Color()
        {
            return _noteParticleX4Color;
        }
        
        public Color GetParticleX5Color()
        {
            return _noteParticleX5Color;
        }
    }
}
