/*
 * Declares two build target values, Brarotia and Prototype, with no behavior.
 */
namespace BRAROTIA.Core.Settings
{
    public enum BuildTarget
    {
        Brarotia,
        Prototype,
    }
}
