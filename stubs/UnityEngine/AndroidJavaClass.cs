// Stand-in for Unity's AndroidJavaClass (the engine is not rebuilt): static calls and fields go to
// the Java-side stand-in registered under the class name; a class with none throws, as Unity does
// off the device.
using System;
using System.Collections.Concurrent;

namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        static readonly ConcurrentDictionary<string, Func<string, object[], object>> s_classes =
            new ConcurrentDictionary<string, Func<string, object[], object>>();

        public AndroidJavaClass(string className) : base(Find(className))
        {
        }

        /// <summary>
        /// Registers the stand-in of a Java class: a function of a static member's name and the
        /// call's arguments (none for a field).
        /// </summary>
        public static void Register(string className, Func<string, object[], object> java)
        {
            s_classes[className] = java;
        }

        static Func<string, object[], object> Find(string className)
        {
            Func<string, object[], object> java;
            if (!s_classes.TryGetValue(className, out java))
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            return java;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            m_java(methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return (T)m_java(methodName, args);
        }

        public T GetStatic<T>(string fieldName)
        {
            return (T)m_java(fieldName, new object[0]);
        }
    }
}
