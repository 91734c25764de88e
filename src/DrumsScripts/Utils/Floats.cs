/*
 * Float comparison within a tolerance, using strict bounds, so a difference of exactly epsilon
 * counts as not equal.
 */
namespace DrumsScripts.Utils
{
    public static class Floats
    {
       
        public static bool AreEquals(float op1, float op2, float epsilon)
        {
            float difference = op1 - op2;
            // With epsilon 0 this is always false. For example, 1.0 and 1.05 with epsilon 0.1 give
            // a difference of -0.05, so the result is true.
            return -epsilon < difference && difference < epsilon;
        }
    }
}
