/*
 * Undefined has the value zero, so an uninitialised id reads as Undefined.
 */
namespace DrumsScripts.Sample
{
    public enum SamplePackId
    {
        Undefined,
        SamplePackIdElectro,
        SamplePackIdJazz,
        SamplePackIdMetal,
        SamplePackIdPercu,
        SamplePackIdRock,
    }
}
