/*
 * Holds the start-of-game message texts and reports when its enter animation ends; a null subtext
 * hides the subtext label instead of showing empty text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DrumsScripts.InGame
{
    public class StartGameMessage : MonoBehaviour
    {
        [SerializeField] private Text _textMessage;
        [SerializeField] private Text _subTextMessage;

        public event Action OnEnterAnimationIsOver;

        public void SetTextMessages(string textMessage, string subtextMessage)
        {
            _textMessage.text = textMessage;
            if (subtextMessage != null)
            {
                _subTextMessage.gameObject.SetActive(true);
                _subTextMessage.text = subtextMessage;
            }
            else
            {
                _subTextMessage.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Raises OnEnterAnimationIsOver, and does nothing when no handler is attached.
        /// </summary>
        public void OnAnimationIsOver()
        {
            OnEnterAnimationIsOver?.Invoke();
        }
    }
}
