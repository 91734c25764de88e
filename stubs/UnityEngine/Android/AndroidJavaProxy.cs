// Stand-in for Unity's UnityEngine.AndroidJavaProxy: a C# object handed to the Java side as an
// implementation of a Java interface; the Java-side stand-ins call it back with Invoke(methodName, args).
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaProxy
    {
        public readonly string javaInterfaceName;

        public AndroidJavaProxy(string javaInterface)
        {
            javaInterfaceName = javaInterface;
        }

        // Like Unity: the C# method of the same name whose parameters take the arguments; Java objects
        // arrive wrapped in AndroidJavaObject.
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            args = args.Select(AndroidJavaObject.Wrap).ToArray();
            var method = GetType()
                .GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == methodName && AndroidJavaObject.Accepts(m, args));
            if (method == null)
                throw new AndroidJavaException("No such proxy method: " + GetType().Name + "." + methodName + " (" + javaInterfaceName + ")");
            var result = AndroidJavaObject.Run(() => method.Invoke(this, args));
            return result == null ? null : result as AndroidJavaObject ?? new AndroidJavaObject(result);
        }
    }
}
