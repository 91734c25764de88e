// Stand-in for Unity's UnityEngine.Assertions: Assert (logs like Unity's asserts) and FloatComparer.
using System;

namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static void IsTrue(bool condition, string message = null)
        {
            if (!condition)
            {
                Debug.LogAssertion(message ?? "Value was False");
            }
        }
    }
}

namespace UnityEngine.Assertions.Comparers
{
    public class FloatComparer
    {
        public static bool AreEqual(float expected, float actual, float error) => Math.Abs(actual - expected) <= error;
    }
}
