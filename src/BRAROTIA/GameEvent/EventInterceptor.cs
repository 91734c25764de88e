/*
 * Declares a callback contract that receives an Event.Builder through Intercept.
 */
namespace BRAROTIA.GameEvent
{
    public interface EventInterceptor
    {
        void Intercept(Event.Builder builder);
    }
}
