// Stand-in for the Unity engine and the packages the mod uses from it (TextMeshPro and the Azure
// sky controller): a scene of objects found by their path, text labels and the time of day.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A two-component vector.
    /// </summary>
    public struct Vector2
    {
        /// <summary>
        /// The first component.
        /// </summary>
        public float x;

        /// <summary>
        /// The second component.
        /// </summary>
        public float y;

        /// <summary>
        /// Creates the vector.
        /// </summary>
        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    /// <summary>
    /// Math helpers.
    /// </summary>
    public static class Mathf
    {
        /// <summary>
        /// Limits <paramref name="value"/> to the range from <paramref name="min"/> to <paramref name="max"/>.
        /// </summary>
        public static int Clamp(int value, int min, int max) => Math.Min(Math.Max(value, min), max);

        /// <summary>
        /// The largest whole number not above <paramref name="f"/>.
        /// </summary>
        public static int FloorToInt(float f) => (int)Math.Floor(f);
    }

    /// <summary>
    /// An object of the scene, found by its path from the scene's root.
    /// </summary>
    public class GameObject
    {
        private static readonly Dictionary<string, GameObject> Scene = new Dictionary<string, GameObject>();
        private readonly List<object> _components = new List<object>();

        /// <summary>
        /// Places a new object in the scene at <paramref name="path"/>, in place of any there.
        /// </summary>
        public GameObject(string path)
        {
            Scene[path] = this;
        }

        /// <summary>
        /// The object at <paramref name="path"/>, or null.
        /// </summary>
        public static GameObject Find(string path) => Scene.TryGetValue(path, out var found) ? found : null;

        /// <summary>
        /// Attaches a new component of type <typeparamref name="T"/>.
        /// </summary>
        public T AddComponent<T>() where T : class, new()
        {
            var component = new T();
            _components.Add(component);
            return component;
        }

        /// <summary>
        /// The first attached component of type <typeparamref name="T"/>, or null.
        /// </summary>
        public T GetComponent<T>() where T : class => _components.Find(c => c is T) as T;
    }
}

namespace TMPro
{
    /// <summary>
    /// A text label.
    /// </summary>
    public class TMP_Text
    {
        /// <summary>
        /// The label's text.
        /// </summary>
        public string text { get; set; }
    }
}

namespace UnityEngine.AzureSky
{
    /// <summary>
    /// The sky controller, which holds the time of day.
    /// </summary>
    public class AzureTimeController
    {
        /// <summary>
        /// Makes the controller the scene's one.
        /// </summary>
        public AzureTimeController()
        {
            Instance = this;
        }

        /// <summary>
        /// The scene's controller, or null when there is none.
        /// </summary>
        public static AzureTimeController Instance { get; set; }

        /// <summary>
        /// The time of day in hours, from 0 up to 24.
        /// </summary>
        public float TimeOfDay { get; set; }

        /// <summary>
        /// The time of day as whole hours (x) and minutes (y).
        /// </summary>
        public Vector2 GetTimeOfDay()
        {
            var hours = (float)Math.Floor(TimeOfDay);
            return new Vector2(hours, (TimeOfDay - hours) * 60f);
        }
    }
}
