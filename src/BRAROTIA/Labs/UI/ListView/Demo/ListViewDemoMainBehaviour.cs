/*
 * Demo scene setup. On Start it wires the footer click to a log message and adds a footer reading
 * "Footer". It then fills the static list with the inspector colors through the item binder.
 */
using System.Collections.Generic;

using UnityEngine;

namespace BRAROTIA.Labs.UI.ListView.Demo
{
    public class ListViewDemoMainBehaviour : MonoBehaviour
    {
        public ColorItemBinder InternalBinder;
        public List<Color> InternalColors;
        public StaticListView InternalStaticListView;
        public ColorFooterBinder InternalColorFooterBinder;

        private void Start()
        {
            // Set first, because the footer binder hands its current action to the view when it
            // binds.
            InternalColorFooterBinder.SetOnClickAction(OnClick);
            InternalStaticListView.AddFooter(InternalColorFooterBinder, "Footer");

            InternalStaticListView.Populate(InternalBinder, InternalColors);
        }

        private void OnClick()
        {
            Debug.Log("Footer has been clicked");
        }
    }
}
