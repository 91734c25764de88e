// Stand-in for Unity's UnityEngine.Assertions: Assert (logs like Unity's development-build asserts) and FloatComparer.
using System;
using System.Collections.Generic;

namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static bool raiseExceptions { get; set; }

        private static void Fail(string message)
        {
            if (raiseExceptions)
            {
                throw new AssertionException(message);
            }
            Debug.LogAssertion(message);
        }

        public static void IsTrue(bool condition, string message = null)
        {
            if (!condition)
            {
                Fail(message ?? "Value was False");
            }
        }

        public static void IsFalse(bool condition, string message = null)
        {
            if (condition)
            {
                Fail(message ?? "Value was True");
            }
        }

        public static void IsNull(object value, string message = null)
        {
            if (!(value == null || (value is Object o && !o)))
            {
                Fail(message ?? "Value was not Null");
            }
        }

        public static void IsNotNull(object value, string message = null)
        {
            if (value == null || (value is Object o && !o))
            {
                Fail(message ?? "Value was Null");
            }
        }

        public static void AreEqual<T>(T expected, T actual, string message = null)
        {
            if (!EqualityComparer<T>.Default.Equals(expected, actual))
            {
                Fail(message ?? $"Values are not equal. Expected: {expected} == {actual}");
            }
        }

        public static void AreNotEqual<T>(T expected, T actual, string message = null)
        {
            if (EqualityComparer<T>.Default.Equals(expected, actual))
            {
                Fail(message ?? $"Values are equal. Expected: {expected} != {actual}");
            }
        }

        public static void AreApproximatelyEqual(float expected, float actual, float tolerance = 0.00001f, string message = null) =>
            IsTrue(Comparers.FloatComparer.AreEqual(expected, actual, tolerance), message ?? $"Values are not close enough. {expected} == {actual}");
    }

    public class AssertionException : Exception
    {
        public AssertionException(string message) : base(message)
        {
        }
    }
}

namespace UnityEngine.Assertions.Comparers
{
    public class FloatComparer : IEqualityComparer<float>
    {
        public const float kEpsilon = 0.00001f;
        public static readonly FloatComparer s_ComparerWithDefaultTolerance = new FloatComparer(kEpsilon);
        private readonly float _error;

        public FloatComparer() : this(kEpsilon)
        {
        }

        public FloatComparer(float error)
        {
            _error = error;
        }

        public bool Equals(float a, float b) => AreEqual(a, b, _error);

        public int GetHashCode(float obj) => obj.GetHashCode();

        public static bool AreEqual(float expected, float actual, float error) => Math.Abs(actual - expected) <= error;

        public static bool AreEqualRelative(float expected, float actual, float error)
        {
            if (expected == actual)
            {
                return true;
            }
            float absA = Math.Abs(expected), absB = Math.Abs(actual), diff = Math.Abs((actual - expected) / Math.Max(absA, absB));
            return diff <= error;
        }
    }
}
