/*
 * Recycles a small pool of cell objects inside a vertical ScrollRect, so a long list of
 * fixed-height rows needs only enough instances to fill the viewport plus two. StartTableView runs
 * a coroutine that waits for a measured height, builds the mask and content objects, creates the
 * pool and an optional footer, and lays out rows from index 0. On each frame, Update reads the
 * scroll direction. Once the viewport passes half a row beyond the pooled range, it moves the cell
 * at the far end of the pool to the near end, gives it the new row index and asks the delegate to
 * fill it. The delegate supplies the row count and the cell contents, and it is told which row is
 * at the top.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DrumsScripts.Common.TableView
{
    /// <summary>
    /// The height of this object's RectTransform sets the viewport height and the pool size, and
    /// Awake adds the ScrollRect that scrolls the content.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    [AddComponentMenu("UI/TableView")]
    public class TableView : MonoBehaviour, ITableView
    {
        /// <summary>
        /// Fixed height of every row in content units. Cell offsets, footer offsets and the content
        /// height are all multiples of it.
        /// </summary>
        public float HeightForRow = 250f;

        public GameObject CellPrefab;
        public GameObject FooterPrefab;
        public Sprite MaskSprite;
        public Image.Type MaskSpriteType;
        /// <summary>
        /// Instance of FooterPrefab that fills the last row slot; it exists only when FooterPrefab
        /// is set.
        /// </summary>
        private GameObject _footerCell;

        /// <summary>
        /// Pool of cell instances kept in ascending row order. Update takes the first or last
        /// element as the edge cell and moves it to the other end, so list order must always match
        /// cellIndex order.
        /// </summary>
        private readonly List<GameObject> _reusableCells = new List<GameObject>();
        private ScrollRect _scrollRect;
        private GameObject _maskView;
        private GameObject _contentView;
        private RectTransform _contentViewRectTransform;
        /// <summary>
        /// Total scrollable height, _numberOfRows times HeightForRow; for example, 51 rows of 250
        /// give 12750.
        /// </summary>
        private float _contentHeight;
        /// <summary>
        /// Stays 0 until the creation coroutine measures the viewport, which keeps Update idle.
        /// </summary>
        private float _tableViewHeight;
        /// <summary>
        /// Number of pooled cells, fixed when the pool is created.
        /// </summary>
        private int _nbReusableCell;
        /// <summary>
        /// One row as a fraction of the content height, 1 / _numberOfRows.
        /// </summary>
        private float _cellPercentHeight;
        /// <summary>
        /// Row count, including the footer row when FooterPrefab is set.
        /// </summary>
        private int _numberOfRows;

        public TableViewDelegate TableViewDelegate
        {
            get;
            set;
        }

        private void Awake()
        {
            // The ScrollRect gets its content, direction and enabled state only from the
            // coroutine, NotifyDataSetChanged and SetScrollEnable.
            _scrollRect = this.gameObject.AddComponent<ScrollRect>();
        }
        
        private void Update()
        {
            // Before the coroutine measures the height the pool is empty, and First or Last would
            // throw.
            if (_tableViewHeight <= 0)
            {
                return;
            }

            // Negative velocity means the content is moving down and revealing earlier rows; zero
            // or positive velocity takes the other branch.
            float currentScrollSpeed = _scrollRect.velocity.y;
            bool slidingDown = currentScrollSpeed < 0;
            
            float currentNormalPos = _scrollRect.verticalNormalizedPosition;
            float contentViewSizeRatio = _tableViewHeight / _contentHeight;
            // Correction term: 1 - pos - this value equals the scroll offset divided by the
            // content height, because the normalized position spans only the content height minus
            // the viewport height.
            float halfCellPercentHeight = (1 - currentNormalPos) * contentViewSizeRatio;
            

            // When scrolling toward earlier rows the bottom cell is recycled, otherwise the top
            // cell; newCellIndex is its target row, one pool length away.
            GameObject topOrBottomCellGameObject =
                slidingDown ? _reusableCells.Last() : _reusableCells.First();
            TableViewCell topOrBottomCell = topOrBottomCellGameObject.GetComponent<TableViewCell>();
            int newCellIndex = topOrBottomCell.cellIndex + (slidingDown ? -_nbReusableCell : _nbReusableCell);

            // If the target row is the footer row, no cell moves and only the top row is reported.
            if (IsFooterIndex(newCellIndex))
            {
                UpdateTopCellIndexChange(currentNormalPos);
                return;
            }
            
            if (slidingDown)
            {
                // Triggers once the scroll offset drops below half a row into the first pooled
                // cell. With 6 cells on rows 10..15 and rows of 250, cell 15 moves to row 9 when
                // the offset falls under 2625 (10.5 × 250); the index check stops recycling at row
                // 0.
                float currentNormalTopCellPos =
                    1 - (topOrBottomCell.cellIndex - (_nbReusableCell - 1.5f)) * _cellPercentHeight;
                // top cell got out the mask
                if (currentNormalPos > currentNormalTopCellPos - halfCellPercentHeight &&
                    topOrBottomCell.cellIndex - _nbReusableCell >= 0)
                {
                    // shift to begin
                    _reusableCells.RemoveAt(_nbReusableCell - 1);
                    // The cell just removed from the end is given its new row and inserted at the
                    // front, which keeps the pool in row order.
                    topOrBottomCell.cellIndex = newCellIndex;
                    _reusableCells.Insert(0, topOrBottomCellGameObject);

                    RectTransform rectTransform = topOrBottomCellGameObject.GetComponent<RectTransform>();
                    // Row r spans from -r·H to -(r+1)·H below the content top; for example, row 9
                    // with H 250 covers -2250 to -2500.
                    rectTransform.offsetMin = new Vector2(0, -(topOrBottomCell.cellIndex + 1) * HeightForRow);
                    rectTransform.offsetMax = new Vector2(0, -(topOrBottomCell.cellIndex) * HeightForRow);

                    topOrBottomCell.prepareForReuse();
                    if (!IsFooterIndex(newCellIndex))
                    {
                        // After the delegate fills the cell, the recursive Update repeats the
                        // check. A jump of several rows in one frame therefore recycles several
                        // cells, and each nested call also reports the top row.
                        TableViewDelegate.ConfigureTableViewCellAtIndex(topOrBottomCellGameObject,
                            topOrBottomCell, topOrBottomCell.cellIndex);
                    }
                    
                    // recall
                    this.Update();
                } 
            }
            else
            {
                // Mirror case: triggers once the scroll offset passes the first cell's row plus
                // 1.5 rows. With cell 0 first, 6 cells and rows of 250, cell 0 becomes row 6 when
                // the offset exceeds 375, provided row 0 + 6 is below _numberOfRows.
                float currentNormalTopCellPos = 1 - (topOrBottomCell.cellIndex + 1.5f) * _cellPercentHeight;
                // top cell got out the mask
                if (currentNormalPos < currentNormalTopCellPos - halfCellPercentHeight &&
                    topOrBottomCell.cellIndex + _nbReusableCell < _numberOfRows)
                {
                    // shift to end
                    _reusableCells.RemoveAt(0);
                    // The cell taken from the front is re-indexed and appended, which keeps the
                    // pool in row order.
                    topOrBottomCell.cellIndex = newCellIndex;
                    _reusableCells.Add(topOrBottomCellGameObject);

                    RectTransform rectTransform = topOrBottomCellGameObject.GetComponent<RectTransform>();
                    rectTransform.offsetMin = new Vector2(0, -(topOrBottomCell.cellIndex + 1) * HeightForRow);
                    rectTransform.offsetMax = new Vector2(0, -(topOrBottomCell.cellIndex) * HeightForRow);

                    topOrBottomCell.prepareForReuse();
                    if (!IsFooterIndex(newCellIndex))
                    {
                        TableViewDelegate.ConfigureTableViewCellAtIndex(topOrBottomCellGameObject,
                            topOrBottomCell, topOrBottomCell.cellIndex);
                    }
                    
                    // recall
                    this.Update();
                }
            }
            
            // Reported on every frame once the pool exists, even when no cell moved.
            UpdateTopCellIndexChange(currentNormalPos);
        }

        public void StartTableView()
        {
            // Creation finishes only on a later frame, and TableViewDelegate must be set by the
            // time the coroutine resumes.
            StartCoroutine(CreateTableViewEnumerator());
        }

        public void JumpToRow(int rowIndex)
        {
            // Computes the target row as a content fraction and then subtracts the same correction
            // Update uses. For row 20 with rows of 250, content 12750 and viewport 1000, this
            // gives 0.608 - 0.0307 = 0.577, which puts about 4966 units above the viewport top.
            float newNormalPos = 1 - (rowIndex * HeightForRow) / _contentHeight;
            float halfCellPercentHeight = (1 - newNormalPos) * (_tableViewHeight / _contentHeight);
            _scrollRect.verticalNormalizedPosition = newNormalPos - halfCellPercentHeight;
            
            // The delegate count excludes the footer row.
            int numberOfRows = TableViewDelegate.NumberOfRows();
            // maximum starting row index
            int startIndex = rowIndex - 1;
            // The pool range starts one row above the target, is shifted up so it ends at the last
            // data row, and is floored at 0. With 50 rows and 6 cells, row 48 gives cells 44..49
            // and row 0 gives 0..5.
            int endIndex = startIndex + _nbReusableCell;
            if (endIndex > numberOfRows)
            {
                startIndex -= endIndex - numberOfRows;
            }

            if (startIndex <= 0)
            {
                startIndex = 0;
            }

            // Cells are reassigned in list order, so the pool stays sorted by row; each one is
            // repositioned and refilled.
            for (int i = 0;
                i < Mathf.Min(numberOfRows, _nbReusableCell);
                i++)
            {
                int cellIndex = startIndex + i;
                GameObject cell = _reusableCells[i];
                TableViewCell tableViewCell = cell.GetComponent<TableViewCell>();
                tableViewCell.cellIndex = cellIndex;

                RectTransform rectTransform = cell.GetComponent<RectTransform>();
                rectTransform.offsetMin = new Vector2(0, -(cellIndex + 1) * HeightForRow);
                rectTransform.offsetMax = new Vector2(0, -cellIndex * HeightForRow);
                TableViewDelegate.ConfigureTableViewCellAtIndex(cell, tableViewCell, cellIndex);
            }
        }

        /// <summary>
        /// Refills each pooled cell at its current row without moving it; the row count and
        /// geometry are not recomputed.
        /// </summary>
        public void ReloadVisiblesCell()
        {
            foreach (GameObject cellGameObject in _reusableCells)
            {
                TableViewCell tableViewCell = cellGameObject.GetComponent<TableViewCell>();
                TableViewDelegate.ConfigureTableViewCellAtIndex(cellGameObject, tableViewCell, tableViewCell.cellIndex);
            }
        }

        public void SetScrollEnable(bool enable)
        {
            // Toggles the whole ScrollRect component, which stops or restores user scrolling.
            _scrollRect.enabled = enable;
        }

        public void NotifyDataSetChanged()
        {
            // Does nothing until the creation coroutine has built the views.
            if (_contentView == null || _maskView == null || _contentViewRectTransform == null)
            {
                return;
            }
            
            RectTransform rectTransform = this.gameObject.GetComponent<RectTransform>();
            // The height is re-measured, but the pool is not rebuilt, so _nbReusableCell keeps its
            // creation-time value.
            _tableViewHeight = rectTransform.rect.height;
            
            _maskView.transform.parent = transform;
            _contentViewRectTransform.localScale = Vector3.one;
            _contentViewRectTransform.anchorMin = new Vector2(0, 1);
            _contentViewRectTransform.anchorMax = new Vector2(1, 1);
            _contentViewRectTransform.localPosition = new Vector3(0, 0, 0);

            _scrollRect.content = _contentViewRectTransform;
            _scrollRect.horizontal = false;

            // Recounts the rows, content height and row fraction, then lays cells out from row 0
            // and moves the footer; the scroll position itself is not set.
            _numberOfRows = TableViewDelegate.NumberOfRows() + (HasFooter() ? 1 : 0);

            _contentHeight = _numberOfRows * HeightForRow;
            _contentViewRectTransform.offsetMin = new Vector2(0, -_contentHeight);
            _contentViewRectTransform.offsetMax = new Vector2(0, 0);

            _cellPercentHeight = 1 / (float) _numberOfRows;

            LayoutFirstCell();
            LayoutFooter();
        }

        private void UpdateTopCellIndexChange(float currentNormalPos)
        {
            // Clamped because elastic overscroll can push the normalized position outside 0..1.
            float currentVerticalNormalizedPosition = Mathf.Min(1, Mathf.Max(0, currentNormalPos));
            float contentViewSizeRatio = _tableViewHeight / _contentHeight;
            float halfCellPercentHeight =
                (1 - currentVerticalNormalizedPosition) * contentViewSizeRatio;
                
             // Rounds up the rows scrolled past. At position 0.5 with 51 rows of 250 and a 1000
             // viewport: 0.4608 × 51 = 23.5, which gives 24, the first row whose top edge is
             // inside the viewport.
             int topCellIndex = Mathf.CeilToInt((1 - currentVerticalNormalizedPosition - halfCellPercentHeight) * _numberOfRows);
             TableViewDelegate.TopCellIndexChange(topCellIndex);
        }

        private IEnumerator CreateTableViewEnumerator()
        {
            // Need to wait next frame to get correct height value from rectTransform
            RectTransform rectT = this.gameObject.GetComponent<RectTransform>();
            // If the height never becomes positive, the coroutine waits indefinitely and the table
            // is never built.
            yield return new WaitUntil(() => rectT.rect.height > 0);

            _tableViewHeight = rectT.rect.height;

            // Builds the hierarchy: this object → MaskView, stretched to the full rect and
            // clipping through its Image and Mask → ContentView, anchored to the top edge across
            // the width and parent of every cell and the footer.
            _maskView = new GameObject("MaskView");
            _maskView.transform.parent = transform;

            RectTransform maskRectTransform = _maskView.AddComponent<RectTransform>();
            maskRectTransform.localScale = Vector3.one;
            maskRectTransform.localPosition = Vector3.zero;
            maskRectTransform.anchorMin = new Vector2(0, 0);
            maskRectTransform.anchorMax = new Vector2(1, 1);
            maskRectTransform.offsetMin = new Vector2(0, 0);
            maskRectTransform.offsetMax = new Vector2(0, 0);

            Image maskViewImage = _maskView.AddComponent<Image>();
            maskViewImage.sprite = MaskSprite;
            maskViewImage.type = MaskSpriteType;
            maskViewImage.color = new Color(0, 0, 0, 1f / 255f);

            _maskView.AddComponent<Mask>();

            _contentView = new GameObject("ContentView");
            _contentView.transform.parent = maskRectTransform;

            _contentViewRectTransform = _contentView.AddComponent<RectTransform>();
            _contentViewRectTransform.localScale = Vector3.one;
            _contentViewRectTransform.anchorMin = new Vector2(0, 1);
            _contentViewRectTransform.anchorMax = new Vector2(1, 1);
            _contentViewRectTransform.localPosition = new Vector3(0, 0, 0);

            Image contentViewImage = _contentView.AddComponent<Image>();
            // A clear Image still receives raycasts, so drags that start between cells reach the
            // ScrollRect.
            contentViewImage.color = Color.clear;

            _scrollRect.content = _contentViewRectTransform;
            _scrollRect.horizontal = false;

            _numberOfRows = TableViewDelegate.NumberOfRows() + (HasFooter() ? 1 : 0);

            _contentHeight = _numberOfRows * HeightForRow;
            _contentViewRectTransform.offsetMin = new Vector2(0, -_contentHeight);
            _contentViewRectTransform.offsetMax = new Vector2(0, 0);

            _cellPercentHeight = 1 / (float) _numberOfRows;

            // Order matters: the pool and the footer must exist before the layout steps position
            // them.
            CreateReusablesCell();
            CreateFooter();
            LayoutFirstCell();
            LayoutFooter();
        }

        private void CreateReusablesCell()
        {
            // Pool size covers the viewport plus spares: height 1000 with rows of 250 gives 4 + 2
            // = 6, and height 1100 gives ceil(4.4) + 2 = 7.
            _nbReusableCell = Mathf.CeilToInt(_tableViewHeight / HeightForRow) + 2; // 1 at top + 1 at bottom
            for (int i = 0; i < _nbReusableCell; i++)
            {
                // Each cell is anchored to the top edge across the width; its vertical placement
                // comes later from offsets.
                GameObject cellGameObject = Object.Instantiate(CellPrefab, _contentViewRectTransform);
                RectTransform cellRectTransform = cellGameObject.GetComponent<RectTransform>();
                cellRectTransform.localScale = Vector3.one;
                cellRectTransform.anchorMin = new Vector2(0, 1);
                cellRectTransform.anchorMax = new Vector2(1, 1);
                cellRectTransform.localPosition = new Vector3(0, 0, 0);

                _reusableCells.Add(cellGameObject);
            }
        }

        private void CreateFooter()
        {
            // Without a prefab there is no footer, and HasFooter keeps the footer row out of the
            // row count.
            if (FooterPrefab == null)
            {
                return;
            }

            _footerCell = Object.Instantiate(FooterPrefab, _contentViewRectTransform);
            RectTransform rectTransform = _footerCell.GetComponent<RectTransform>();
            rectTransform.localScale = Vector3.one;
            rectTransform.anchorMin = new Vector2(0, 1);
            rectTransform.anchorMax = new Vector2(1, 1);
        }

        private void LayoutFirstCell()
        {
            int numberOfRows = TableViewDelegate.NumberOfRows();
            // Scrolling is enabled only when there are more data rows than pooled cells. For
            // example, 5 rows with 6 cells leaves the table fixed, and the extra cells are neither
            // positioned nor configured.
            _scrollRect.vertical = numberOfRows > _nbReusableCell;
            
            for (int i = 0; i < Mathf.Min(numberOfRows, _nbReusableCell); i++)
            {
                GameObject cell = _reusableCells[i];
                TableViewCell tableViewCell = cell.GetComponent<TableViewCell>();
                tableViewCell.cellIndex = i;

                RectTransform rectTransform = cell.GetComponent<RectTransform>();
                rectTransform.offsetMin = new Vector2(0, -(i + 1) * HeightForRow);
                rectTransform.offsetMax = new Vector2(0, -i * HeightForRow);
                TableViewDelegate.ConfigureTableViewCellAtIndex(cell, tableViewCell, i);
            }
        }

        private void LayoutFooter()
        {
            if (!HasFooter())
            {
                return;
            }

            RectTransform rectTransform = _footerCell.GetComponent<RectTransform>();
            // The footer fills the last row slot; with 51 rows including it and rows of 250, it
            // spans -12500 to -12750.
            rectTransform.offsetMin = new Vector2(0, -_numberOfRows * HeightForRow);
            rectTransform.offsetMax = new Vector2(0, -(_numberOfRows - 1) * HeightForRow);
        }

        private bool HasFooter()
        {
            return FooterPrefab != null;
        }

        private bool IsFooterIndex(int index)
        {
            bool hasFooter = HasFooter();
            if (!hasFooter)
            {
                return false;
            }
            
            // The footer always takes the final index, _numberOfRows - 1.
            return index == (_numberOfRows - 1);
        }
    }
}
