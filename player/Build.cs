/*
 * Helpers that create the scene objects: plain GameObjects placed at a local position, UI objects
 * with a RectTransform, labels, images and buttons wired to a callback, components added and set
 * up in one call, clips that carry only a name, and box colliders. The scene builders import them
 * statically, and Program uses PathOf to name objects in its output.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    /// <summary>Small helpers the scene builders make their objects with, as a Unity scene file would hold them.</summary>
    static class Build
    {
        public static GameObject Obj(string name, Transform parent = null, Vector3 position = default)
        {
            var go = new GameObject(name);
            // Passing false keeps the local transform, so the position set next is relative to the
            // parent. Without a parent it is the world position.
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = position;
            return go;
        }

        public static GameObject Ui(string name, Transform parent = null, bool active = true)
        {
            // The RectTransform is given at creation, so Label, Picture and the casts in Scenes
            // can rely on it.
            var go = new GameObject(name, typeof(RectTransform));
            if (parent != null) go.transform.SetParent(parent, false);
            // An object made inactive here still exists, but Program's click and show commands do
            // not find it until something activates it.
            go.SetActive(active);
            return go;
        }

        public static Text Label(string name, Transform parent, string text = "")
        {
            Text label = Ui(name, parent).AddComponent<Text>();
            label.text = text;
            return label;
        }

        public static Image Picture(string name, Transform parent, bool active = true)
        {
            return Ui(name, parent, active).AddComponent<Image>();
        }

        public static Button Press(string name, Transform parent, UnityAction onClick)
        {
            GameObject go = Ui(name, parent);
            go.AddComponent<Image>();
            Button button = go.AddComponent<Button>();
            if (onClick != null) button.onClick.AddListener(onClick);
            // The button shows its own name. A button made as Press("Yes", confirm, …) under
            // Canvas/ConfirmPanel prints as "Canvas/ConfirmPanel/Yes/Text: Yes".
            Label("Text", go.transform, name);
            return button;
        }

        public static T With<T>(this GameObject go, Action<T> setup = null) where T : Component
        {
            T c = go.AddComponent<T>();
            // The setup runs after the component is added and before it is returned, so the
            // builders can fill fields and create children in one expression.
            setup?.Invoke(c);
            return c;
        }

        /// <summary>
        /// The clip gets only a name; no sample data is given to it here.
        /// </summary>
        public static AudioClip Clip(string name) { return new AudioClip { name = name }; }

        public static BoxCollider Box(GameObject go, Vector3 size, Vector3 center = default)
        {
            return go.With<BoxCollider>(b => { b.size = size; b.center = center; });
        }

        /// <summary>
        /// Walks up the parents recursively. A Text under Yes, under ConfirmPanel, under Canvas
        /// gives "Canvas/ConfirmPanel/Yes/Text".
        /// </summary>
        public static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }
    }
}
