/*
 * Five combo multiplier tiers, X1 to X5, in ascending order.
 */
namespace DrumsScripts.Performance
{
    public enum PerformanceCombo
    {
        ComboX1,
        ComboX2,
        ComboX3,
        ComboX4,
        ComboX5
    }
}
