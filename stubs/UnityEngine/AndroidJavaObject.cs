// Stand-in for Unity's AndroidJavaObject (the engine is not rebuilt): calls go to a stand-in for
// the Java object, a function of the member's name and the arguments.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected readonly Func<string, object[], object> m_java;

        public AndroidJavaObject(Func<string, object[], object> java)
        {
            m_java = java;
        }

        public void Call(string methodName, params object[] args)
        {
            m_java(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return (T)m_java(methodName, args);
        }

        public void Dispose()
        {
        }
    }
}
