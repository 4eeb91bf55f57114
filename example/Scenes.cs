// 씬 빌더: Unity의 씬 파일이 담던 오브젝트와 컴포넌트, 인스펙터 연결을 코드로 만든다. 게임 로직은 없다.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public static partial class Scenes
{
    /// <summary>
    /// Maps each scene name to the builder the player runs when that scene loads; registering a
    /// name again replaces its builder. ModeSelect and TeamSelect need only their controller
    /// object.
    /// </summary>
    public static void Register()
    {
        Player.Register("MainMenu", MainMenu);
        Player.Register("ModeSelect", () => new GameObject("ModeSelectController").AddComponent<ModeSelectController>());
        Player.Register("TeamSelect", () => new GameObject("TeamSelectController").AddComponent<TeamSelectController>());
        Player.Register("Lobby", Lobby);
        Player.Register("Game", Game);
    }

    static void MainMenu()
    {
        // GameManager and DataLoader share one object. DataLoader's Awake keeps the first such
        // object across scenes and destroys any later one whole, so a second MainMenu load also
        // drops its new GameManager.
        GameObject managers = new GameObject("GameManager");
        managers.AddComponent<GameManager>();
        managers.AddComponent<DataLoader>();

        new GameObject("MainMenuController").AddComponent<MainMenuController>();
    }

    // ---- 씬 파일의 조각들 ----

    static GameObject Canvas(string name)
    {
        // This is a 1920 by 1080 screen-space overlay canvas; the positions passed to the helpers
        // below are anchoredPosition offsets inside each parent.
        GameObject go = new GameObject(name);
        go.AddComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
        go.AddComponent<CanvasScaler>();
        go.AddComponent<GraphicRaycaster>();
        Place(go, 0, 0, 1920, 1080);
        return go;
    }

    // 프리팹 보관함: 비활성이라 그 안의 원본은 깨어나지 않는다
    static Transform Prefabs()
    {
        GameObject holder = new GameObject("Prefabs");
        holder.SetActive(false);
        return holder.transform;
    }

    static GameObject Panel(Transform parent, string name, float x, float y, float w, float h, bool active = true)
    {
        GameObject go = FrontOfficeSceneUI.CreatePanel(parent, name, FrontOfficeSceneUI.SurfaceColor);
        Place(go, x, y, w, h);
        go.SetActive(active);
        return go;
    }

    static GameObject Empty(Transform parent, string name, float x, float y, float w, float h)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        // new GameObject gives only a plain Transform, so the RectTransform is added here before
        // Place, which needs one.
        go.AddComponent<RectTransform>();
        Place(go, x, y, w, h);
        return go;
    }

    static TextMeshProUGUI Text(Transform parent, string name, string value = "")
    {
        return FrontOfficeSceneUI.CreateText(parent, name, value, 18, FrontOfficeSceneUI.TextColor);
    }

    static Button Button(Transform parent, string name, string label, UnityAction action)
    {
        return FrontOfficeSceneUI.CreateButton(parent, name, label, action, FrontOfficeSceneUI.Surface2Color, FrontOfficeSceneUI.AccentColor);
    }

    static Image[] Dots(Transform parent, string name, int count)
    {
        Image[] dots = new Image[count];
        for (int i = 0; i < count; i++)
        {
            // Each dot is an 18-unit dark square placed at i*22 along x, so three dots sit at 0,
            // 22 and 44 with 4-unit gaps. All the dots share the given name.
            dots[i] = FrontOfficeSceneUI.CreatePanel(parent, name, new Color32(25, 25, 25, 255)).GetComponent<Image>();
            Place(dots[i].gameObject, i * 22, 0, 18, 18);
        }
        return dots;
    }

    // 세로 목록 (VerticalLayoutGroup)
    static Transform List(Transform parent, string name, float x, float y, float w, float h)
    {
        GameObject go = Empty(parent, name, x, y, w, h);
        go.AddComponent<VerticalLayoutGroup>();
        return go.transform;
    }

    // 한 줄 (HorizontalLayoutGroup)
    static GameObject Row(Transform parent, string name, float w, float h)
    {
        GameObject go = Empty(parent, name, 0, 0, w, h);
        go.AddComponent<HorizontalLayoutGroup>();
        return go;
    }

    static void Place(GameObject go, float x, float y, float w, float h)
    {
        // Place needs a RectTransform on go; without one, GetComponent returns null and the next
        // line throws.
        RectTransform rect = go.GetComponent<RectTransform>();
        rect.anchoredPosition = new Vector2(x, y);
        rect.sizeDelta = new Vector2(w, h);
    }
}
