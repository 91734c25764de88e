/*
 * Unity screen for the rating popup that also serves as its own view and forwards user input to a
 * RatingDialogPresenter. Awake fills in the localized texts and builds the presenter from the
 * scene and application graphs. Show lets the presenter register the blur before the base
 * transition starts. Visibility changes do the rest: Showing sends the displayed event, Shown
 * resets the stars and Hiding removes the blur.
 */
using JetBrains.Annotations;
using DrumsScripts.i18n;
using DrumsScripts.Screen;
using DrumsScripts.Blur;
using DrumsScripts.DrumsScene;
using DrumsScripts.Event;
using DrumsScripts.ApplicationPackage;
using UnityEngine;
using UnityEngine.UI;

namespace DrumsScripts.Rating.Dialog
{
    public class RatingDialogScreenBehaviour : ScreenBehaviour, RatingDialogScreen, RatingDialogView
    {
        // Data.
        [SerializeField]
        private Text _title;
        [SerializeField]
        private Text _subtitle;
        [SerializeField]
        private Text _dismissButton;
        [SerializeField]
        private Image _star1;
        [SerializeField]
        private Image _star2;
        [SerializeField]
        private Image _star3;
        [SerializeField]
        private Image _star4;
        [SerializeField]
        private Image _star5;
        /// <summary>
        /// Sprites swapped onto the five star images: lit for selected stars, unlit for the rest.
        /// </summary>
        [SerializeField]
        private Sprite _onStars;
        [SerializeField]
        private Sprite _offStars;

        // Behaviours.
        private RatingDialogPresenter _presenter;
        
        protected void Awake()
        {
            InitForLanguage();
            
            BlurManager blurManager = DrumsSceneGraph.GetBlurManager();
            RatingManager ratingManager = DrumsSceneGraph.GetRatingManager();
            EventManager eventManager = ApplicationGraph.GetEventManager();
            
            // The screen passes itself as the view, so the presenter's calls to HideView and
            // DisplaySelectedStars come back here.
            _presenter = new RatingDialogPresenter(this, blurManager, ratingManager, eventManager);
        }

        public override void Show(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom)
        {
            // The presenter runs before base.Show, so the blur is registered before the transition
            // begins.
            _presenter.OnShow();
            
            base.Show(orientation);
        }
        
        protected override void OnVisibilityChanged()
        {
            base.OnVisibilityChanged();

            switch (GetVisibility())
            {
                case Visibility.Showing:
                    _presenter.OnScreenShown();
                    break;
                case Visibility.Shown:
                    // Stars are cleared once the screen is fully shown, so an earlier selection
                    // never carries over.
                    DisplaySelectedStars(0);
                    break;
                case Visibility.Hiding:
                    _presenter.OnScreenHidden();
                    break;
            }
        }

        public void HideView()
        {
            Hide(ScreenTransitionOrientation.Bottom);
        }

        public void DisplaySelectedStars(int nbStars)
        {
            // Stars fill from the first up to nbStars: 3 lights stars 1 to 3 and leaves 4 and 5
            // unlit, 0 or less lights none, and 5 or more lights all.
            if (nbStars == 5)
            {
                _star5.sprite = _onStars;
            }
            else
            {
                _star5.sprite = _offStars;
            }

            if (nbStars >= 4)
            {
                _star4.sprite = _onStars;
            }
            else
            {
                _star4.sprite = _offStars;
            }

            if (nbStars >= 3)
            {
                _star3.sprite = _onStars;
            }
            else
            {
                _star3.sprite = _offStars;
            }

            if (nbStars >= 2)
            {
                _star2.sprite = _onStars;
            }
            else
            {
                _star2.sprite = _offStars;
            }

            if (nbStars >= 1)
            {
                _star1.sprite = _onStars;
            }
            else
            {
                _star1.sprite = _offStars;
            }
        }

        /// <summary>
        /// Called from RatingStarsButton on pointer down; it only changes which stars are lit.
        /// </summary>
        public void OnStarSelected(int nbStars)
        {
            _presenter.OnStarsSelected(nbStars);
        }

        /// <summary>
        /// Called from UI bindings rather than code; each handler passes its fixed star count to
        /// the presenter.
        /// </summary>
        [UsedImplicitly]
        public void OnStar1Clicked()
        {
            _presenter.OnStarsClicked(1);
        }

        [UsedImplicitly]
        public void OnStar2Clicked()
        {
            _presenter.OnStarsClicked(2);
        }

        [UsedImplicitly]
        public void OnStar3Clicked()
        {
            _presenter.OnStarsClicked(3);
        }

        [UsedImplicitly]
        public void OnStar4Clicked()
        {
            _presenter.OnStarsClicked(4);
        }

        [UsedImplicitly]
        public void OnStar5Clicked()
        {
            _presenter.OnStarsClicked(5);
        }

        [UsedImplicitly]
        public void OnDismissClicked()
        {
            _presenter.OnDismissClicked();
        }

        private void InitForLanguage()
        {
            LocalizationManager localizationManager =
                ApplicationGraph.GetLocalizationManager();

            // The localized title takes the application's product name as its first format
            // argument.
            _title.text = string.Format(localizationManager.GetLocalizedValue("rating_pop_up_title"), Application.productName);
            _subtitle.text = localizationManager.GetLocalizedValue("rating_pop_up_positive_button");
            _dismissButton.text = localizationManager.GetLocalizedValue("rating_pop_up_negative_button");
        }
    }
}
