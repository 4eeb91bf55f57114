// Unity 엔진 대역(stand-in): 실제 Unity 플레이어가 아니다. 이름으로 등록된 빌더로 씬을 만들고, 고정된 프레임 시간으로
// 프레임을 돌리고, 표준 입력의 명령(show, key, click, drag, pick, wait)을 받는다. 화면은 보이는 글자로 출력한다.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Player
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        public static void Register(string sceneName, Action builder)
        {
            builders[sceneName] = builder;
        }

        // 새 세계에서 첫 씬을 연다
        public static void Start(string sceneName)
        {
            // 프레임 번호는 이어 간다: 지난 세계에서 눌린 키가 새 세계의 같은 번호 프레임에 눌린 것으로 보이지 않도록
            World.Clear();
            Time.now = 0;
            SceneManager.LoadScene(sceneName);
            LoadPendingScene();
        }

        public static void Run(TextReader input, string firstScene)
        {
            Start(firstScene);
            Frame();
            for (string line = input.ReadLine(); line != null; line = input.ReadLine()) Command(line);
        }

        // 명령 하나를 처리하고 한 프레임을 돌린다
        public static void Command(string line)
        {
            List<string> words = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)")
                .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value)
                .ToList();
            if (words.Count == 0) return;

            switch (words[0])
            {
                case "show":
                    Console.Write(Screen());
                    break;
                case "key":
                    Press(Keyboard.current.anyKey);
                    break;
                case "click" when words.Count == 1:
                    Press(Mouse.current.leftButton);
                    break;
                case "click":
                    bool numbered = words.Count > 2 && int.TryParse(words[words.Count - 1], out _);
                    int n = numbered ? int.Parse(words[words.Count - 1]) : 1;
                    Click(string.Join(" ", words.Skip(1).Take(words.Count - (numbered ? 2 : 1))), n);
                    break;
                case "drag" when words.Count == 3:
                    Drag(words[1], words[2]);
                    break;
                case "pick" when words.Count > 1:
                    Pick(string.Join(" ", words.Skip(1)));
                    break;
                case "wait" when words.Count == 2:
                    double until = Time.now + double.Parse(words[1], CultureInfo.InvariantCulture);
                    while (Time.now < until - 1e-6) Frame();
                    break;
                default:
                    Console.WriteLine("(unknown command: " + line + ")");
                    break;
            }
            Frame();
        }

        public static void Frame()
        {
            Time.frameCount++;
            Time.now += World.FrameTime;

            // This loop sends Start and Update only; Unity's FixedUpdate and LateUpdate are never
            // called from it.
            StartNewBehaviours();
            foreach (MonoBehaviour behaviour in World.behaviours.ToList())
            {
                if (behaviour != null && behaviour.started && behaviour.enabled && behaviour.gameObject.activeInHierarchy) World.Send(behaviour, "Update");
            }
            foreach (Coroutine coroutine in World.coroutines.ToList()) coroutine.Step();

            World.EndOfFrame();
            LoadPendingScene();
        }

        // 첫 Update 전에 Start
        static void StartNewBehaviours()
        {
            foreach (MonoBehaviour behaviour in World.behaviours.ToList())
            {
                if (behaviour == null || behaviour.started || !behaviour.awoken || !behaviour.enabled || !behaviour.gameObject.activeInHierarchy) continue;
                behaviour.started = true;
                if (World.Send(behaviour, "Start") is IEnumerator routine) behaviour.StartCoroutine(routine);
            }
        }

        // 화면: 보이는 글자를 계층 순서대로, 목록(레이아웃 그룹)의 한 행은 한 줄에
        public static string Screen()
        {
            StringBuilder screen = new StringBuilder();
            foreach (GameObject root in World.objects.Where(o => o.transform.parent == null).ToList()) Print(root.transform, screen);
            return screen.ToString();
        }

        static void Print(Transform t, StringBuilder screen)
        {
            if (!t.gameObject.activeSelf) return;

            // 한 행: 세로 목록이나 격자의 항목, 또는 가로 줄 (안에 다른 목록을 품지 않은 것)
            bool inList = t.parent != null && (t.parent.GetComponent<VerticalLayoutGroup>() != null || t.parent.GetComponent<GridLayoutGroup>() != null);
            bool holdsList = t.GetComponentsInChildren<LayoutGroup>(true).Any(g => !(g is HorizontalLayoutGroup));
            if ((inList || t.GetComponent<HorizontalLayoutGroup>() != null) && !holdsList)
            {
                string row = string.Join("  |  ", t.GetComponentsInChildren<TMP_Text>().Where(Visible).Select(Clean));
                if (row.Length > 0) screen.AppendLine(row);
                return;
            }

            TMP_Text text = t.GetComponent<TMP_Text>();
            if (text != null && Visible(text)) screen.AppendLine(Clean(text));

            TMP_Dropdown dropdown = t.GetComponent<TMP_Dropdown>();
            if (dropdown != null) screen.AppendLine("[" + string.Join(" / ", dropdown.options.Select(o => o.text)) + "]");

            foreach (Transform child in t.children.ToList()) Print(child, screen);
        }

        static bool Visible(TMP_Text text) => text.enabled && !string.IsNullOrEmpty(text.text);

        static string Clean(TMP_Text text) => text.text.Replace("\n", " / ");

        static void Press(ButtonControl control)
        {
            control.pressedFrame = Time.frameCount + 1;
        }

        // 같은 것이 있으면 같은 것, 없으면 포함하는 것
        static List<T> Matching<T>(IEnumerable<T> candidates, Func<T, IEnumerable<string>> labels, string target)
        {
            List<T> all = candidates.ToList();
            List<T> equal = all.Where(c => labels(c).Any(l => l == target)).ToList();
            return equal.Count > 0 ? equal : all.Where(c => labels(c).Any(l => l.Contains(target))).ToList();
        }

        static void Click(string target, int n)
        {
            List<Button> buttons = Matching(World.Components<Button>(false),
                b => b.GetComponentsInChildren<TMP_Text>().Select(t => t.text).Append(b.name), target);
            if (buttons.Count < n)
            {
                Console.WriteLine("(no button: " + target + ")");
                return;
            }
            // The button is found by its text or name rather than by a raycast at a screen
            // position, so a panel over it does not block the click as it would in Unity.
            if (buttons[n - 1].interactable) Invoke(() => buttons[n - 1].onClick.Invoke());
        }

        static void Drag(string from, string to)
        {
            List<TMP_Text> texts = World.Components<TMP_Text>(false).Where(Visible).ToList();
            GameObject dragged = Matching(texts.Where(t => Handler<IBeginDragHandler>(t.transform) != null), t => new[] { t.text }, from)
                .Select(t => Handler<IBeginDragHandler>(t.transform)).FirstOrDefault();
            List<TMP_Text> targets = Matching(texts, t => new[] { t.text }, to);
            if (dragged == null || targets.Count == 0)
            {
                Console.WriteLine("(cannot drag " + from + " to " + to + ")");
                return;
            }
            GameObject dropTarget = targets.Select(t => Handler<IDropHandler>(t.transform)).FirstOrDefault(h => h != null);
            Transform over = dropTarget != null ? dropTarget.transform : targets[0].transform;

            // 행의 왼쪽 끝을 누르고, 대상 위로 옮겨 놓는다
            RectTransform rect = (RectTransform)dragged.transform;
            // Only pointerDrag and position are set, while Unity's input module also fills in
            // fields such as press position, delta and raycast results.
            PointerEventData eventData = new PointerEventData { pointerDrag = dragged };
            eventData.position = (Vector2)rect.position + new Vector2(-rect.rect.width * rect.pivot.x + 2f, 0f);
            Invoke(() =>
            {
                Send<IInitializePotentialDragHandler>(dragged, h => h.OnInitializePotentialDrag(eventData));
                Send<IBeginDragHandler>(dragged, h => h.OnBeginDrag(eventData));
                eventData.position = over.position;
                // A single OnDrag carries the pointer straight onto the target, whereas Unity
                // sends one for each frame the pointer moves.
                Send<IDragHandler>(dragged, h => h.OnDrag(eventData));
                if (dropTarget != null) Send<IDropHandler>(dropTarget, h => h.OnDrop(eventData));
                Send<IEndDragHandler>(dragged, h => h.OnEndDrag(eventData));
            });
        }

        static GameObject Handler<T>(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                if (t.GetComponent<T>() != null) return t.gameObject;
            }
            return null;
        }

        static void Send<T>(GameObject target, Action<T> call)
        {
            foreach (T handler in target.components.OfType<T>().ToList()) call(handler);
        }

        static void Pick(string target)
        {
            TMP_Dropdown dropdown = World.Components<TMP_Dropdown>(false).FirstOrDefault();
            int index = dropdown == null ? -1 : dropdown.options.FindIndex(o => o.text == target || o.text.StartsWith(target + " "));
            if (index < 0)
            {
                Console.WriteLine("(no option: " + target + ")");
                return;
            }
            Invoke(() => dropdown.value = index);
        }

        static void Invoke(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        static void LoadPendingScene()
        {
            string sceneName = SceneManager.pendingScene;
            if (sceneName == null) return;
            SceneManager.pendingScene = null;

            foreach (GameObject root in World.objects.Where(o => o.transform.parent == null && !World.kept.Contains(o)).ToList()) World.DestroyNow(root);
            World.behaviours.RemoveAll(b => b.destroyed);

            Console.WriteLine("== " + sceneName);
            if (builders.TryGetValue(sceneName, out Action build)) build();
            else Console.WriteLine("(no scene: " + sceneName + ")");
            // 새 씬의 첫 화면은 Start가 끝난 뒤의 모습이다
            StartNewBehaviours();
        }
    }
}
