// Stand-in for the Unity player loop: the scene's objects, the message calls (Awake, OnEnable, Start,
// Update, LateUpdate, OnDisable, OnDestroy), coroutines, Invoke, Instantiate's deep copy, Destroy,
// and the 2D trigger and visibility checks, all on a simulated clock of 1/60 s a frame.
// Not part of Unity's API: the start program (host/) and the tests call Frame(), BeginLoad/EndLoad,
// MakePrefab and Errors.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static List<GameObject> objects = new List<GameObject>();
        static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static List<Component> physical = new List<Component>();   // rigidbodies, colliders and renderers
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<InvokeEntry> invokes = new List<InvokeEntry>();
        static List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static Dictionary<Renderer, bool> visible = new Dictionary<Renderer, bool>();
        static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static bool loading;
        internal static string currentScene;

        /// <summary>Exceptions that scripts threw (Unity logs them and goes on).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        class InvokeEntry { public MonoBehaviour owner; public string method; public double at; }

        /// <summary>Clears every object and timer: a fresh, empty scene at time 0.</summary>
        public static void Reset()
        {
            // Unlike unloading a Unity scene, objects are only flagged destroyed here: no
            // OnDisable or OnDestroy is sent, and coroutines are dropped without running on.
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear(); behaviours.Clear(); physical.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
            contacts.Clear(); visible.Clear(); Errors.Clear();
            Time.Reset(); Input.EndFrame(); loading = false; currentScene = null;
        }

        /// <summary>Objects made from here to EndLoad get Awake/OnEnable only at EndLoad, as a scene load does.</summary>
        public static void BeginLoad(string scene) { loading = true; currentScene = scene; }
        public static void EndLoad()
        {
            loading = false;
            string scene = currentScene;
            currentScene = null;
            foreach (GameObject go in objects.ToArray())
                if (go.scene == scene && go.transform.parentRef == null && go.activeInHierarchy) Propagate(go, true);
        }

        /// <summary>Takes the object (and its children) out of the scene: a template for Instantiate.</summary>
        public static void MakePrefab(GameObject go)
        {
            go.isPrefab = true;
            objects.Remove(go);
            foreach (Component c in go.components) if (c is MonoBehaviour mb) behaviours.Remove(mb);
            foreach (Transform child in go.transform.children) MakePrefab(child.go);
        }

        public static bool IsPrefab(GameObject go) { return go.isPrefab; }
        /// <summary>The scene's top-level objects, in the order they were made.</summary>
        public static GameObject[] Roots() { return SceneObjects().Where(o => o.transform.parentRef == null).ToArray(); }

        internal static void Register(GameObject go)
        {
            go.scene = currentScene;
            objects.Add(go);
        }
        internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(o => !o.destroyed && !o.isPrefab).ToArray(); }
        internal static IEnumerable<GameObject> SceneObjects(string scene) { return SceneObjects().Where(o => o.scene == scene); }

        internal static void ComponentAdded(Component c)
        {
            if (c.go.isPrefab) return;
            if (c is Rigidbody2D || c is Collider2D || c is Renderer) physical.Add(c);
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                if (!loading && c.go.activeInHierarchy) Activate(mb);
            }
        }

        static void Activate(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; CallMessage(mb, "Awake"); }
            if (mb.enabled && mb.go.activeInHierarchy && !mb.destroyed) CallMessage(mb, "OnEnable");
        }

        internal static void Propagate(GameObject go, bool active)
        {
            if (loading || go.isPrefab || (active && !go.activeInHierarchy)) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                if (active) { if (go.activeInHierarchy) Activate(mb); }
                else
                {
                    if (mb.awoken && mb.enabled) CallMessage(mb, "OnDisable");
                    StopCoroutines(mb, x => true);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.go.activeFlag) Propagate(child.go, active);
        }

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
                if (found != null) break;
            }
            methods[key] = found;
            return found;
        }

        internal static object CallMessage(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
            if (m == null) return null;
            try
            {
                object result = m.Invoke(mb, args.Length == 0 ? null : args);
                if (result is IEnumerator e && m.ReturnType == typeof(IEnumerator)) StartCoroutine(mb, e, null);
                return result;
            }
            catch (TargetInvocationException ex) { Fail(ex.InnerException ?? ex, mb, name); }
            return null;
        }

        static void Fail(Exception ex, Object where, string what)
        {
            Errors.Add(ex);
            Debug.LogError(ex.GetType().Name + " in " + (where ? where.GetType().Name : "?") + "." + what + ": " + ex.Message + "\n" + ex.StackTrace);
        }

        /// <summary>Runs one frame: Start, Update, coroutines, Invoke, LateUpdate, physics, visibility, destroys.</summary>
        public static void Frame()
        {
            // Unity moves bodies and sends OnTriggerEnter2D in its fixed step before Update, and
            // it calls FixedUpdate. Here no FixedUpdate is called, and movement and triggers come
            // after LateUpdate, so scripts react to a new contact only in the next frame's Update.
            Time.Advance();
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && !mb.started && mb.enabled && mb.go.activeInHierarchy) { mb.started = true; CallMessage(mb, "Start"); }
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.started && mb.enabled && mb.go.activeInHierarchy) CallMessage(mb, "Update");
            RunCoroutines();
            RunInvokes();
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.started && mb.enabled && mb.go.activeInHierarchy) CallMessage(mb, "LateUpdate");
            Physics();
            Visibility();
            RunDestroys();
            Input.EndFrame();
        }

        // ---- coroutines and Invoke ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = name };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.owner == (object)owner && which(c)) { c.done = true; coroutines.Remove(c); }
        }

        static void Step(Coroutine c)
        {
            c.lastFrame = Time.frameCount;
            c.waitFor = null;
            try
            {
                while (c.stack.Count > 0)
                {
                    IEnumerator top = c.stack.Peek();
                    if (!top.MoveNext()) { c.stack.Pop(); continue; }
                    object y = top.Current;
                    if (y is WaitForSeconds w) { c.waitUntil = Time.timeExact + w.seconds; c.waitFor = w; return; }
                    if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.stack.Push(nested); continue; }
                    c.waitFor = y;
                    return;
                }
            }
            catch (Exception ex) { Fail(ex, c.owner, c.methodName ?? "coroutine"); }
            c.done = true;
            coroutines.Remove(c);
        }

        static bool Ready(Coroutine c)
        {
            object w = c.waitFor;
            if (w == null) return true;
            if (w is WaitForSeconds) return Time.timeExact >= c.waitUntil - 1e-9;
            if (w is Coroutine other) return other.done;
            if (w is AsyncOperation op) return op.isDone;
            if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
            if (w is WWW www) return www.isDone;
            // Anything else yielded, WaitForEndOfFrame included, resumes in the next frame's
            // coroutine pass. Unity resumes WaitForEndOfFrame at the end of the same frame.
            return true;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (!c.owner || !c.owner.go.activeInHierarchy) { c.done = true; coroutines.Remove(c); continue; }
                if (c.lastFrame < Time.frameCount && Ready(c)) Step(c);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, at = Time.timeExact + delay });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        }
        static void RunInvokes()
        {
            foreach (InvokeEntry i in invokes.OrderBy(x => x.at).ToArray())
            {
                if (Time.timeExact < i.at - 1e-9 || !invokes.Contains(i)) continue;
                invokes.Remove(i);
                if (i.owner) CallMessage(i.owner, i.method);
            }
        }

        // ---- Destroy ----
        internal static void Destroy(Object obj, float delay)
        {
            if (!obj) return;
            destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.timeExact + delay));
        }

        static void RunDestroys()
        {
            foreach (var entry in destroyQueue.ToArray())
            {
                if (Time.timeExact < entry.Value - 1e-9) continue;
                destroyQueue.Remove(entry);
                DestroyNow(entry.Key);
            }
        }


        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            // Unity refuses to destroy a Transform and logs an error; here the transform's whole
            // object is destroyed.
            if (obj is GameObject go) DestroyObject(go, true);
            else if (obj is Transform t) DestroyObject(t.go, true);
            else if (obj is Component c) DestroyComponent(c);
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb && !c.go.isPrefab)
            {
                if (mb.awoken && mb.enabled && c.go.activeInHierarchy) CallMessage(mb, "OnDisable");
                if (mb.awoken) CallMessage(mb, "OnDestroy");
                StopCoroutines(mb, x => true);
                CancelInvoke(mb, null);
                behaviours.Remove(mb);
            }
            c.destroyed = true;
            c.go.components.Remove(c);
        }

        static void DestroyObject(GameObject go, bool detach)
        {
            if (go.destroyed) return;
            bool wasActive = go.activeInHierarchy;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !go.isPrefab)
                {
                    if (mb.awoken && mb.enabled && wasActive) CallMessage(mb, "OnDisable");
                    if (mb.awoken) CallMessage(mb, "OnDestroy");
                    StopCoroutines(mb, x => true);
                    CancelInvoke(mb, null);
                    behaviours.Remove(mb);
                }
            foreach (Transform child in go.transform.children.ToArray()) DestroyObject(child.go, false);
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
            if (detach && go.transform.parentRef != null) go.transform.parentRef.children.Remove(go.transform);
            objects.Remove(go);
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent, Pose? pose, bool worldPositionStays)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original is GameObject g ? g : (original as Component)?.go;
            if (source == null)
            {
                // Objects outside a scene get a shallow MemberwiseClone, so lists and arrays they
                // hold are shared with the original. Unity's Instantiate copies their serialized
                // data instead.
                Object copy = (Object)MemberwiseCopy(original);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            bool wasLoading = loading;
            loading = true;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CopyTree(source, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            clone.name = source.name + "(Clone)";
            Vector3 pos = source.transform.localPosition; Quaternion rot = source.transform.localRotation;
            if (parent != null) clone.transform.SetParent(parent, false);
            if (pose.HasValue) { clone.transform.position = pose.Value.position; clone.transform.rotation = pose.Value.rotation; }
            else if (parent != null && worldPositionStays) { clone.transform.position = pos; clone.transform.rotation = rot; }
            loading = wasLoading;
            if (!loading && clone.activeInHierarchy) Propagate(clone, true);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            GameObject dst = new GameObject(src.name);
            dst.tag = src.tag; dst.layer = src.layer; dst.activeFlag = src.activeFlag;
            map[src] = dst;
            map[src.transform] = dst.transform;
            foreach (Component c in src.components.Skip(1))
            {
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = dst;
                dst.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject childCopy = CopyTree(child.go, map);
                childCopy.transform.parentRef = dst.transform;
                dst.transform.children.Add(childCopy.transform);
            }
            foreach (Component c in dst.components.Skip(1)) ComponentAdded(c);
            return dst;
        }

        /// <summary>Fields Unity would serialize: public or [SerializeField], not static, const or [NonSerialized].</summary>
        public static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsNotSerialized) return false;
            bool stub = f.DeclaringType.Assembly == typeof(EngineLoop).Assembly;
            if (!stub && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
            return stub || SerializableType(f.FieldType);
        }

        static bool SerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            if (t.IsGenericType || t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t)) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) || t.Namespace == "UnityEngine";
        }

        public static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            if (from is Transform ft)
            {
                Transform tt = (Transform)to;
                tt.localPosition = ft.localPosition; tt.localRotation = ft.localRotation; tt.localScale = ft.localScale;
                if (ft is RectTransform fr && tt is RectTransform tr) tr.sizeDelta = fr.sizeDelta;
                return;
            }
            foreach (FieldInfo f in AllFields(from.GetType()))
                if (IsSerialized(f) && f.DeclaringType != typeof(Object) && f.DeclaringType != typeof(Component))
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && t.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (v is IDictionary dict && t.IsGenericType)   // the stand-in's own tables (Animator.stateLengths)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) copy.Add(e.Key, CopyValue(e.Value, map));
                return copy;
            }
            if (t.IsValueType) return v;
            if (!SerializableType(t)) return null;
            object inst = Activator.CreateInstance(t, true);
            foreach (FieldInfo f in AllFields(t))
                if (!f.IsStatic && !f.IsNotSerialized) f.SetValue(inst, CopyValue(f.GetValue(v), map));
            return inst;
        }

        static object MemberwiseCopy(object o)
        {
            return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
        }

        // ---- 2D triggers, rigidbodies and visibility ----
        static void Physics()
        {
            float dt = Time.deltaTime;
            physical.RemoveAll(c => c.destroyed || c.go.isPrefab);
            // No gravity is applied and bodyType is ignored: any simulated body with nonzero
            // velocity moves by velocity × deltaTime, a static one included, which Unity would not
            // do.
            foreach (Component c in physical)
                if (c is Rigidbody2D rb && rb.simulated && rb.velocity != Vector2.zero && c.go.activeInHierarchy)
                    c.transform.position += (Vector3)(rb.velocity * dt);
            List<Collider2D> live = new List<Collider2D>();
            foreach (Component c in physical)
                if (c is Collider2D col && col.enabled && c.go.activeInHierarchy && col.Simulated()) live.Add(col);
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    // Unlike Unity, neither collider needs a Rigidbody2D and layers are ignored.
                    // Solid pairs never collide or send OnCollisionEnter2D, and only
                    // OnTriggerEnter2D is sent, with no Stay or Exit messages.
                    if ((!a.isTrigger && !b.isTrigger) || a.go == b.go || !a.Overlaps(b)) continue;
                    now.Add((a, b));
                }
            foreach (var pair in now)
            {
                if (contacts.Contains(pair)) continue;
                contacts.Add(pair);
                SendTrigger(pair.Item1, pair.Item2);
                SendTrigger(pair.Item2, pair.Item1);
            }
            contacts.RemoveWhere(p => !now.Contains(p));
        }

        static void SendTrigger(Collider2D self, Collider2D other)
        {
            // The message goes only to the collider's own object; Unity also sends it to the
            // object holding the attached Rigidbody2D.
            if (!self || !other || !self.go.activeInHierarchy) return;
            foreach (Component c in self.go.components.ToArray())
                if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed) CallMessage(mb, "OnTriggerEnter2D", other);
        }

        static void Visibility()
        {
            // Only Camera.main counts here; Unity sends these messages for any camera that renders
            // the object, the editor's Scene view included.
            Camera cam = Camera.main;
            if (cam == null) return;
            foreach (Component c in physical.ToArray())
            {
                if (!(c is Renderer r) || c.destroyed) continue;
                GameObject go = c.go;
                bool active = go.activeInHierarchy && r.enabled;
                bool now = active && cam.Sees(r);
                bool was;
                visible.TryGetValue(r, out was);
                visible[r] = now;
                if (!active || was == now) continue;
                foreach (Component m in go.components.ToArray())
                    if (m is MonoBehaviour mb && mb.enabled && !mb.destroyed) CallMessage(mb, now ? "OnBecameVisible" : "OnBecameInvisible");
            }
        }
    }
}
