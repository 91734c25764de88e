/*
 * Footer binder for the list view demo. CreateView clones the assigned footer prefab, and Bind
 * sets the view's text and the click action stored by SetOnClickAction.
 */
using System;

using UnityEngine;

namespace BRAROTIA.Labs.UI.ListView.Demo
{
    public class ColorFooterBinder : MonoBehaviour, IFooterBinder<ColorFooterView, string>
    {
        public ColorFooterView ColorFooterView;

        private Action _action;

        public void SetOnClickAction(Action action)
        {
            _action = action;
        }

        public ColorFooterView CreateView()
        {
            return Instantiate(ColorFooterView);
        }

        public void Bind(ColorFooterView view, string text)
        {
            view.SetText(text);
            // The action is copied at bind time, so a later SetOnClickAction does not reach views
            // already bound.
            view.SetOnClickAction(_action);
        }
    }
}
