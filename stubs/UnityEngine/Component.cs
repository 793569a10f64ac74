// Stand-in for Unity's Component (the engine is not rebuilt).
namespace UnityEngine
{
    public class Component : Object
    {
        /// <summary>
        /// GameObject.AddComponent sets this through the internal setter, whereas Unity's
        /// gameObject is read-only.
        /// </summary>
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public void SendMessage(string methodName, object value)
        {
            gameObject.SendMessage(methodName, value);
        }
    }
}
