/*
 * Subscribes to and unsubscribes from app focus changes as a pair.
 */
namespace DrumsScripts.Notification
{
    public interface LocalNotificationAppFocusTrigger
    {
        void SubscribeToAppFocus();

        void UnsubscribeToAppFocus();
    }
}
