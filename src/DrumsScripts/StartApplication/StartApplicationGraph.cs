/*
 * Static access point for the start-screen dependencies. Awake stores this component as the single
 * instance and builds the required-resource extension through StartApplicationModule, using the
 * application-wide sample provider. GetRequiredResource throws until that Awake has run, so
 * consumers must wake after this object.
 */
using System;
using DrumsScripts.ApplicationPackage;
using DrumsScripts.Sample;
using UnityEngine;

namespace DrumsScripts.StartApplication
{
    /// <summary>
    /// Provide StartApplication dependencies.
    /// </summary>
    public class StartApplicationGraph : MonoBehaviour
    {
        private static StartApplicationGraph _instance;
        private StartApplicationRequiredResourceExtension _requiredResource;

        private static StartApplicationGraph Get()
        {
            if (_instance == null)
            {
                throw new Exception("StartApplication graph not instanciated.");
            }
            
            return _instance;
        }

        public static StartApplicationRequiredResourceExtension GetRequiredResource()
        {
            return Get()._requiredResource;
        }

        private void Awake()
        {
            // A later Awake on another graph overwrites this reference, so the last one woken is
            // used.
            _instance = this;
            
            Init();
        }

        private void Init()
        {
            SampleProvider sampleProvider = ApplicationGraph.GetSampleProvider();
            StartApplicationModule module = new StartApplicationModule(sampleProvider);
            _requiredResource = module.ProvideStartApplicationRequiredResourceExtension();
        }
    }
}
