/*
 * Starts and cancels AsyncJob instances; both calls take the job object itself.
 */
namespace DrumsScripts.Async
{
    public interface AsyncJobExecutor
    {
        void Execute(AsyncJob asyncJob);
        void Cancel(AsyncJob asyncJob);
    }
}
