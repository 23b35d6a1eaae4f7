// Stand-in for the Unity engine: the host's side, which is not Unity API. Host builds and reloads
// the scene, runs frames (Start, fixed steps with 2D physics, Update, Invoke, coroutines,
// animation events, LateUpdate, delayed Destroy), takes input and calls the engine messages
// (Awake, OnEnable, Update, OnTriggerEnter2D...) by name, as the player loop does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Host
    {
        private class Routine
        {
            public MonoBehaviour Owner;
            public readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
            public object Wait;
            public double ResumeAt;
            public int Frame;
            public Coroutine Handle;
        }

        private class Pending
        {
            public Object Target;
            public string Method;
            public double Due;
        }

        private static readonly List<GameObject> scene = new List<GameObject>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly List<Pending> invokes = new List<Pending>();
        private static readonly List<Pending> destroys = new List<Pending>();
        private static readonly List<Pending> animationEvents = new List<Pending>();
        private static readonly Dictionary<string, List<Object>> resources = new Dictionary<string, List<Object>>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static Action builder;
        private static bool building;
        private static bool loadPending;
        private static double fixedTime;

        public static readonly List<Exception> Exceptions = new List<Exception>();

        // Forgets the whole world: objects, timers, input, resources and the loaded PlayerPrefs.
        public static void Reset()
        {
            foreach (GameObject go in scene)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            scene.Clear();
            DG.Tweening.DOTween.Reset();
            routines.Clear();
            invokes.Clear();
            destroys.Clear();
            animationEvents.Clear();
            resources.Clear();
            Exceptions.Clear();
            builder = null;
            loadPending = false;
            fixedTime = 0;
            Time.Reset();
            Input.Reset();
            Application.isEditor = false;
            PlayerPrefs.Unload();
            Physics2D.Reset();
        }

        public static void LoadScene(Action build)
        {
            builder = build;
            Build();
        }

        public static void SetEditor(bool editor)
        {
            Application.isEditor = editor;
        }

        public static void SetMouse(bool held, Vector2 position)
        {
            Input.Set(held, position);
        }

        public static void PressKey(KeyCode key)
        {
            Input.Press(key);
        }

        // Marks a built object as an asset (a prefab): out of the scene, never woken, only copied.
        public static GameObject Prefab(GameObject go)
        {
            scene.Remove(go);
            go.isAsset = true;
            foreach (Transform child in go.transform.children) Prefab(child.gameObject);
            return go;
        }

        public static void AddResource(string path, Object asset)
        {
            if (!resources.TryGetValue(path, out List<Object> list)) resources[path] = list = new List<Object>();
            list.Add(asset);
        }

        // Ties an animation event to a trigger, as a clip's event does: the method is called on
        // the animator's object when the clip reaches that time.
        public static void TieAnimationEvent(Animator animator, string trigger, float time, string method)
        {
            animator.events.Add((trigger, time, method));
        }

        public static bool Press(GameObject target)
        {
            // Unlike Unity's event system, no raycast is made. Only the target's own pointer-down
            // handlers and then its pointer-up handlers run, at once, so a covered object still
            // gets the press and its parents never do.
            if (!target || !target.activeInHierarchy) return false;
            PointerEventData data = new PointerEventData();
            foreach (IPointerDownHandler handler in target.GetComponents<IPointerDownHandler>()) handler.OnPointerDown(data);
            foreach (IPointerUpHandler handler in target.GetComponents<IPointerUpHandler>()) handler.OnPointerUp(data);
            return true;
        }

        public static void Pause(bool paused)
        {
            SendAll("OnApplicationPause", paused);
        }

        public static void Quit()
        {
            SendAll("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        public static void Frame(float deltaTime)
        {
            // A load asked for between frames (by a click) ends the frame before this one.
            if (loadPending) Reload();
            Time.Advance(deltaTime);
            Input.BeginFrame();
            StartPending();
            // Unlike Unity, which caps one frame's catch-up by Time.maximumDeltaTime, any number
            // of 0.02 s steps run here. A first frame of 0.1 s runs five, and the 1e-6 margin
            // keeps rounding from dropping the fifth.
            while (fixedTime + Time.fixedDeltaTime <= Time.timeAsDouble + 1e-6)
            {
                fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Each("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime, Live<Component>());
                Time.deltaTime = deltaTime;
            }
            StartPending();
            Each("Update");
            RunPending(invokes);
            RunRoutines();
            RunPending(animationEvents);
            Each("LateUpdate");
            RunDestroys();
            Input.EndFrame();
            if (loadPending) Reload();
        }

        internal static void RequestLoad()
        {
            loadPending = true;
        }

        private static void Build()
        {
            building = true;
            try
            {
                builder();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject go in scene.ToArray())
            {
                foreach (Component c in go.components.ToArray()) Wake(c);
            }
        }

        private static void Reload()
        {
            loadPending = false;
            foreach (GameObject go in scene.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && !go.keptOnLoad) DestroyNow(go);
            }
            // Registered resources are dropped on every reload, so the builder must add them
            // again, whereas Unity's Resources do not depend on the loaded scene.
            resources.Clear();
            Build();
        }

        internal static void Register(GameObject go)
        {
            scene.Add(go);
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.owner = go;
            go.components.Add(c);
        }

        internal static void OnAdded(Component c)
        {
            if (c is Collider2D collider) collider.FitToSprite();
            Wake(c);
        }

        private static void Wake(Component c)
        {
            if (building || c.destroyed || c.owner.isAsset || !c.owner.activeInHierarchy) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (c is Behaviour b) Refresh(b);
        }

        internal static void Refresh(Behaviour b)
        {
            bool live = b.awoken && !b.destroyed && b.enabled && !b.owner.isAsset && b.owner.activeInHierarchy && !building;
            if (live == b.live) return;
            b.live = live;
            Send(b, live ? "OnEnable" : "OnDisable");
        }

        internal static void RefreshTree(GameObject go)
        {
            if (building || go.isAsset) return;
            bool active = go.activeInHierarchy;
            foreach (Component c in go.components.ToArray())
            {
                if (active)
                {
                    Wake(c);
                }
                else
                {
                    if (c is Behaviour b) Refresh(b);
                    if (c is MonoBehaviour m) StopCoroutines(m);
                }
            }
            foreach (Transform child in go.transform.children.ToArray()) RefreshTree(child.gameObject);
        }

        internal static IEnumerable<T> FindAll<T>()
        {
            foreach (GameObject go in scene.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (c is T found && !c.destroyed) yield return found;
                }
            }
        }

        private static List<T> Live<T>() where T : Component
        {
            List<T> list = new List<T>();
            foreach (T c in FindAll<T>()) list.Add(c);
            return list;
        }

        private static void StartPending()
        {
            foreach (MonoBehaviour m in Live<MonoBehaviour>())
            {
                if (m.live && !m.started)
                {
                    m.started = true;
                    Send(m, "Start");
                }
            }
        }

        private static void Each(string message)
        {
            foreach (MonoBehaviour m in Live<MonoBehaviour>())
            {
                if (m.live && m.started && Message(m.GetType(), message) != null) Send(m, message);
            }
        }

        private static void SendAll(string message, params object[] args)
        {
            foreach (MonoBehaviour m in Live<MonoBehaviour>())
            {
                if (m.live) Send(m, message, args);
            }
        }

        internal static void SendToObject(GameObject go, string message, params object[] args)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour && c.awoken && !c.destroyed) Send(c, message, args);
            }
        }

        private static MethodInfo Message(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out MethodInfo found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(flags))
                {
                    if (method.Name == name && method.GetParameters().Length <= 1) found = method;
                }
            }
            messages[(type, name)] = found;
            return found;
        }

        private static void Send(Component c, string message, params object[] args)
        {
            if (!(c is MonoBehaviour)) return;
            MethodInfo method = Message(c.GetType(), message);
            if (method == null) return;
            object[] parameters = method.GetParameters().Length == 0 ? null : args.Length > 0 ? args : new object[] { null };
            try
            {
                method.Invoke(c, parameters);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Console.Error.WriteLine("Exception: " + e);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Routine r = new Routine { Owner = owner, Handle = new Coroutine() };
            r.Stack.Push(routine);
            routines.Add(r);
            Step(r);
            return r.Handle;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Routine r in routines)
            {
                if (r.Owner == (object)owner) r.Handle.stopped = true;
            }
        }

        private static void Step(Routine r)
        {
            while (!r.Handle.stopped && r.Stack.Count > 0)
            {
                IEnumerator top = r.Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    break;
                }
                if (!more)
                {
                    r.Stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    r.Stack.Push(nested);
                    continue;
                }
                r.Wait = current;
                r.Frame = Time.frameCount;
                if (current is WaitForSeconds wait) r.ResumeAt = Time.timeAsDouble + wait.seconds;
                return;
            }
            r.Handle.done = true;
        }

        private static bool Ready(Routine r)
        {
            switch (r.Wait)
            {
                case WaitForSeconds _:
                    return Time.timeAsDouble >= r.ResumeAt - 1e-6;
                case CustomYieldInstruction custom:
                    return !custom.keepWaiting;
                case Coroutine other:
                    return other.done;
                default:
                    // Any other yielded value, null included, resumes on the next frame's
                    // coroutine pass after Update; unlike Unity, no value waits for the fixed step
                    // or the end of the frame.
                    return true;
            }
        }

        private static void RunRoutines()
        {
            foreach (Routine r in routines.ToArray())
            {
                if (r.Handle.done) continue;
                if (r.Owner.destroyed || !r.Owner.gameObject.activeInHierarchy) r.Handle.stopped = true;
                if (r.Handle.stopped) r.Handle.done = true;
                else if (r.Frame != Time.frameCount && Ready(r)) Step(r);
            }
            routines.RemoveAll(r => r.Handle.done);
        }

        internal static void ScheduleInvoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new Pending { Target = owner, Method = method, Due = Time.timeAsDouble + delay });
        }

        internal static void ScheduleAnimationEvent(Animator animator, string method, float delay)
        {
            animationEvents.Add(new Pending { Target = animator, Method = method, Due = Time.timeAsDouble + delay });
        }

        private static void RunPending(List<Pending> list)
        {
            foreach (Pending p in list.ToArray())
            {
                if (p.Due > Time.timeAsDouble + 1e-6) continue;
                list.Remove(p);
                if (!p.Target) continue;
                if (p.Target is Animator animator)
                {
                    if (animator.enabled && animator.gameObject.activeInHierarchy) SendToObject(animator.gameObject, p.Method);
                }
                else
                {
                    Send((Component)p.Target, p.Method);
                }
            }
        }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            if (target is null || target.destroyed) return;
            destroys.Add(new Pending { Target = target, Due = Time.timeAsDouble + delay });
        }

        private static void RunDestroys()
        {
            foreach (Pending p in destroys.ToArray())
            {
                if (p.Due > Time.timeAsDouble + 1e-6) continue;
                destroys.Remove(p);
                if (p.Target is GameObject go) DestroyNow(go);
                else if (p.Target is Component c) DestroyComponent(c);
                else p.Target.destroyed = true;
            }
        }

        private static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
            foreach (Component c in go.components.ToArray()) DestroyComponent(c, true);
            go.destroyed = true;
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            scene.Remove(go);
        }

        private static void DestroyComponent(Component c, bool withObject = false)
        {
            if (c.destroyed || (c is Transform && !withObject)) return;
            if (c is Behaviour b && b.live)
            {
                b.live = false;
                Send(b, "OnDisable");
            }
            if (c.awoken) Send(c, "OnDestroy");
            if (c is MonoBehaviour m) StopCoroutines(m);
            c.destroyed = true;
            if (!withObject) c.owner.components.Remove(c);
        }

        internal static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> list = new List<T>();
            if (resources.TryGetValue(path, out List<Object> assets))
            {
                foreach (Object asset in assets)
                {
                    if (asset is T found) list.Add(found);
                }
            }
            return list.ToArray();
        }

        // Instantiate: copies the hierarchy and the components' serialized fields, pointing
        // references inside the copied hierarchy at the copy's own objects.
        internal static T Clone<T>(T original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation) where T : Object
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            if (original is ScriptableObject asset)
            {
                ScriptableObject copyAsset = (ScriptableObject)Activator.CreateInstance(asset.GetType(), true);
                CopyFields(asset, copyAsset, map);
                copyAsset.name = asset.name + "(Clone)";
                return (T)(Object)copyAsset;
            }
            GameObject source = original is Component component ? component.gameObject : original as GameObject;
            Transform from = source.transform;
            bool wasBuilding = building;
            building = true;
            GameObject copy = CopyTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map) CopyFields(pair.Key, pair.Value, map);
            copy.name = source.name + "(Clone)";
            Transform to = copy.transform;
            if (parent != null && worldPositionStays)
            {
                to.localPosition = from.position;
                to.localRotation = from.rotation;
                to.localScale = from.lossyScale;
                to.SetParent(parent, true);
            }
            else if (parent != null)
            {
                to.SetParent(parent, false);
            }
            else
            {
                to.localPosition = position ?? from.position;
                to.localRotation = rotation ?? from.rotation;
            }
            building = wasBuilding;
            RefreshTree(copy);
            return (T)map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            copy.activeFlag = source.activeFlag;
            map[source] = copy;
            map[source.transform] = copy.transform;
            for (int i = 1; i < source.components.Count; i++)
            {
                Component c = (Component)Activator.CreateInstance(source.components[i].GetType(), true);
                Attach(copy, c);
                map[source.components[i]] = c;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            if (from is GameObject) return;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = from.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(flags))
                {
                    if (Serialized(field)) field.SetValue(to, CopyValue(field.GetValue(from), map));
                }
            }
        }

        private static bool Serialized(FieldInfo field)
        {
            if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(field.FieldType)) return false;
            if (field.DeclaringType.Assembly == typeof(Object).Assembly) return true;
            return field.IsPublic || field.IsDefined(typeof(SerializeField), false);
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Delegate d)
            {
                return d.Target is Object target && map.TryGetValue(target, out Object newTarget)
                    ? Delegate.CreateDelegate(d.GetType(), newTarget, d.Method)
                    : d;
            }
            Type type = value.GetType();
            if (type.IsValueType || value is string) return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, copy, map);
                return copy;
            }
            // An instance of any other class, such as one not marked Serializable, is shared by
            // reference between original and copy; Unity does not serialize such a field, so its
            // clone would not hold the original's instance.
            return value;
        }
    }
}
