// Stand-in for Unity's player loop (the engine is not rebuilt), for the host program that plays
// Unity's part: RunFrame delivers the messages sent from the Java side, calls Start once before a
// component's first Update, then FixedUpdate, Update and, on camera objects, OnPostRender, each
// for enabled components only; an exception is logged and the frame goes on, as in Unity.
// Destroy takes effect at the end of the frame.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<Object> s_destroyed = new List<Object>();
        static readonly ConcurrentQueue<string[]> s_messages = new ConcurrentQueue<string[]>();

        public static IEnumerable<GameObject> Objects { get { return s_objects.ToArray(); } }

        internal static void Add(GameObject gameObject)
        {
            s_objects.Add(gameObject);
        }

        internal static void QueueDestroy(Object obj)
        {
            s_destroyed.Add(obj);
        }

        /// <summary>
        /// UnityPlayer.UnitySendMessage of the Java side: delivered at the next frame.
        /// </summary>
        public static void UnitySendMessage(string objectName, string methodName, string message)
        {
            s_messages.Enqueue(new[] { objectName, methodName, message });
        }

        /// <summary>
        /// Empties the scene and the quit flag, so that a host can build a new one.
        /// </summary>
        public static void Reset()
        {
            s_objects.Clear();
            s_destroyed.Clear();
            s_messages.Clear();
            Application.HasQuit = false;
        }

        public static void RunFrame()
        {
            string[] message;
            while (s_messages.TryDequeue(out message))
            {
                var target = GameObject.Find(message[0]);
                if (target == null)
                    Debug.LogError("UnitySendMessage: object " + message[0] + " not found");
                else
                    Guard(() => target.SendMessage(message[1], message[2]));
            }

            var behaviours = s_objects.SelectMany(o => o.m_components).OfType<MonoBehaviour>().ToArray();
            foreach (var behaviour in behaviours.Where(b => b.enabled && !b.m_started))
            {
                behaviour.m_started = true;
                Guard(() => Call(behaviour, "Start", null));
            }
            foreach (var name in new[] { "FixedUpdate", "Update" })
            {
                foreach (var behaviour in behaviours.Where(b => b.enabled && b.m_started))
                {
                    Guard(() => Call(behaviour, name, null));
                }
            }
            Graphics.s_drawn.Clear();
            foreach (var behaviour in behaviours.Where(b => b.enabled && b.m_started && b.GetComponent<Camera>() != null))
            {
                Guard(() => Call(behaviour, "OnPostRender", null));
            }
            Input.EndFrame();

            foreach (var obj in s_destroyed.ToArray())
            {
                var component = obj as Component;
                if (component != null)
                    component.gameObject.m_components.Remove(component);
                else if (obj is GameObject)
                    s_objects.Remove((GameObject)obj);
            }
            s_destroyed.Clear();
        }

        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogError(ex.InnerException.ToString());
            }
        }

        /// <summary>
        /// Calls the named method of the component, private ones too, with no argument or with
        /// value; returns false when the component has no such method.
        /// </summary>
        internal static bool Call(Component component, string methodName, object value)
        {
            for (var type = component.GetType(); type != null; type = type.BaseType)
            {
                var method = type.GetMethods(Flags | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length <= 1);
                if (method != null)
                {
                    method.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
                    return true;
                }
            }
            return false;
        }
    }
}
