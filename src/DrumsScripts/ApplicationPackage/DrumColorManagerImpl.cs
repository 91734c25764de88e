/*
 * Maps each supported DrumId to the DrumColor asset assigned to it in the inspector.
 */
using System;
using DrumsScripts.Drums;
using UnityEngine;

namespace DrumsScripts.ApplicationPackage
{
    public class DrumColorManagerImpl : MonoBehaviour, DrumColorManager
    {
        [SerializeField] private DrumColor _hiHatColor;
        [SerializeField] private DrumColor _snareColor;
        [SerializeField] private DrumColor _hiTomColor;
        [SerializeField] private DrumColor _kickColor;
        [SerializeField] private DrumColor _midTomColor;
        [SerializeField] private DrumColor _lowTomColor;
        [SerializeField] private DrumColor _crashColor;

        /// <summary>
        /// Seven ids are supported, with HitHatClosed using the hi-hat asset and Crash1 using the
        /// crash asset. Any other id, such as another hi-hat or crash variant, throws
        /// ArgumentException. The asset in the matching field is returned as it is.
        /// </summary>
        public DrumColor GetColorForDrumId(DrumId drumId)
        {
            switch (drumId)
            {
                case DrumId.Kick:
                    return _kickColor;
                    
                case DrumId.Snare:
                    return _snareColor;
                
                case DrumId.HitHatClosed:
                    return _hiHatColor;
                
                case DrumId.Crash1:
                    return _crashColor;

                case DrumId.HiTom:
                    return _hiTomColor;

                case DrumId.MidTom:
                    return _midTomColor;

                case DrumId.LowTom:
                    return _lowTomColor;

                default:
                    throw new ArgumentException("DrumId unknown with value " + drumId);
            }
        }
    }
}
