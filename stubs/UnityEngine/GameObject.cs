// Stand-in for Unity's GameObject (the engine is not rebuilt): a named list of components in the
// scene that PlayerLoop runs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            PlayerLoop.Add(this);
        }

        public Transform transform { get { return GetComponent<Transform>(); } }

        public Component AddComponent(Type componentType)
        {
            var component = (Component)Activator.CreateInstance(componentType, true);
            component.gameObject = this;
            m_components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public T GetComponent<T>()
        {
            return m_components.OfType<T>().FirstOrDefault();
        }

        public static GameObject Find(string name)
        {
            return PlayerLoop.Objects.FirstOrDefault(o => o.name == name);
        }

        /// <summary>
        /// Calls the named method, private ones too, on every component that has it; logs an error
        /// when none has it.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (var component in m_components.ToArray())
            {
                received |= PlayerLoop.Call(component, methodName, value);
            }
            if (!received)
            {
                Debug.LogError(string.Format("SendMessage {0} has no receiver!", methodName));
            }
        }
    }
}
