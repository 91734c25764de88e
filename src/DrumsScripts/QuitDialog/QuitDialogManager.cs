/*
 * A single teardown call for the quit dialog's manager.
 */
namespace DrumsScripts.QuitDialog
{
    public interface QuitDialogManager
    {
        void destroy();
    }
}
