/*
 * Implements any interface T as a recording fake on top of DispatchProxy. Every call through It
 * goes to Invoke, which logs the method name and arguments in Calls and, for an event
 * subscription, stores the handler in Events under the event's name. The return value comes from
 * the Answer function given to Make, and a null answer is turned into the default value when the
 * method returns a value type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace DrumsTests
{
    /// <summary>
    /// An interface answered by Answer(method name, arguments), else by defaults; every call and every handler added
    /// to its events is kept.
    /// </summary>
    public class Fake<T> : DispatchProxy
    {
        public readonly List<(string Method, object[] Args)> Calls = new List<(string, object[])>();
        public readonly Dictionary<string, Delegate> Events = new Dictionary<string, Delegate>();
        public Func<string, object[], object> Answer = (method, args) => null;

        public static Fake<T> Make(Func<string, object[], object> answer = null)
        {
            var fake = (Fake<T>)(object)Create<T, Fake<T>>();
            fake.Answer = answer ?? fake.Answer;
            return fake;
        }

        public T It => (T)(object)this;

        protected override object Invoke(MethodInfo method, object[] args)
        {
            Calls.Add((method.Name, args));
            if (method.Name.StartsWith("add_"))
            {
                // An event's add accessor is named add_X, so the handler is stored under X;
                // subscribing to the same event again replaces the stored handler instead of
                // combining the two.
                Events[method.Name.Substring(4)] = (Delegate)args[0];
            }
            var value = Answer(method.Name, args);
            // A null answer for a value-type return becomes that type's default, for example 0 for
            // int or false for bool, so the proxy never hands back null where a value is required;
            // void methods keep null.
            return value == null && method.ReturnType.IsValueType && method.ReturnType != typeof(void)
                ? Activator.CreateInstance(method.ReturnType)
                : value;
        }
    }
}
