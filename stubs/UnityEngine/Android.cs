// Stand-in for Unity's Java bridge: AndroidJavaClass / AndroidJavaObject call the stand-in "Java"
// classes of stubs/Android, found by their Java class name (the C# type of that full name).
// Methods are matched by name and argument count; objects returned as AndroidJavaObject are
// wrapped, and wrapped objects passed as arguments are unwrapped.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal object m_Object;
        internal Type m_Type;

        internal AndroidJavaObject(object obj)
        {
            m_Object = obj;
            m_Type = obj?.GetType();
        }

        internal static Type FindType(string className)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(className);
                if (t != null)
                    return t;
            }
            throw new Exception("java.lang.ClassNotFoundException: " + className);
        }

        private static object[] Unwrap(object[] args)
        {
            return (args ?? new object[] { null }).Select(a => a is AndroidJavaObject j ? j.m_Object : a).ToArray();
        }

        private object Invoke(bool isStatic, string methodName, object[] args)
        {
            args = Unwrap(args);
            BindingFlags flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            MethodInfo m = m_Type.GetMethods(flags).FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length);
            if (m == null)
                throw new Exception("java.lang.NoSuchMethodError: " + m_Type.FullName + "." + methodName);
            try
            {
                return m.Invoke(isStatic ? null : m_Object, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        private static T Convert<T>(object result)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
                return result == null ? default(T) : (T)(object)new AndroidJavaObject(result);
            return (T)result;
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(false, methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Convert<T>(Invoke(false, methodName, args));
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Invoke(true, methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Convert<T>(Invoke(true, methodName, args));
        }

        public T GetStatic<T>(string fieldName)
        {
            return Convert<T>(m_Type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static).GetValue(null));
        }

        /// <summary>
        /// Empty here; Unity's Dispose releases the reference it holds to the Java object.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base((object)null)
        {
            m_Type = FindType(className);
        }
    }
}
