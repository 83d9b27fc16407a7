// Part of the console stand-in for the Unity player: what both scenes share. A scene is built in
// code from what the scripts' fields and lookups need; typed commands become the touches and keys
// that the scene's objects receive; after each command frames run, then the screen is printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    public abstract class Scene
    {
        /// <summary>Game time that frames run after a command, so that what it started can finish.</summary>
        protected float settleSeconds = 12f;
        protected GameObject prefabs;

        protected Scene()
        {
            Engine.Reset();
            Engine.BeginLoading();
            prefabs = Make("Prefabs", null, false);
        }

        /// <summary>Sends Awake and OnEnable to the built scene and runs its first frame.</summary>
        protected void Load()
        {
            Engine.EndLoading();
            Engine.Tick();
        }

        /// <summary>Runs one typed command, then frames; false when the command is not known.</summary>
        public bool Run(string line)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return true;
            float seconds = settleSeconds;
            string problem;
            if (words[0] == "wait" && words.Length == 2 && TryFloat(words[1], out seconds)) problem = null;
            else
            {
                try { problem = Command(words, ref seconds); }
                catch (Exception e) { problem = e.GetType().Name + ": " + e.Message; }
            }
            if (problem != null)
            {
                Debug.Log(problem);
                return false;
            }
            for (int i = (int)Math.Round(seconds / Time.fixedDeltaTime); i > 0; i--) Frame();
            return true;
        }

        /// <summary>One frame, and whatever the scene notes after it.</summary>
        protected void Frame()
        {
            Engine.Tick();
            AfterFrame();
        }

        protected virtual void AfterFrame() { }

        /// <summary>Does what the command asks; returns why it could not, or null.</summary>
        protected abstract string Command(string[] words, ref float seconds);

        public abstract string Screen();

        protected static bool TryFloat(string s, out float f) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f);

        protected static string F(float f) => f.ToString("0.##", CultureInfo.InvariantCulture);

        protected GameObject Make(string name, Transform parent, bool active = true, bool ui = false)
        {
            GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        protected T Make<T>(string name, Transform parent, bool active = true, bool ui = false) where T : Component =>
            Make(name, parent, active, ui || typeof(T).Namespace == "UnityEngine.UI" || typeof(T) == typeof(RectTransform)).AddOrGet<T>();

        protected static List<T> Many<T>(string name, int count) where T : UnityEngine.Object, new() =>
            Enumerable.Range(0, count).Select(i => new T { name = name + i }).ToList();

        protected static void Tap(MonoBehaviour target, Vector2 at)
        {
            ((IPointerClickHandler)target).OnPointerClick(new PointerEventData { position = at });
        }

        /// <summary>A drag as the EventSystem sends it: begin, the moves (leaving and reaching), end.</summary>
        protected void Drag(MonoBehaviour source, Vector2 from, Vector2 to, MonoBehaviour leaves, MonoBehaviour reaches)
        {
            var data = new PointerEventData { position = from };
            ((IBeginDragHandler)source).OnBeginDrag(data);
            Frame();
            data.delta = to - from;
            data.position = to;
            ((IDragHandler)source).OnDrag(data);
            (leaves as IPointerExitHandler)?.OnPointerExit(data);
            (reaches as IPointerEnterHandler)?.OnPointerEnter(data);
            Frame();
            data.delta = Vector2.zero;
            ((IEndDragHandler)source).OnEndDrag(data);
        }
    }

    static class SceneExtensions
    {
        public static T AddOrGet<T>(this GameObject go) where T : Component => go.GetComponent<T>() ?? go.AddComponent<T>();

        public static string Show(this bool shown, string what) => shown ? " [" + what + "]" : "";

        public static void Line(this StringBuilder sb, string text) => sb.Append(text).Append('\n');
    }
}
