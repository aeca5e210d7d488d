// Stand-in for the Unity engine's player loop and scene loading: the host (the example, the tests) builds objects, sets their fields, holds keys and runs frames through this class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static List<GameObject> s_Objects = new List<GameObject>();
        internal static bool s_Loading = true;
        internal static double s_Time;
        internal static int s_Frame;
        internal static HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_HeldBefore = new HashSet<KeyCode>();
        static List<Routine> s_Routines = new List<Routine>();
        static List<KeyValuePair<Object, double>> s_Destroys = new List<KeyValuePair<Object, double>>();
        static Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public const float FixedStep = 0.02f;

        /// <summary>Starts a new, empty world: no objects, time 0, no keys held, nothing networked.</summary>
        public static void Reset()
        {
            foreach (var go in s_Objects)
            {
                go.m_Destroyed = true;
                foreach (var c in go.m_Components) c.m_Destroyed = true;
            }
            s_Objects.Clear();
            s_Routines.Clear();
            s_Destroys.Clear();
            s_Held.Clear();
            s_HeldBefore.Clear();
            s_Loading = true;
            s_Time = 0;
            s_Frame = 0;
            Networking.NetworkServer.Reset();
            PlayerPrefs.s_Prefs.Clear();
            Application.quitRequested = false;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }

        /// <summary>A root object marked as a prefab: kept out of the loop and of FindObjectOfType, copied by Instantiate.</summary>
        public static GameObject Prefab(string name) { return new GameObject(name) { m_IsPrefab = true }; }

        /// <summary>A new object already placed under parent (so a prefab's parts stay prefab).</summary>
        public static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>Sets a field by name on the object or its base types, as a scene load fills serialized fields.</summary>
        public static void Set(object target, string field, object value)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, AnyInstance | BindingFlags.DeclaredOnly);
                if (f == null) continue;
                f.SetValue(target, value);
                return;
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        /// <summary>The keys and mouse buttons (Mouse0…) held from the next frame on.</summary>
        public static void Hold(params KeyCode[] keys)
        {
            s_Held = new HashSet<KeyCode>(keys);
        }

        /// <summary>Ends loading: Awake for every object built so far.</summary>
        public static void Load()
        {
            s_Loading = false;
            foreach (var go in s_Objects.ToArray()) AwakeTree(go);
        }

        /// <summary>Runs frames: Start, FixedUpdate, the rigidbody step, fixed-update coroutines, Update, coroutines, destroys.</summary>
        public static void Frame(int count = 1)
        {
            for (int i = 0; i < count; i++) OneFrame();
        }

        static void OneFrame()
        {
            if (s_Loading) Load();
            s_Frame++;
            // Each frame here is exactly one fixed step, so FixedUpdate runs once per Update and
            // the clock moves 0.02 s; Unity runs zero or more fixed steps per frame on its own
            // timer.
            s_Time += FixedStep;
            foreach (var mb in Behaviours()) if (!mb.m_Started && mb && mb.gameObject.activeInHierarchy) { mb.m_Started = true; Call(mb, "Start", null); }
            foreach (var mb in Behaviours()) if (mb) Call(mb, "FixedUpdate", null);
            foreach (var rb in LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody>())) rb.Step(FixedStep);
            Resume(r => r.m_Wait is WaitForFixedUpdate);
            // This loop has no LateUpdate step, unlike Unity, which sends LateUpdate after Update
            // and its coroutines.
            foreach (var mb in Behaviours()) if (mb && mb.enabled) Call(mb, "Update", null);
            // Only null and WaitForSeconds resume in this pass; a yielded int or other value
            // stalls the coroutine for good here, while Unity treats such a value as null.
            Resume(r => r.m_Frame < s_Frame && (r.m_Wait == null || r.m_Wait is WaitForSeconds w && s_Time >= r.m_Until - 1e-6));
            foreach (var d in s_Destroys.Where(d => d.Value <= s_Time + 1e-6).ToArray())
            {
                s_Destroys.Remove(d);
                DestroyNow(d.Key);
            }
            s_HeldBefore = new HashSet<KeyCode>(s_Held);
        }

        internal static IEnumerable<GameObject> LiveObjects() { return s_Objects.Where(g => g && !g.isPrefab); }

        static List<MonoBehaviour> Behaviours()
        {
            return LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.m_Components.OfType<MonoBehaviour>())
                .Where(mb => mb.m_Awoken && mb.enabled).ToList();
        }

        internal static void AwakeTree(GameObject go)
        {
            if (s_Loading || !go || go.isPrefab || !go.activeInHierarchy) return;
            foreach (var mb in go.m_Components.OfType<MonoBehaviour>().ToArray())
                if (!mb.m_Awoken) { mb.m_Awoken = true; Call(mb, "Awake", null); }
            foreach (var child in go.transform.m_Children.ToArray()) AwakeTree(child.gameObject);
        }

        /// <summary>Calls a message method found by name on the runtime type or its bases, private or not.</summary>
        internal static void Call(MonoBehaviour target, string name, object arg)
        {
            var key = (target.GetType(), name);
            if (!s_Methods.TryGetValue(key, out var m))
            {
                for (var t = target.GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(AnyInstance | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                s_Methods[key] = m;
            }
            if (m == null) return;
            // An IEnumerator Start or other message only has its iterator built and dropped here,
            // so its body never runs, while Unity runs it as a coroutine; an exception is rethrown
            // and ends the frame, where Unity logs it and goes on.
            try { m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        // Coroutines

        internal class Routine
        {
            internal MonoBehaviour m_Owner;
            internal IEnumerator m_Body;
            internal object m_Wait;
            internal double m_Until;
            internal int m_Frame;
            internal bool m_Done;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { m_Owner = owner, m_Body = body };
            Advance(r);
            if (!r.m_Done) s_Routines.Add(r);
            return new Coroutine { m_Routine = r };
        }

        static void Advance(Routine r)
        {
            r.m_Frame = s_Frame;
            if (!r.m_Body.MoveNext()) { r.m_Done = true; return; }
            r.m_Wait = r.m_Body.Current;
            if (r.m_Wait is WaitForSeconds w) r.m_Until = s_Time + w.m_Seconds;
        }

        static void Resume(Func<Routine, bool> ready)
        {
            foreach (var r in s_Routines.ToArray())
            {
                if (!r.m_Owner || !r.m_Owner.gameObject.activeInHierarchy) r.m_Done = true;
                else if (r.m_Wait is Coroutine c ? c.m_Routine.m_Done : ready(r)) Advance(r);
                if (r.m_Done) s_Routines.Remove(r);
            }
        }

        // Destroy

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj) s_Destroys.Add(new KeyValuePair<Object, double>(obj, s_Time + t));
        }

        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is Component c)
            {
                // Only OnDestroy is sent, here and for whole objects below; Unity first sends
                // OnDisable to scripts that are enabled.
                if (c is MonoBehaviour mb && mb.m_Awoken) Call(mb, "OnDestroy", null);
                c.m_Destroyed = true;
                c.gameObject.m_Components.Remove(c);
                return;
            }
            var go = (GameObject)obj;
            foreach (var child in go.transform.m_Children.ToArray()) DestroyNow(child.gameObject);
            go.transform.SetParent(null, false);
            foreach (var mb in go.m_Components.OfType<MonoBehaviour>()) if (mb.m_Awoken) Call(mb, "OnDestroy", null);
            foreach (var comp in go.m_Components) comp.m_Destroyed = true;
            go.m_Destroyed = true;
            s_Objects.Remove(go);
            Networking.NetworkServer.Forget(go);
        }

        // Instantiate: a live copy of the whole tree, serialized fields copied, references into the tree pointing into the copy.

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            var srcRoot = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            var root = CloneTree(srcRoot, map, pairs);
            foreach (var p in pairs) CopyFields(p.Key, p.Value, p.Key.GetType(), map);
            root.name = srcRoot.name + "(Clone)";
            root.transform.position = position ?? srcRoot.transform.position;
            root.transform.rotation = rotation ?? srcRoot.transform.rotation;
            AwakeTree(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var dst = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            dst.SetActive(src.activeSelf);
            map[src] = dst;
            foreach (var c in src.m_Components)
            {
                Component copy = dst.transform;
                if (!(c is Transform) || c.GetType() != typeof(Transform))
                {
                    copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    dst.Attach(copy);
                }
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (var child in src.transform.m_Children)
                CloneTree(child.gameObject, map, pairs).transform.SetParent(dst.transform, false);
            return dst;
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map)
        {
            for (var t = type; t != null && t != typeof(Object) && t.Assembly != typeof(object).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(AnyInstance | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    if (TryCopy(f.GetValue(src), f.FieldType, map, out var value)) f.SetValue(dst, value);
                }
        }

        static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, out object copy)
        {
            copy = value;
            if (value is Object o) { if (map.TryGetValue(o, out var mapped)) copy = mapped; return true; }
            // A null field stays null in the copy here, where Unity's serializer gives a field of
            // a serializable class, array or list type an empty instance.
            if (value == null || type.IsPrimitive || type.IsEnum || value is string || typeof(Object).IsAssignableFrom(type)) return true;
            if (value is Array a)
            {
                var arr = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { TryCopy(a.GetValue(i), arr.GetType().GetElementType(), map, out var e); arr.SetValue(e, i); }
                copy = arr;
                return true;
            }
            if (value is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(type);
                foreach (var item in list) { TryCopy(item, type.GetGenericArguments()[0], map, out var e); l.Add(e); }
                copy = l;
                return true;
            }
            // A struct without [Serializable] is still copied whole here, though Unity does not
            // serialize such a field.
            if (!value.GetType().IsDefined(typeof(SerializableAttribute), false) || typeof(Delegate).IsAssignableFrom(type)) return type.IsValueType;
            if (type.Assembly == typeof(object).Assembly) return type.IsValueType;
            (value as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            copy = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, copy, value.GetType(), map);
            (copy as ISerializationCallbackReceiver)?.OnAfterDeserialize();
            return true;
        }
    }

    public class Coroutine { internal EngineHost.Routine m_Routine; }
    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction { internal readonly float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
    public class WaitForFixedUpdate : YieldInstruction { }
}
