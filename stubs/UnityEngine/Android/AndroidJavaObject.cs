// Stand-in for Unity's Android Java bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaException):
// no JVM; a Java class name reaches the C# Java-side stand-in registered under it (stubs/Java, [JavaClass]),
// methods and fields are found by name and argument types like JNI signatures.
using System;
using System.Linq;
using System.Reflection;
using Java;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message, Exception inner = null) : base(message, inner)
        {
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        private const BindingFlags Members = BindingFlags.Public | BindingFlags.FlattenHierarchy;

        private Type _class;
        private object _instance;

        public AndroidJavaObject(string className, params object[] args)
        {
            _class = JavaClassAttribute.Find(className);
            args = ToJava(args);
            var ctor = _class.GetConstructors().FirstOrDefault(c => Accepts(c, args));
            if (ctor == null)
                throw new AndroidJavaException("java.lang.NoSuchMethodError: no constructor of " + className + " for " + args.Length + " arguments");
            _instance = Run(() => ctor.Invoke(args));
        }

        protected AndroidJavaObject(Type javaClass)
        {
            _class = javaClass;
        }

        internal AndroidJavaObject(object instance)
        {
            _class = instance.GetType();
            _instance = instance;
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(methodName, false, typeof(void), args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return FromJava<T>(Invoke(methodName, false, typeof(T), args));
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Invoke(methodName, true, typeof(void), args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return FromJava<T>(Invoke(methodName, true, typeof(T), args));
        }

        /// <summary>
        /// Only static fields can be read here; Unity's AndroidJavaObject also offers Get, Set and
        /// SetStatic, which this stub lacks.
        /// </summary>
        public T GetStatic<T>(string fieldName)
        {
            return FromJava<T>(GetValue(fieldName, true));
        }

        public void Dispose()
        {
            _instance = null;
            _class = null;
        }

        private object Invoke(string methodName, bool isStatic, Type returnType, object[] args)
        {
            if (_class == null) throw new AndroidJavaException("java.lang.NullPointerException: disposed object");
            if (!isStatic && _instance == null) throw new AndroidJavaException("java.lang.NoSuchMethodError: no non-static method " + methodName + " on a class");
            args = ToJava(args ?? new object[] { null });
            var method = _class.GetMethods(Members | (isStatic ? BindingFlags.Static : BindingFlags.Instance))
                .FirstOrDefault(m => m.Name == methodName && Returns(m.ReturnType, returnType) && Accepts(m, args));
            if (method == null)
                throw new AndroidJavaException("java.lang.NoSuchMethodError: no " + (isStatic ? "static" : "non-static") + " method " +
                                               methodName + " returning " + returnType.Name + " with " + args.Length + " arguments on " + _class.Name);
            return Run(() => method.Invoke(isStatic ? null : _instance, args));
        }

        private MemberInfo Field(string fieldName, bool isStatic)
        {
            var flags = Members | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            return (MemberInfo) _class?.GetField(fieldName, flags) ?? _class?.GetProperty(fieldName, flags)
                ?? throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName);
        }

        private object GetValue(string fieldName, bool isStatic)
        {
            var member = Field(fieldName, isStatic);
            var target = isStatic ? null : _instance;
            return member is FieldInfo field ? field.GetValue(target) : ((PropertyInfo) member).GetValue(target);
        }

        // Void asks a void method; a primitive or string asks that very type; AndroidJavaObject any object.
        private static bool Returns(Type actual, Type asked)
        {
            if (asked == typeof(void) || asked.IsPrimitive || asked == typeof(string)) return actual == asked;
            if (asked == typeof(AndroidJavaObject)) return actual != typeof(void) && !actual.IsPrimitive;
            return asked.IsAssignableFrom(actual);
        }

        internal static bool Accepts(MethodBase method, object[] args)
        {
            var parameters = method.GetParameters();
            if (parameters.Length != args.Length) return false;
            for (var i = 0; i < args.Length; i++)
            {
                var type = parameters[i].ParameterType;
                // A null argument matches any reference-type parameter here; Unity builds the JNI
                // signature from the argument types and gives null the type java.lang.Object, so
                // there it only matches an Object parameter.
                if (args[i] == null ? type.IsValueType : !type.IsInstanceOfType(args[i])) return false;
            }

            return true;
        }

        // C# arguments as the Java side receives them: a wrapped object becomes the object itself.
        internal static object[] ToJava(object[] args)
        {
            return args.Select(a => a is AndroidJavaObject o ? o._instance : a).ToArray();
        }

        internal static object Wrap(object value)
        {
            return value == null || value is string || value.GetType().IsPrimitive || value is AndroidJavaObject || value is Array
                ? value
                : new AndroidJavaObject(value);
        }

        private static T FromJava<T>(object value)
        {
            if (value == null) return default(T);
            if (typeof(T) == typeof(AndroidJavaObject)) return (T) (object) (value as AndroidJavaObject ?? new AndroidJavaObject(value));
            return (T) value;
        }

        internal static object Run(Func<object> call)
        {
            try
            {
                return call();
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                if (e.InnerException is AndroidJavaException) throw e.InnerException;
                // The message starts with the C# exception's short type name, where Unity's
                // carries the Java exception's class name.
                throw new AndroidJavaException(e.InnerException.GetType().Name + ": " + e.InnerException.Message, e.InnerException);
            }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(JavaClassAttribute.Find(className))
        {
        }
    }
}
