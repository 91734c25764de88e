/*
 * Takes a JSON message listing StoreKit transactions and forwards each one to the event manager.
 * OnPaymentQueueUpdateTransaction parses the message into AllTransactionParam and re-serializes
 * every transaction on its own, so the event manager gets one call per transaction.
 */
using System.Runtime.InteropServices;
using DrumsScripts.ApplicationPackage;
using DrumsScripts.Event;
using JetBrains.Annotations;
using UnityEngine;

namespace DrumsScripts.Store
{
    public class InAppEventSenderIOS : MonoBehaviour
    {
        [UsedImplicitly]
        [DllImport("__Internal", EntryPoint = "inapp_game_event_sender_start")]
        private static extern void inapp_game_event_sender_start();

        private void Start()
        {
        }

        // Use for listener
        [UsedImplicitly]
        public void OnPaymentQueueUpdateTransaction(string message)
        {
            EventManager eventManager = ApplicationGraph.GetEventManager();
            AllTransactionParam allTransactions = JsonUtility.FromJson<AllTransactionParam>(message);

            foreach (SKPaymentTransactionParam transaction in allTransactions.allTransactionParam)
            {
                eventManager.SendInappTransaction(transaction.ToJSONString());
            }
        }
    }
}
