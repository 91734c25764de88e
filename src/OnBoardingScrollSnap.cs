/*
 * Makes a horizontal carousel that snaps to whole pages over a ScrollRect's content. Awake and
 * OnEnable collect the content's children into ChildObjects, and DistributePages lays them side by
 * side one panel width times PageStep apart. A page move comes from TransitionToNextScreen,
 * TransitionToPreviousScreen or a released drag. Each move sets CurrentPageIndex, raises the start
 * event and runs TransitionRoutine, which slides the content to that page's x and then raises the
 * end event with the page index. While _animatingPageChange is set, new drags and repeat start
 * events are blocked; horizontal scrolling is on only from a drag's start to the next page change.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[AddComponentMenu("Layout/Extensions/Intro Carousel Horizontal Scroll Snap"), RequireComponent(typeof(ScrollRect))]
public class OnBoardingScrollSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler {
    [Tooltip("The visible bounds area, controls which items are visible/enabled. *Note Should use a RectMask. (optional)")]
    public RectTransform MaskArea;
    [Tooltip("By default the container will lerp to the start when enabled in the scene, this option overrides this and forces it to simply jump without lerping")]
    public bool JumpOnEnable = false;
    [Tooltip("Scroll Snap children. (optional)\nEither place objects in the scene as children OR\nPrefabs in this array, NOT BOTH")]
    public GameObject[] ChildObjects;
    [Tooltip("The distance between two pages based on page height, by default pages are next to each other")]
    [SerializeField, Range(0f, 8f)]
    public float PageStep = 1f;

    private const float kTransitionDuration = 0.4f;
    
    /// <summary>
    /// Page count, refreshed by DistributePages; it starts at 1.
    /// </summary>
    private int _screens = 1;
    [Tooltip("The screen / page to start the control on\n*Note, this is a 0 indexed array")]
    [SerializeField]
    public int StartingScreen = 0;

    [Tooltip("Pixel size to buffer arround Mask Area. (optional)")]
    public float MaskBuffer = 1f;
    [Tooltip("(Experimental)\nBy default, child array objects will use the parent transform\nHowever you can disable this for some interesting effects")]
    public bool UseParentTransform = true;

    private Rect _panelDimensions;
    private RectTransform _screensContainer;
    /// <summary>
    /// Content x captured by SetScrollContainerPosition; page positions are measured from it.
    /// </summary>
    private float _scrollStartPosition = 0;
    /// <summary>
    /// Distance between page origins in pixels, computed in DistributePages.
    /// </summary>
    private float _childSize = 0;
    [SerializeField]
    [Tooltip("Event fires when a user starts to change the selection")]
    private CarouselTransitionStartEvent _carouselTransitionStartEvent = new CarouselTransitionStartEvent();
    [SerializeField]
    [Tooltip("Event fires when the page settles after a user has dragged")]
    private CarouselTransitionEndEvent _carouseltransitionEndEvent = new CarouselTransitionEndEvent();
    private float _childPos = 0;
    private float _maskSize;
    private Vector2 _childAnchorPoint;
    /// <summary>
    /// Found on this object in Awake or OnValidate, and used for layout and the normalized scroll
    /// position.
    /// </summary>
    private ScrollRect _scroll_rect;
    /// <summary>
    /// True from the start of a page move until EndScreenChange. It blocks drags, swipes in the
    /// screen behaviour and repeated start events.
    /// </summary>
    private bool _animatingPageChange = false;

    /// <summary>
    /// Assigned separately from _scroll_rect. Only its horizontal flag is used: OnBeginDrag turns
    /// it on and ScreenChange turns it off.
    /// </summary>
    public ScrollRect ScrollRect;

    private int _currentPageIndex;

    /// <summary>
    /// Written only by the CurrentPageIndex setter; it equals the current index when the same page
    /// is set again.
    /// </summary>
    private int _previousPageIndex;
    
    /// <summary>
    /// Half the number of pages that fit across MaskArea, computed in UpdateVisible.
    /// </summary>
    private int _halfNoVisibleItems;
    private int _bottomItem, _topItem;

    public int CurrentPageIndex {
        get {
            return _currentPageIndex;
        }
        // Values outside the content's children are ignored, except 0 when there are no children.
        // Setting the current value only copies it into _previousPageIndex, which is how callers
        // detect an unchanged page. A real change records the old index, refreshes visibility when
        // a mask is set, and turns off horizontal scrolling unless a move is already animating.
        internal set {
            if (value == _currentPageIndex)
            {
                _previousPageIndex = _currentPageIndex;
            } else if ((value != _currentPageIndex) && ((value >= 0 && value < _screensContainer.childCount) || (value == 0 && _screensContainer.childCount == 0)))
            {
                _previousPageIndex = _currentPageIndex;
                _currentPageIndex = value;
                if (MaskArea)
                {
                    UpdateVisible();
                }
                if (!_animatingPageChange)
                {
                    ScreenChange();
                }
            }
        }
    }

    public int PreviousPageIndex
    {
        get { return _previousPageIndex; }
    }

    private bool _ignoreDrag = false;

    public CarouselTransitionStartEvent OnCarouselTransitionStartEvent
    {
        get { return _carouselTransitionStartEvent; }
        set { _carouselTransitionStartEvent = value; }
    }
    
    public CarouselTransitionEndEvent OnCarouselTransitionEndEvent
    {
        get { return _carouseltransitionEndEvent; }
        set { _carouseltransitionEndEvent = value; }
    }

    private Coroutine _transitionCoroutine;

    #region UNITY CALLBACKS

    void Awake()
    {
        // Uses the ScrollRect required on this object unless OnValidate has already cached it.
        if (_scroll_rect == null)
        {
            _scroll_rect = gameObject.GetComponent<ScrollRect>();
        }
        _panelDimensions = gameObject.GetComponent<RectTransform>().rect;
        if (StartingScreen < 0) {
            StartingScreen = 0;
        }
        _screensContainer = _scroll_rect.content;
        InitialiseChildObjectsFromScene();
    }

	// Use this for initialization
    void Start ()
    {
        // A non-zero anchor also lets OnRectTransformDimensionsChange run layout; before Start
        // that callback does nothing.
        _childAnchorPoint = new Vector2(0, 0.5f); // Set the anchor point for children ot the left-center
        _currentPageIndex = StartingScreen;
        _panelDimensions = gameObject.GetComponent<RectTransform>().rect;
        UpdateLayout();
    }

    /// <summary>
    /// Only one transition coroutine runs at a time; a request made while one exists replaces it,
    /// so the content heads for the latest page.
    /// </summary>
    private void StartTransitionCoroutine(float destinationPositionX)
    {
        StopTransitionCoroutine();
        
        _transitionCoroutine = StartCoroutine(TransitionRoutine(destinationPositionX));
    }

    private void StopTransitionCoroutine()
    {
        if (_transitionCoroutine != null)
        {
            StopCoroutine(_transitionCoroutine);
            _transitionCoroutine = null;
        }
    }

    /// <summary>
    /// Each frame moves the container by the fraction time/0.4 of the remaining distance, which
    /// eases it in. After 0.4 s it snaps to the exact x and calls EndScreenChange. At 60 fps, the
    /// first frame moves nothing and the second covers about 4% of the gap.
    /// </summary>
    private System.Collections.IEnumerator TransitionRoutine(float destinationPositionX)
    {
        Vector3 destination =
            new Vector3(destinationPositionX,
                _screensContainer.localPosition.y,
                _screensContainer.localPosition.z);
        
        float time = 0f;
        while (time <= kTransitionDuration)
        {
            _screensContainer.localPosition = Vector3.Lerp(_screensContainer.localPosition, destination, time / kTransitionDuration);
            time += Time.deltaTime;
            yield return null;
        }
        Vector3 pos = _screensContainer.localPosition;
        pos.x = destinationPositionX;
        _screensContainer.localPosition = pos;
        EndScreenChange();
    }

    #endregion UNITY CALLBACKS

    /// <summary>
    /// Rebuilds ChildObjects from the content's current children in order. With a mask set, active
    /// children are deactivated so that UpdateVisible can choose which ones to show.
    /// </summary>
    private void InitialiseChildObjectsFromScene ()
    {
        int totalScreens = _screensContainer.childCount;
        ChildObjects = new GameObject[totalScreens];
        for (int i = 0; i < totalScreens; ++i)
        {
            ChildObjects[i] = _screensContainer.transform.GetChild(i).gameObject;
            if (MaskArea && ChildObjects[i].activeSelf)
            {
                ChildObjects[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Set the visible/invisible state for child objects
    /// </summary>
    void UpdateVisible()
    {
        if (!MaskArea || ChildObjects == null || ChildObjects.Length < 1 || _screensContainer.childCount < 1)
        {
            return;                                                 // Early out, Cant/shouldnt need to run anything here *if there is no mask/child objects, if there are no children at all
        }
        _maskSize = MaskArea.rect.width;                                                                    // Get the mask/stencil size
        // Example: a 1080 px mask, 1080 px children and buffer 1 give round(1) = 1, which integer
        // division by 2 turns into 0.
        _halfNoVisibleItems = (int)System.Math.Round(_maskSize / (_childSize * MaskBuffer), System.MidpointRounding.AwayFromZero) / 2;// Get the total visable items
        _bottomItem = _topItem = 0;

        // Keeps the largest distance up to half+1 that still reaches index 0 or later, or 0 if
        // none does.
        for (int i = _halfNoVisibleItems + 1; i > 0; --i)                                         // From the maximum possible items visible
        {
            _bottomItem = (_currentPageIndex - i < 0) ? 0 : i;                      // Get bottom half equal or zero/null
            if (_bottomItem > 0) { break; }                                                         // If bottom half resolved to a page / item
        }

        // Keeps the largest distance up to half+1 that does not pass the child count, or 0 if none
        // does.
        for (int i = _halfNoVisibleItems + 1; i > 0; --i) {                                         // From the maximum possible items visible
            _topItem = (_screensContainer.childCount - _currentPageIndex - i < 0) ? 0 : i;// Get top half equal or zero/null
            if (_topItem > 0) { break; }                                                            // If top half resolved to a page / item
        }

        // Example with half 0, page 2 and four children: bottom and top are both 1, so indices 1
        // and 2 are activated. The two checks below then deactivate 1 and 3, leaving only page 2
        // active.
        for (int i = CurrentPageIndex - _bottomItem; i < CurrentPageIndex + _topItem; ++i)          // For all items
        {
            try
            {
                ChildObjects[i].SetActive(true);                                                    // Try to set all child objects to active
            } 
            catch
            {
                Debug.Log("Failed to setactive child [" + i + "]");
            }
        }
        // Cycling through from the current page we disable the child objects incrementally until the correct, enabled height or width is met
        if (_currentPageIndex > _halfNoVisibleItems)                                               // If we are not at the start of the list
        {   // Disable the child object x amount of spaces from current
            ChildObjects[CurrentPageIndex - _bottomItem].SetActive(false);                         // Disable from the start, index backwards (Same as current page + bottom item)
        }
        if (_screensContainer.childCount - _currentPageIndex > _topItem)                           // If we are not up against the end boundary
        {
            ChildObjects[CurrentPageIndex + _topItem].SetActive(false);                            // Disable from the end, because the end is always full
        }
    }

    /// <summary>
    /// Places child i at x = i × _childSize, sizes each child to the panel and anchors it
    /// left-center. It then extends the content's offsetMax by the last child's x so that the last
    /// page can scroll into view. Example: a 1080 px panel, PageStep 1 and three children give x
    /// values 0, 1080 and 2160, and offsetMax.x 2160.
    /// </summary>
    void DistributePages()
    {
        _panelDimensions = gameObject.GetComponent<RectTransform>().rect;                   // Get the size of the panel
        _screens = _screensContainer.childCount;                                                             // Get no. pages/screens in the carousel/container/content
        _scroll_rect.horizontalNormalizedPosition = 0f;                                     // Temporarily zero out the scroll so that the distribution is accurate
        int offset = 0;                                                                     // The total end padding on the right of the container
        float newX = 0.0f;
        float containerEndBuffer = 0.0f;
        
        // The width is truncated to an integer before multiplying, so 1080.6 px with PageStep 1
        // gives 1080. A PageStep of 0 uses three widths.
        _childSize = (int)_panelDimensions.width * ( PageStep == 0 ? 3f : PageStep);                        // Calculate page width with page step
            
        for ( int i = 0 ; i < _screensContainer.transform.childCount ; i++ ) {
            RectTransform rt = _screensContainer.transform.GetChild ( i ).gameObject.GetComponent<RectTransform> ();
            newX = offset + (int)( (i ) * (_childSize));
            rt.sizeDelta = new Vector2 ( _panelDimensions.width, _panelDimensions.height );
            rt.anchoredPosition = new Vector2 ( newX, 0 );                                  // Easy way to zero out the y and z positioning for all children
            rt.pivot = rt.anchorMax = rt.anchorMin = _childAnchorPoint;                     // Make sure children are aligned
        }
        containerEndBuffer = newX + (offset * -1f);                                         // Get the final 'end' of the scrollable area
        _screensContainer.offsetMax = new Vector2 ( containerEndBuffer, 0f );               // Add padding so the final item is scrollable to the start of the horizontal mask
    }

    /// <summary>
    /// Records the container's x as the origin for GetXPositionforPage and GetPageforPosition, then
    /// jumps to the current page. Example: page 2 of five gives 2 / 4 = 0.5.
    /// </summary>
    void SetScrollContainerPosition()
    {
        _scrollStartPosition = _screensContainer.localPosition.x;
        _scroll_rect.horizontalNormalizedPosition = (float)_currentPageIndex / (_screens - 1);
    }

	void OnRectTransformDimensionsChange ()
    {
        // _childAnchorPoint stays zero until Start, so resizes before Start trigger no layout.
        if (_childAnchorPoint != Vector2.zero)
        {
            UpdateLayout();
        }
	}

    /// <summary>
    /// Re-reads and lays out the children on every enable; it jumps to the current page only when
    /// JumpOnEnable is set. A page move that a disable stopped starts again towards its page.
    /// </summary>
    void OnEnable ()
    {
        gameObject.GetComponent<RectTransform> ().ForceUpdateRectTransforms ();
        InitialiseChildObjectsFromScene ();
        DistributePages ();
        if (MaskArea) {
            UpdateVisible ();
        }
        if (JumpOnEnable) {
            SetScrollContainerPosition (); // JUMP
        }
        if (_transitionCoroutine != null) {
            StartTransitionCoroutine (GetXPositionforPage (_currentPageIndex));
        }
    }

    /// <summary>
    /// Makes the next OnEndDrag skip snapping; OnBeginDrag clears the flag again.
    /// </summary>
    public void CancelDrag () {
        _ignoreDrag = true;
    }

    public GameObject GetChildObjectAtIndex(int index)
    {
        // Out-of-range indices give null rather than throwing.
        if (index < 0 || index > ChildObjects.Length - 1)
        {
            return null;
        }
        return ChildObjects[index];
    }

    public bool IsAnimating()
    {
        return _animatingPageChange;
    }

    public void UpdateLayout()
    {
        // Clears the animating flag, then re-lays out the pages and jumps to the current page
        // without animation.
        _animatingPageChange = false;
        DistributePages ();
        if (MaskArea) {
            UpdateVisible ();
        }
        SetScrollContainerPosition ();
    }

    public void AddChild(GameObject GO) { AddChild(GO, false); }

    public void AddChild ( GameObject GO, bool WorldPositionStays )
    {
        // Scroll is reset before reparenting. The re-layout and jump at the end return to the
        // current page with the new child counted.
        _scroll_rect.horizontalNormalizedPosition = 0f;
        GO.transform.SetParent(_screensContainer, WorldPositionStays);
        InitialiseChildObjectsFromScene ();
        DistributePages ();
        if (MaskArea) {
            UpdateVisible ();
        }
        SetScrollContainerPosition ();
    }

    public void TransitionToNextScreen()
    {
        // Moves only when not already on the last page; the start event fires only if no move is
        // already animating.
        if (_currentPageIndex < _screens - 1)
        {
            CurrentPageIndex = _currentPageIndex + 1;
            if (!_animatingPageChange)
            {
                StartScreenChange();
            }
            _animatingPageChange = true;
            float newX = GetXPositionforPage(_currentPageIndex);
            StartTransitionCoroutine(newX);
            ScreenChange();
        }
    }

    public void TransitionToPreviousScreen()
    {
        if (_currentPageIndex > 0)
        {
            CurrentPageIndex = _currentPageIndex - 1;
            if (!_animatingPageChange)
            {
                StartScreenChange();
            }
            _animatingPageChange = true;
            float newX = GetXPositionforPage(_currentPageIndex);
            StartTransitionCoroutine(newX);
            ScreenChange();
        }
    }

    private void TransitionToClosestPage()
    {
        // Rounds the container's offset from the start position to the nearest page and animates
        // there. This may be the same page after a short drag, which pulls the carousel back into
        // place.
        int closestPage = GetPageforPosition(_screensContainer.localPosition);
        if (closestPage < 0 || closestPage > _screens - 1)
        {
            return;
        }
        CurrentPageIndex = closestPage;
        if (!_animatingPageChange)
        {
            StartScreenChange();
        }
        _animatingPageChange = true;
        float newX = GetXPositionforPage(_currentPageIndex);
        StartTransitionCoroutine(newX);
        ScreenChange();
    }

    private int GetPageforPosition ( Vector3 pos )
    {
        // Example: start 0, 1080 px children and the container at -1700 give 1700 / 1080 = 1.57,
        // which rounds to page 2; at -500 it rounds to page 0.
        return (int)System.Math.Round((_scrollStartPosition - pos.x) / _childSize);
    }

    private float GetXPositionforPage ( int page )
    {
        // Page 2 with 1080 px children sits at -2160 plus the start position.
        _childPos = - _childSize * page;
        return (_childPos + _scrollStartPosition);
    }

    /// <summary>
    /// Editor-time clamping. StartingScreen is kept in 0..children-1, counting ChildObjects if
    /// filled or else the content's children. A non-positive MaskBuffer becomes 1. A negative
    /// PageStep becomes 0, and values above 8 become 8.
    /// </summary>
    void OnValidate () {
        if (_scroll_rect == null) { _scroll_rect = GetComponent<ScrollRect>(); }
        int childCount = gameObject.GetComponent<ScrollRect> ().content.childCount;
        if (childCount != 0 || ChildObjects != null)
        {
            int children = (ChildObjects == null || ChildObjects.Length == 0) ? childCount : ChildObjects.Length;
            if (StartingScreen > children - 1)
            {
                StartingScreen = children - 1;
            }
            if (StartingScreen < 0)
            {
                StartingScreen = 0;
            }
        }
        if (MaskBuffer <= 0)
        {
            MaskBuffer = 1f;
        }
        if (PageStep < 0)
        {
            PageStep = 0f;
        }
        if (PageStep > 8f)
        {
            PageStep = 8f;
        }
    }
    #region Events
    /// <summary>
    /// EVENTS
    /// </summary>
    [System.Serializable]
    public class CarouselTransitionStartEvent : UnityEvent { }

    [System.Serializable]
    public class CarouselTransitionEndEvent : UnityEvent<int> { }

    public void StartScreenChange() {
        OnCarouselTransitionStartEvent.Invoke();
    }

    private void ScreenChange()
    {
        // Turns off dragging during a move; OnBeginDrag turns it back on.
        ScrollRect.horizontal = false;
    }

    private void EndScreenChange()
    {
        // Listeners receive the final page index. The coroutine handle and the animating flag are
        // cleared first, so that a listener can start the next move.
        StopTransitionCoroutine();
        _animatingPageChange = false;
        OnCarouselTransitionEndEvent.Invoke(_currentPageIndex);
    }

    #endregion

    #region IBeingDragHandler, IEndDragHandler, IDragHandler

    public void OnBeginDrag(PointerEventData eventData)
    {
        // A drag that begins during an animation leaves horizontal scrolling off and _ignoreDrag
        // unchanged.
        if (_animatingPageChange)
        {
            return;
        }

        ScrollRect.horizontal = true;
        _ignoreDrag = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // If we are animating, don't do anything

        if (_animatingPageChange)
        {
            return;
        }
        // Transition to page even if the page didn't change because we want to revert the screen to stop in the middle.
        // The carousel should either display one page or the other.
        if (_ignoreDrag)
        {
            return;
        }
        TransitionToClosestPage();
    }

    #endregion
}
