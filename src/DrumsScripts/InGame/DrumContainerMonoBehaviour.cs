/*
 * Scene component for one drum container, tied to a sample pack chosen in the inspector. A
 * DrumContainerPresenter, built in Awake with the scene's SampleManager, receives Start and
 * OnDestroy. The component exposes container toggling and its drum views.
 */
using System.Collections.Generic;
using DrumsScripts.DrumsScene;
using DrumsScripts.Sample;
using UnityEngine;

namespace DrumsScripts.InGame
{
    public class DrumContainerMonoBehaviour : MonoBehaviour, DrumContainerView
    {
        [SerializeField] private SamplePackId _samplePackId;
        [SerializeField] private GameObject _containerGameObject;
        [SerializeField] private List<DrumView> _drumViews;

        private DrumContainerPresenter _presenter;

        private void Awake()
        {
            SampleManager sampleManager = DrumsSceneGraph.GetSampleManager();
            _presenter = new DrumContainerPresenter(this, sampleManager, _samplePackId);
        }

        private void Start()
        {
            _presenter.OnStart();
        }

        private void OnDestroy()
        {
            _presenter.OnDestroy();
        }

        public void EnableContainer()
        {
            _containerGameObject.SetActive(true);
        }

        public void DisableContainer()
        {
            _containerGameObject.SetActive(false);
        }

        public SamplePackId GetSamplePackId()
        {
            return _presenter.GetSamplePackId();
        }

        /// <summary>
        /// Returns a new list so callers cannot add or remove entries in the serialized list; the
        /// DrumView objects themselves are shared.
        /// </summary>
        public List<DrumView> GetDrumViews()
        {
            return new List<DrumView>(_drumViews);
        }
    }
}
