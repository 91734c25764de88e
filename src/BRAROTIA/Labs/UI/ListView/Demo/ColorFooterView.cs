/*
 * Footer view that shows text and runs a stored action when a pointer is pressed on it.
 */
using System;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BRAROTIA.Labs.UI.ListView.Demo
{
    public class ColorFooterView : MonoBehaviour, IPointerDownHandler
    {
        public Text InternalText;
        private Action _onClickAction;

        public void SetText(string text)
        {
            InternalText.text = text;
        }
        
        public void SetOnClickAction(Action action)
        {
            _onClickAction = action;
        }
        
        /// <summary>
        /// Fires on press, not release; with no action set, nothing happens.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            _onClickAction?.Invoke();
        }
    }
}
