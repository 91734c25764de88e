// Stand-in for the Java side of an Android device (what AndroidJavaObject reaches): each C# class marked
// [JavaClass("java.class.Name")] stands in for that Java class; methods keep their Java (camelCase) names.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Java
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class JavaClassAttribute : Attribute
    {
        private static Dictionary<string, Type> _classes;

        public readonly string Name;

        public JavaClassAttribute(string name)
        {
            Name = name;
        }

        public static Type Find(string className)
        {
            _classes ??= typeof(JavaClassAttribute).Assembly.GetTypes()
                .SelectMany(t => t.GetCustomAttributes(typeof(JavaClassAttribute), false)
                    .Select(a => new KeyValuePair<string, Type>(((JavaClassAttribute) a).Name, t)))
                .ToDictionary(p => p.Key, p => p.Value);
            if (_classes.TryGetValue(className, out var type)) return type;
            throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
        }
    }

    // Host/test entry: forgets every Java-side state (intent extras, locale, notifications, audio engines and records).
    public static class JavaSide
    {
        public static void Reset()
        {
            Unity.UnityPlayer.currentActivity = new Unity.Activity();
            Util.Locale.Default = new Util.Locale("en", "US");
            Drum.LocalNotificationManager.Scheduled.Clear();
            MusicGaming.AudioEngine.Reset();
        }
    }
}
