// Unity 엔진 대역(stand-in): 실제 Unity가 아니다. 오브젝트, 컴포넌트, 트랜스폼과 수명 주기를
// 스크립트가 기대하는 만큼만 흉내 낸다 (파괴는 프레임 끝, 파괴된 오브젝트는 null과 같음).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum FindObjectsInactive { Exclude, Include }

    public enum FindObjectsSortMode { None }

    public enum RenderMode { ScreenSpaceOverlay }

    public enum TextAnchor { MiddleCenter }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

        public override int GetHashCode() => base.GetHashCode();

        internal Object ShallowCopy() => (Object)MemberwiseClone();

        public static void Destroy(Object obj)
        {
            if (obj != null) World.destroyQueue.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) World.kept.Add(go.transform.root.gameObject);
        }

        /// <summary>
        /// This stub clones only GameObject originals: a Component passed as original becomes null
        /// after the cast and the clone fails. Unity instead clones the component's GameObject and
        /// returns the matching component of the copy.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)(Object)World.Clone(original as GameObject, parent);
        }

        public static T FindFirstObjectByType<T>() where T : Object
        {
            return World.Components<T>(false).FirstOrDefault();
        }

        public static T[] FindObjectsByType<T>(FindObjectsInactive findObjectsInactive, FindObjectsSortMode sortMode) where T : Object
        {
            return World.Components<T>(findObjectsInactive == FindObjectsInactive.Include).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            World.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Deactivating here only flips the flag. Unity also calls OnDisable on the enabled
        /// behaviours of the object and its children, which this stub never does.
        /// </summary>
        public void SetActive(bool value)
        {
            if (active == value) return;
            bool wasActive = activeInHierarchy;
            active = value;
            if (!wasActive && activeInHierarchy) World.Wake(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform)) return MakeRectTransform();
            // UI 그래픽은 RequireComponent처럼 RectTransform을 함께 붙인다
            if (typeof(EventSystems.UIBehaviour).IsAssignableFrom(type) || type == typeof(Canvas)) MakeRectTransform();

            Component component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            if (component is MonoBehaviour behaviour)
            {
                World.behaviours.Add(behaviour);
                if (activeInHierarchy) World.Awaken(behaviour);
            }
            return component;
        }

        RectTransform MakeRectTransform()
        {
            if (transform is RectTransform existing) return existing;

            Transform old = transform;
            RectTransform rect = new RectTransform();
            rect.gameObjectRef = this;
            rect.CopyFrom(old);
            components[0] = rect;
            if (old.parentTransform != null)
            {
                List<Transform> siblings = old.parentTransform.children;
                siblings[siblings.IndexOf(old)] = rect;
            }
            foreach (Transform child in rect.children) child.parentTransform = rect;
            return rect;
        }

        internal void Attach(Component component)
        {
            component.gameObjectRef = this;
            components.Add(component);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);
    }

    public class Component : Object
    {
        internal GameObject gameObjectRef;

        public GameObject gameObject => gameObjectRef;

        public Transform transform => gameObjectRef.transform;

        public override string name
        {
            get => gameObjectRef.name;
            set => gameObjectRef.name = value;
        }

        public T GetComponent<T>() => gameObjectRef.GetComponent<T>();

        /// <summary>
        /// This stub also walks through inactive parents, while Unity's GetComponentInParent with
        /// no argument returns components only from active GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(transform, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            found.AddRange(t.gameObject.components.OfType<T>());
            foreach (Transform child in t.children) Collect(child, includeInactive, found);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(this, routine);
            World.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        internal virtual void CopyFrom(Transform other)
        {
            parentTransform = other.parentTransform;
            children = other.children;
            localPosition = other.localPosition;
            localScale = other.localScale;
            localRotation = other.localRotation;
        }

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value, true);
        }

        internal Transform root => parentTransform == null ? this : parentTransform.root;

        // 월드 좌표 = 부모의 월드 좌표 + 로컬 좌표 (오버레이 캔버스에서는 화면 좌표와 같다)
        public Vector3 position
        {
            // Unlike Unity, this ignores parent rotation and scale: world position is the plain
            // sum of local positions. InverseTransformPoint below likewise just subtracts
            // position.
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            bool wasActive = gameObject.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) position = world;
            if (!wasActive && gameObject.activeInHierarchy) World.Wake(gameObject);
        }

        public int GetSiblingIndex() => parentTransform == null ? 0 : parentTransform.children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            if (parentTransform == null) return;
            List<Transform> siblings = parentTransform.children;
            siblings.Remove(this);
            siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
        }

        /// <summary>
        /// Matches only a direct child's exact name, while Unity's Transform.Find also accepts
        /// slash-separated paths to deeper children.
        /// </summary>
        public Transform Find(string childName) => children.FirstOrDefault(c => c.name == childName);

        public Vector3 InverseTransformPoint(Vector3 point) => point - position;

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        public Vector2 offsetMin;
        public Vector2 offsetMax;

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        /// <summary>
        /// The size comes from sizeDelta alone, ignoring anchors and offsets; in Unity the rect of
        /// a stretched RectTransform also includes the parent's size.
        /// </summary>
        public Rect rect => new Rect(sizeDelta.x, sizeDelta.y);
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
        public bool interactable = true;
    }

    public class Camera : Behaviour
    {
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// Always returns true and ignores the camera, pivot, rotation and scale, whereas Unity
        /// returns false when the point cannot be projected onto the rectangle's plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public abstract Bounds bounds { get; }

        public bool OverlapPoint(Vector2 point)
        {
            Bounds b = bounds;
            return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;

        public override Bounds bounds => new Bounds(transform.position + (Vector3)offset, size);
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public class Sprite : Object
    {
    }

    public static class Resources
    {
        // 빌드 출력의 Resources/ 폴더에서 텍스트만 읽는다. 그림과 폰트는 없으므로 null.
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) != typeof(TextAsset)) return null;
            string basePath = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path);
            foreach (string extension in new[] { ".json", ".txt" })
            {
                if (System.IO.File.Exists(basePath + extension))
                    return (T)(Object)new TextAsset(System.IO.File.ReadAllText(basePath + extension));
            }
            return null;
        }

        /// <summary>
        /// Always empty, whereas Unity returns every loaded object of the type, including inactive
        /// ones and assets.
        /// </summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => new T[0];
    }

    public static class JsonUtility
    {
        static readonly System.Text.Json.JsonSerializerOptions options = new System.Text.Json.JsonSerializerOptions { IncludeFields = true };

        public static T FromJson<T>(string json) => System.Text.Json.JsonSerializer.Deserialize<T>(json, options);
    }

    public static class Debug
    {
        public static void LogError(object message) => Console.WriteLine(message);
    }

    public static class Time
    {
        internal static double now;

        /// <summary>
        /// Every frame lasts a fixed 0.02 seconds, whereas Unity's deltaTime is the measured length
        /// of the previous frame.
        /// </summary>
        public static float deltaTime => World.FrameTime;

        internal static int frameCount;
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitUntil : YieldInstruction
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        object waitingFor;
        double resumeAt;
        int steppedFrame = -1;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        // 한 프레임에 한 번: 기다리던 것이 끝났으면 다음 yield까지 진행한다 (안쪽 코루틴이 끝나면 같은 프레임에 이어감)
        internal void Step()
        {
            if (done || steppedFrame == Time.frameCount) return;
            steppedFrame = Time.frameCount;
            // The coroutine stops only when its owner is destroyed. Unity also stops a behaviour's
            // coroutines when its GameObject is deactivated, which this stub does not.
            if (owner == null) { done = true; return; }
            if (waitingFor is WaitForSeconds && Time.now < resumeAt) return;
            if (waitingFor is WaitUntil until && !until.predicate()) return;
            if (waitingFor is Coroutine inner)
            {
                inner.Step();
                if (!inner.done) return;
            }

            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }
            if (!more) { done = true; return; }

            waitingFor = routine.Current;
            if (waitingFor is WaitForSeconds wait) resumeAt = Time.now + wait.seconds - 1e-6;
            if (waitingFor is IEnumerator nested) waitingFor = owner.StartCoroutine(nested);
        }
    }

    // 엔진의 세계: 모든 오브젝트, 깨우기, 복제, 프레임 끝 처리
    internal static class World
    {
        internal const float FrameTime = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly HashSet<GameObject> kept = new HashSet<GameObject>();

        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static IEnumerable<T> Components<T>(bool includeInactive)
        {
            return objects.Where(o => o.transform.parent == null)
                .SelectMany(root => root.GetComponentsInChildren<T>(includeInactive));
        }

        internal static object Send(MonoBehaviour behaviour, string message)
        {
            Type type = behaviour.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(type, message)] = method;
            }
            if (method == null) return null;
            try
            {
                return method.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
                return null;
            }
        }

        internal static void Awaken(MonoBehaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            if (behaviour.enabled && behaviour.gameObject.activeInHierarchy) Send(behaviour, "OnEnable");
        }

        // 계층에서 막 활성화된 오브젝트와 그 자식들의 Awake/OnEnable
        internal static void Wake(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToList()) Awaken(behaviour);
            foreach (Transform child in go.transform.children.ToList()) Wake(child.gameObject);
        }

        // Instantiate: 계층 전체를 복제하고, 복제본 안을 가리키던 참조는 복제본 안으로 옮긴다
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyHierarchy(original, map);
            copy.name = original.name + "(Clone)";
            foreach (Object o in map.Values)
            {
                if (o is Component c && !(c is Transform)) Remap(c, map);
            }
            bool active = copy.activeSelf;
            copy.SetActive(false);
            copy.transform.SetParent(parent, false);
            copy.SetActive(active);
            return copy;
        }

        static GameObject CopyHierarchy(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name);
            map[original] = copy;
            copy.SetActive(original.activeSelf);
            if (original.transform is RectTransform) copy.AddComponent<RectTransform>();
            Transform t = copy.transform;
            RectTransform rect = original.transform as RectTransform;
            if (rect != null)
            {
                RectTransform r = (RectTransform)t;
                r.anchorMin = rect.anchorMin;
                r.anchorMax = rect.anchorMax;
                r.pivot = rect.pivot;
                r.sizeDelta = rect.sizeDelta;
                r.offsetMin = rect.offsetMin;
                r.offsetMax = rect.offsetMax;
            }
            t.localPosition = original.transform.localPosition;
            t.localScale = original.transform.localScale;
            t.localRotation = original.transform.localRotation;
            map[original.transform] = t;

            foreach (Component component in original.components.Skip(1))
            {
                Component c = (Component)component.ShallowCopy();
                copy.Attach(c);
                map[component] = c;
                if (c is MonoBehaviour behaviour)
                {
                    behaviour.awoken = false;
                    behaviour.started = false;
                    behaviours.Add(behaviour);
                }
            }

            foreach (Transform child in original.transform.children)
            {
                CopyHierarchy(child.gameObject, map).transform.SetParent(t, false);
            }
            return copy;
        }

        static void Remap(Component component, Dictionary<Object, Object> map)
        {
            for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.DeclaringType == typeof(MonoBehaviour) || field.DeclaringType == typeof(Behaviour)) continue;
                    field.SetValue(component, CopyValue(field.GetValue(component), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Array array:
                    Array arrayCopy = (Array)array.Clone();
                    for (int i = 0; i < arrayCopy.Length; i++) arrayCopy.SetValue(CopyValue(arrayCopy.GetValue(i), map), i);
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType:
                    IList listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) listCopy.Add(CopyValue(item, map));
                    return listCopy;
                case Events.UnityEventBase unityEvent:
                    return unityEvent.Copy();
                default:
                    return value;
            }
        }

        internal static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
            go.transform.parentTransform?.children.Remove(go.transform);
            go.transform.parentTransform = null;
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
            objects.Remove(go);
            kept.Remove(go);
        }

        // 프레임 끝: 파괴 처리, 그다음 세로 레이아웃 그룹의 자식 배치
        internal static void EndOfFrame()
        {
            foreach (Object o in destroyQueue.ToList())
            {
                if (o is GameObject go) DestroyNow(go);
                else if (o is Component c) { c.destroyed = true; c.gameObject?.components.Remove(c); }
            }
            destroyQueue.Clear();
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done);

            foreach (UI.VerticalLayoutGroup layout in Components<UI.VerticalLayoutGroup>(false).ToList()) layout.Arrange();
        }

        internal static void Clear()
        {
            foreach (GameObject go in objects.ToList()) DestroyNow(go);
            behaviours.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            kept.Clear();
        }
    }
}
