/*
 * Builds a vertical list of views from data entries and sets the container's height by hand from
 * each view's height plus spacing, so the scroll rect knows how far it can scroll. Populate clears
 * old rows, then creates and binds one view per entry through the binder. It then re-attaches the
 * kept footer, if there is one, and scrolls to the top. The footer rect is the only shared state:
 * AddFooter creates it once, ClearContainer detaches but keeps it, and RemoveFooter shrinks the
 * height and destroys the last child.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BRAROTIA.Labs.UI.ListView
{
	public class StaticListView : MonoBehaviour
	{
		public ScrollRect InternalScrollRect;
		public VerticalLayoutGroup InternalVerticalLayoutGroup;
		private RectTransform _footerRectTransform;

		private void Awake()
		{
			// Checked in Awake, so a missing group throws when the component loads rather than
			// later inside Populate.
			if (InternalVerticalLayoutGroup == null)
			{
				throw new ArgumentException("No vertical layout group provided");
			}
		}

		public void Populate<T,U>(IStaticBinder<T,U> staticBinder,
			List<U> dataEntries) where T : MonoBehaviour
		{
			ClearContainer(InternalVerticalLayoutGroup, _footerRectTransform);
			Populate(InternalVerticalLayoutGroup, staticBinder, dataEntries);
			DisplayFooter(InternalVerticalLayoutGroup, _footerRectTransform);
			// 1 is the top of a vertical scroll rect's normalized range, so each refill starts at
			// the first row.
			InternalScrollRect.verticalNormalizedPosition = 1;
		}

		public void AddFooter<T,U>(IFooterBinder<T,U> footerBinder, U data) where T : MonoBehaviour
		{
			// Only one footer at a time: a second call is ignored, and its data is never bound.
			if (_footerRectTransform != null)
			{
				return;
			}
			var footerView = footerBinder.CreateView();
			footerBinder.Bind(footerView, data);
			_footerRectTransform = footerView.GetComponent<RectTransform>();
			DisplayFooter(InternalVerticalLayoutGroup, _footerRectTransform);
		}

		public void RemoveFooter()
		{
			if (_footerRectTransform == null)
			{
				return;
			}
			// This takes the footer to be the last child, which holds because DisplayFooter
			// appends it after all rows.
			var lastChildIndex = InternalVerticalLayoutGroup.transform.childCount - 1;
			var lastChild      = InternalVerticalLayoutGroup.transform.GetChild(lastChildIndex);

			var verticalLayoutGroupTransform = InternalVerticalLayoutGroup.GetComponent<RectTransform>();
			var containerSize                = verticalLayoutGroupTransform.sizeDelta;
			var footerRectTransform          = lastChild.GetComponent<RectTransform>();
			// Reverses DisplayFooter's addition, e.g. 170 minus a 40 footer minus 10 spacing gives
			// back 120.
			var newHeight                    = containerSize.y - footerRectTransform.sizeDelta.y - InternalVerticalLayoutGroup.spacing;
			var newContainerSize             = new Vector2(containerSize.x, newHeight);
			verticalLayoutGroupTransform.sizeDelta = newContainerSize;

			lastChild.SetParent(null);
			
			DestroyImmediate(lastChild.gameObject);
			_footerRectTransform = null;
		}

		private static void Populate<T,U>(VerticalLayoutGroup container, IStaticBinder<T,U> staticBinder,
			List<U> dataEntries) where T : MonoBehaviour
		{
			var totalHeight = 0f;
			var entryCount  = dataEntries.Count;
			for (var i = 0; i < entryCount; ++i)
			{
				var dataEntry = dataEntries[i];
				var view      = staticBinder.CreateView();
				var viewRect  = view.GetComponent<RectTransform>();

				staticBinder.Bind(view, dataEntry, i);
				view.transform.SetParent(container.transform, false);

				totalHeight += viewRect.sizeDelta.y;
			}

			// One spacing is added per entry, e.g. two rows of 50 with spacing 10 give 100 + 20 =
			// 120.
			totalHeight += entryCount * container.spacing;

			var containerRect      = container.GetComponent<RectTransform>();
			var containerRectSize  = containerRect.sizeDelta;
			var containerNewSize   = new Vector2(containerRectSize.x, totalHeight);
			containerRect.sizeDelta = containerNewSize;   
		}

		private static void ClearContainer(VerticalLayoutGroup container, RectTransform footer)
		{
			while (container.transform.childCount > 0)
			{
				var child = container.transform.GetChild(0);
				// Detaching lowers childCount, so the loop ends. The footer is only detached, not
				// destroyed, so DisplayFooter can re-add it.
				child.SetParent(null, false);
				if (child != footer)
				{
					DestroyImmediate(child.gameObject);
				}
			}
		}

		private static void DisplayFooter(VerticalLayoutGroup container, RectTransform footer)
		{
			if (footer == null)
			{
				return;
			}
			var verticalLayout = container.GetComponent<RectTransform>();
			var containerSize  = verticalLayout.sizeDelta;

			footer.transform.SetParent(container.transform, false);
			// Grows the height by the footer plus one spacing, e.g. 120 + 40 + 10 = 170.
			var newHeight = containerSize.y + footer.sizeDelta.y + container.spacing;
			var newSize   = new Vector2(containerSize.x, newHeight);
			verticalLayout.sizeDelta = newSize;
		}
	}
}
