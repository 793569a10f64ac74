// Stand-in for Unity's AndroidJavaException (the engine is not rebuilt).
using System;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message)
        {
        }
    }
}
