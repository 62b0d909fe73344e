// A plain stand-in for the Unity engine, not Unity: objects live in one scene list and no frames run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private bool destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object obj) => obj != null && !obj.destroyed;

        public static T Instantiate<T>(T original) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            Copy(original as GameObject, map).transform.parent = null;
            foreach (var copy in map.Values.OfType<Component>())
            {
                for (var type = copy.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(copy) is Object part && map.TryGetValue(part, out var own))
                            field.SetValue(copy, own);
                    }
                }
            }
            return (T)map[original];
        }

        private static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            var go = (GameObject)original.MemberwiseClone();
            map[original] = go;
            go.components = original.components.Select(c => (Component)(map[c] = (Component)c.MemberwiseClone())).ToList();
            go.transform.children = original.transform.children.Select(child => Copy(child.gameObject, map).transform).ToList();
            GameObject.scene.Add(go);
            return go;
        }

        public static void Destroy(Object obj)
        {
            // Takes effect at once, dropping the object and its children from the scene, unlike
            // Unity, which destroys at the end of the current frame. A destroyed Component also
            // stays in its object's list here.
            obj.destroyed = true;
            if (obj is GameObject go)
            {
                go.transform.SetParent(null);
                GameObject.scene.Remove(go);
                foreach (Transform child in go.transform)
                    Destroy(child.gameObject);
            }
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return GameObject.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        public static readonly List<GameObject> scene = new List<GameObject>();

        internal List<Component> components = new List<Component>();

        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            scene.Add(this);
        }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public Transform transform => (Transform)components[0];

        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) => scene.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();

        public void SendMessage(string methodName)
        {
            // Does nothing when no script has the method, unlike Unity's default, which logs an
            // error for a message without a receiver.
            foreach (var script in components.OfType<MonoBehaviour>().ToArray())
                script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, null);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine)
        {
            // Runs the whole routine at once, treating every yield as an instant step, unlike
            // Unity, which runs it to the first yield and resumes it in later frames.
            while (routine.MoveNext())
            {
            }
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get; internal set; }

        public int childCount => children.Count;

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        public int GetSiblingIndex() => parent == null ? 0 : parent.children.IndexOf(this);

        public Transform Find(string path)
        {
            Transform found = this;
            foreach (var part in path.Split('/'))
                found = found?.children.FirstOrDefault(c => c.name == part);
            return found;
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }
}
