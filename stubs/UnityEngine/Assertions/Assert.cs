// Stand-in for Unity's UnityEngine.Assertions: FloatComparer.
using System;

namespace UnityEngine.Assertions.Comparers
{
    public class FloatComparer
    {
        public static bool AreEqual(float expected, float actual, float error) => Math.Abs(actual - expected) <= error;
    }
}
