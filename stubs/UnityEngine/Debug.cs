// Stand-in for Unity's Debug (the engine is not rebuilt): Log prints its text as a line, LogError
// prints "error: " before it.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("error: " + message);
        }
    }
}
