/*
 * Null checks that throw a plain System.Exception. The second overload appends the caller's
 * message.
 */
using System;

namespace DrumsScripts.Common
{
    public static class Precondition
    {
        public static void CheckNotNull(object o)
        {
            // o is typed object, so == compares references; a boxed value type is never null.
            if (o == null)
            {
                throw new Exception("Object is null");
            }
        }

        public static void CheckNotNull(object o, string message)
        {
            if (o == null)
            {
                throw new Exception("Object is null. " + message);
            }
        }
    }
}
