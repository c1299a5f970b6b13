// Plain stand-in for the Unity engine: the scene's object list and the player loop (Awake, Start,
// FixedUpdate, physics, Update, Invoke, coroutines, LateUpdate, Destroy) on a simulated clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal object wait;
        internal int yieldFrame;
        internal float resumeAt;
        internal bool done;
    }

    /// <summary>
    /// Runs the scene. A host or a test calls Run (or RunUntil) to play frames; each frame advances
    /// the clock by Time.captureDeltaTime.
    /// </summary>
    public static class PlayerLoop
    {
        class Invocation { public MonoBehaviour owner; public string method; public float time, rate; }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();

        /// <summary>Exceptions thrown by scripts; Unity logs them and goes on, and so does this loop.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        internal static void Register(GameObject g) { objects.Add(g); }
        internal static List<GameObject> AllObjects() { return objects.Where(g => !g.destroyed).ToList(); }

        /// <summary>Destroys every object and clears the clock, as a fresh scene.</summary>
        public static void Reset()
        {
            foreach (GameObject g in AllObjects().Where(g => g.transform.parent == null)) DestroyNow(g);
            objects.Clear(); coroutines.Clear(); invokes.Clear(); doomed.Clear(); Exceptions.Clear();
            Physics.Clear();
            Input.touches.Clear();
            Resources.Clear();
            Time.Reset();
        }

        /// <summary>Plays the given number of frames.</summary>
        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>Plays frames until the condition holds or the real-time limit passes; gives the condition.</summary>
        public static bool RunUntil(Func<bool> condition, double timeoutSeconds = 10)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(timeoutSeconds);
            while (!condition())
            {
                if (DateTime.UtcNow > end) return false;
                Frame();
                Thread.Sleep(1);
            }
            return true;
        }

        static void Frame()
        {
            Time.Advance();
            List<MonoBehaviour> live = Behaviours();
            foreach (MonoBehaviour mb in live)
                if (!mb.started && Alive(mb)) { mb.started = true; Call(mb, "Start"); }
            // Unlike Unity, which runs FixedUpdate zero or more times per frame by elapsed time,
            // this loop runs it exactly once per frame and then steps physics by
            // Time.fixedDeltaTime, whatever the frame's length.
            foreach (MonoBehaviour mb in live) if (mb.started && Alive(mb)) Call(mb, "FixedUpdate");
            Physics.Step(Time.fixedDeltaTime);
            foreach (MonoBehaviour mb in live) if (mb.started && Alive(mb)) Call(mb, "Update");
            RunInvokes();
            RunCoroutines();
            foreach (MonoBehaviour mb in live) if (mb.started && Alive(mb)) Call(mb, "LateUpdate");
            foreach (var d in doomed.Where(d => d.Value <= Time.time).ToList())
            {
                doomed.Remove(d);
                DestroyNow(d.Key);
            }
        }

        static List<MonoBehaviour> Behaviours()
        {
            return AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }
        static bool Alive(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

        internal static object Call(MonoBehaviour mb, string method)
        {
            object r = Messages.Invoke(mb, method, null, false);
            if (r is IEnumerator e) StartCoroutine(mb, e, null);
            return r;
        }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.enabled && !mb.destroyed) Call(mb, "OnEnable");
        }

        internal static void SetEnabled(MonoBehaviour mb, bool value)
        {
            if (value) Wake(mb);
            else Call(mb, "OnDisable");
        }

        /// <summary>An object's activeInHierarchy changed: wake or enable its scripts, or disable them.</summary>
        internal static void ActiveChanged(GameObject g, bool nowActive)
        {
            foreach (Component c in g.components.ToList())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                if (nowActive) Wake(mb);
                else
                {
                    if (mb.enabled && mb.awoken) Call(mb, "OnDisable");
                    StopCoroutines(mb, x => true);
                }
            }
            foreach (Transform child in g.transform.children.ToList())
                if (child.m_GameObject.m_Active) ActiveChanged(child.m_GameObject, nowActive);
        }

        internal static void ScheduleDestroy(Object o, float when) { doomed.Add(new KeyValuePair<Object, float>(o, when)); }

        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            if (o is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToList()) DestroyNow(child.m_GameObject);
                bool active = g.activeInHierarchy;
                foreach (Component c in g.components.ToList()) DestroyComponent(c, active);
                if (g.transform.m_Parent != null) g.transform.m_Parent.children.Remove(g.transform);
                g.transform.destroyed = true;
                g.destroyed = true;
                objects.Remove(g);
            }
            else if (o is Component c && !(o is Transform))
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour mb && !mb.destroyed)
            {
                if (active && mb.enabled && mb.awoken) Call(mb, "OnDisable");
                if (mb.awoken) Call(mb, "OnDestroy");
                StopCoroutines(mb, x => true);
                CancelInvoke(mb, null);
            }
            c.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more) { c.done = true; coroutines.Remove(c); return; }
            c.wait = c.routine.Current;
            c.yieldFrame = Time.frameCount;
            if (c.wait is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
            if (c.wait is IEnumerator nested) c.wait = StartCoroutine(c.owner, nested, null);
        }

        static bool Ready(Coroutine c)
        {
            switch (c.wait)
            {
                case WaitForSeconds _: return Time.time >= c.resumeAt;
                case Coroutine nested: return nested.done;
                case WWW www: return www.isDone;
                // WaitForEndOfFrame and WaitForFixedUpdate land here, so they resume in the next
                // frame's coroutine step after Update, while Unity resumes them at the end of the
                // same frame or after the next fixed update.
                default: return c.yieldFrame < Time.frameCount;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToList())
                if (!c.done && coroutines.Contains(c) && Ready(c)) Step(c);
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner && match(c)).ToList())
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate)
        {
            invokes.Add(new Invocation { owner = owner, method = method, time = Time.time + delay, rate = rate });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        }
        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToList())
            {
                if (!invokes.Contains(i) || i.time > Time.time) continue;
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (i.rate > 0f) i.time += i.rate; else invokes.Remove(i);
                Call(i.owner, i.method);
            }
        }
    }

    /// <summary>Finds and calls a script's method by name, public or not, as Unity's messages do.</summary>
    static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo[] found)) return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract));
            return cache[(type, name)] = list.ToArray();
        }

        static MethodInfo Pick(object target, string name, bool hasArg)
        {
            MethodInfo[] ms = Find(target.GetType(), name);
            return ms.FirstOrDefault(m => m.GetParameters().Length == (hasArg ? 1 : 0)) ?? ms.FirstOrDefault();
        }

        /// <summary>Calls the method if the script has it; gives its result. Exceptions are reported, not thrown.</summary>
        internal static object Invoke(object target, string name, object value, bool hasArg)
        {
            MethodInfo m = Pick(target, name, hasArg);
            if (m == null) return null;
            try { return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { value } : null); }
            catch (Exception e) { PlayerLoop.Report(e); return null; }
        }

        internal static bool Send(GameObject g, string name, object value)
        {
            if (!g.activeInHierarchy) return false;
            bool any = false;
            foreach (Component c in g.components.ToList())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                MethodInfo m = Pick(c, name, true);
                if (m == null) continue;
                any = true;
                object r = Invoke(c, name, value, true);
                if (r is IEnumerator e) PlayerLoop.StartCoroutine((MonoBehaviour)c, e, null);
            }
            return any;
        }
    }
}
