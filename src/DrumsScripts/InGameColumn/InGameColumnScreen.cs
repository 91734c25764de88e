/*
 * Column effects for combo levels 2 to 5, each with separate enable, disable, play and stop calls,
 * plus good animation and particle triggers. Level 1 has no calls.
 */
namespace DrumsScripts.InGameColumn
{
    public interface InGameColumnScreen
    {
        void EnableCombo2();

        void EnableCombo3();

        void EnableCombo4();

        void EnableCombo5();

        void DisableCombo2();

        void DisableCombo3();

        void DisableCombo4();

        void DisableCombo5();

        void PlayCombo2();

        void PlayCombo3();

        void PlayCombo4();

        void PlayCombo5();

        void StopCombo2();

        void StopCombo3();

        void StopCombo4();

        void StopCombo5();

        void DisplayGoodAnimation();

        void DisplayGoodParticle();
    }
}
