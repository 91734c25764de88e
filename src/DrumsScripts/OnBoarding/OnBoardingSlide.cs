/*
 * Holds one onboarding slide's media: an image and an optional video. The video plays when the
 * slide appears and pauses when it leaves; the DefaultImage display mode removes it and shows a sprite.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Object = UnityEngine.Object;

namespace DrumsScripts.OnBoarding
{
    public class OnBoardingSlide : MonoBehaviour
    {
        [SerializeField]
        private OnBoardingSlideNumber _slideNumber;

        [SerializeField]
        private Image _image;
        
        [SerializeField]
        private VideoPlayer _video;
        
        [SerializeField]
        private string _clipResourceName;
        
        [SerializeField] 
        private List<Sprite> _imagesVariationList;

        private bool _visible;
        
        /// <summary>
        /// Only the DefaultImage type is handled: the video object is destroyed and the first sprite
        /// variation is shown. Any other value throws.
        /// </summary>
        public virtual void DisplayContent(OnBoardingSlideContentType contentType)
        {
            switch (contentType)
            {
                case OnBoardingSlideContentType.DefaultImage:
                    
                    // Once destroyed, Unity's overloaded null check treats _video as null, so
                    // later play, pause and cleanup calls skip it.
                    Object.Destroy(_video.gameObject);

                    _image.sprite = _imagesVariationList[0];
                    break;
                default:
                    throw new ArgumentOutOfRangeException("contentType", contentType, null);
            }
        }

        /// <summary>
        /// Restarts playback from the beginning by stopping and then playing again.
        /// </summary>
        private void VideoPlayerDidReachEnd(VideoPlayer videoPlayer)
        {
            videoPlayer.Stop();
            videoPlayer.Play();
        }

        
        public void OnSlideWillAppear()
        {
            _visible = true;
            
            if (_video != null)
            {
                _video.Play();
            }
        }

        public void OnSlideWillDisappear()
        {
            _visible = false;
            
            if (_video != null)
            {
                _video.Pause();
            }
        }

        private void OnDestroy()
        {
            if (_video != null)
            {
                _video.loopPointReached -= VideoPlayerDidReachEnd;
                // Frees the render texture the video drew into.
                _video.targetTexture.Release();
                _video = null;
            }
        }
    }
}
