/*
 * Looks up the DrumColor assigned to a given DrumId.
 */
using DrumsScripts.Drums;

namespace DrumsScripts.ApplicationPackage
{
    public interface DrumColorManager
    {
        DrumColor GetColorForDrumId(DrumId drumId);
    }
}
