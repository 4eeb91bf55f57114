/*
 * Builds screen UI entirely from code, using a shared dark palette, factories for panels, text and
 * buttons, card styling, and a team list with per-team colors. PrepareCanvas should run first: it
 * finds or creates a canvas and empties it. CreateRoot then adds a full-screen background for
 * other elements to sit under. Every text goes through a cached font lookup, and GetTeams falls
 * back to a built-in list of ten teams when fewer are loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using System.Linq;

public static class FrontOfficeSceneUI
{
    /// <summary>
    /// Filled on the first successful lookup. A failed lookup leaves it null, so the search repeats
    /// on the next call.
    /// </summary>
    static TMP_FontAsset koreanFont;

    /// <summary>
    /// The public *Color properties below expose every entry except Background and Border.
    /// </summary>
    static readonly Color32 Background = new Color32(5, 9, 15, 255);
    static readonly Color32 Surface = new Color32(14, 22, 34, 242);
    static readonly Color32 Surface2 = new Color32(22, 33, 49, 248);
    static readonly Color32 Surface3 = new Color32(29, 43, 62, 255);
    static readonly Color32 Border = new Color32(75, 97, 124, 160);
    static readonly Color32 Text = new Color32(241, 247, 253, 255);
    static readonly Color32 Muted = new Color32(165, 183, 202, 255);
    static readonly Color32 Accent = new Color32(68, 177, 255, 255);
    static readonly Color32 Green = new Color32(78, 218, 126, 255);
    static readonly Color32 Gold = new Color32(247, 194, 86, 255);

    public static Canvas PrepareCanvas()
    {
        // Reuses the first canvas found in the scene. A newly created one is a screen-space
        // overlay with a scaler and a raycaster, so buttons can receive clicks.
        Canvas canvas = Object.FindFirstObjectByType<Canvas>();
        if (canvas == null)
        {
            GameObject go = new GameObject("Canvas");
            canvas = go.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            go.AddComponent<CanvasScaler>();
            go.AddComponent<GraphicRaycaster>();
        }

        CanvasScaler scaler = canvas.GetComponent<CanvasScaler>();
        // A found canvas may lack a scaler, in which case its scaling is left as is. Scaling to
        // 1920x1080 with a 0.5 match blends width and height, so sizes in this class are in
        // reference pixels.
        if (scaler != null)
        {
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            scaler.referenceResolution = new Vector2(1920, 1080);
            scaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
            scaler.matchWidthOrHeight = 0.5f;
        }

        // Destroy is deferred to the end of the frame, so the old children still exist while new
        // UI is built in the same frame and are gone afterward.
        foreach (Transform child in canvas.transform)
            Object.Destroy(child.gameObject);

        return canvas;
    }

    public static GameObject CreateRoot(Canvas canvas, string name)
    {
        // Stretch makes the background fill its parent. The backdrop pieces are added before any
        // caller content, so they draw behind it.
        GameObject root = CreatePanel(canvas.transform, name, Background);
        Stretch(root.GetComponent<RectTransform>());
        AddBackdrop(root.transform);
        return root;
    }

    /// <summary>
    /// Text never wraps and truncates with an ellipsis, so callers must size the rect to fit.
    /// Raycasts are off so labels don't intercept clicks meant for buttons beneath them.
    /// </summary>
    public static TextMeshProUGUI CreateText(Transform parent, string name, string value, float size, Color color, FontStyles style = FontStyles.Normal, TextAlignmentOptions alignment = TextAlignmentOptions.Left)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);

        TextMeshProUGUI text = go.AddComponent<TextMeshProUGUI>();
        ApplyKoreanFont(text);
        text.text = value;
        text.fontSize = size;
        text.color = color;
        text.fontStyle = style;
        text.alignment = alignment;
        text.textWrappingMode = TextWrappingModes.NoWrap;
        text.overflowMode = TextOverflowModes.Ellipsis;
        text.characterSpacing = 0f;
        text.raycastTarget = false;
        return text;
    }

    public static void ApplyKoreanFont(TMP_Text text)
    {
        // When no font is found, the text keeps its default TextMeshPro font.
        if (text == null) return;
        TMP_FontAsset font = GetKoreanFont();
        if (font != null)
        {
            text.font = font;
        }
    }

    /// <summary>
    /// The button's own Image is its background. The ColorTint values multiply that color, so white
    /// leaves the given color unchanged and the other states tint it. The default size is 360x72;
    /// callers can resize it because the accent bar and label stretch with it.
    /// </summary>
    public static Button CreateButton(Transform parent, string name, string label, UnityEngine.Events.UnityAction action, Color32 color, Color32 accent)
    {
        GameObject root = CreatePanel(parent, name, color);
        root.GetComponent<RectTransform>().sizeDelta = new Vector2(360, 72);

        Button button = root.AddComponent<Button>();
        button.transition = Selectable.Transition.ColorTint;
        ColorBlock colors = button.colors;
        colors.normalColor = Color.white;
        colors.highlightedColor = new Color32(220, 235, 255, 255);
        colors.pressedColor = new Color32(170, 205, 240, 255);
        colors.selectedColor = Color.white;
        button.colors = colors;

        button.onClick.RemoveAllListeners();
        if (action != null) button.onClick.AddListener(action);

        AddOutline(root, accent, new Vector2(1, -1));
        AddShadow(root, 120);

        // The 6-unit bar runs along the full left edge; the label is inset 28 from the left to
        // clear it.
        RectTransform bar = CreatePanel(root.transform, "Accent", accent).GetComponent<RectTransform>();
        bar.anchorMin = new Vector2(0, 0);
        bar.anchorMax = new Vector2(0, 1);
        bar.pivot = new Vector2(0, 0.5f);
        bar.sizeDelta = new Vector2(6, 0);
        bar.anchoredPosition = Vector2.zero;

        RectTransform labelRect = CreateText(root.transform, "Label", label, 21, Text, FontStyles.Bold, TextAlignmentOptions.MidlineLeft).GetComponent<RectTransform>();
        labelRect.anchorMin = Vector2.zero;
        labelRect.anchorMax = Vector2.one;
        labelRect.offsetMin = new Vector2(28, 0);
        labelRect.offsetMax = new Vector2(-18, 0);
        return button;
    }

    public static GameObject CreatePanel(Transform parent, string name, Color32 color)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        // Adding a RectTransform replaces the default Transform, which lets the panel be
        // positioned with anchors.
        go.AddComponent<RectTransform>().localScale = Vector3.one;
        go.AddComponent<Image>().color = color;
        return go;
    }

    /// <summary>
    /// Overwrites the card's Image color with Surface2, replacing whatever color CreatePanel was
    /// given. The accent becomes a 5-unit rail across the top edge.
    /// </summary>
    public static void StyleCard(GameObject card, Color32 accent)
    {
        Image image = card.GetComponent<Image>();
        if (image != null) image.color = Surface2;
        AddOutline(card, Border, new Vector2(1, -1));
        AddShadow(card, 90);

        RectTransform rail = CreatePanel(card.transform, "Accent", accent).GetComponent<RectTransform>();
        rail.anchorMin = new Vector2(0, 1);
        rail.anchorMax = new Vector2(1, 1);
        rail.pivot = new Vector2(0.5f, 1);
        rail.sizeDelta = new Vector2(0, 5);
        rail.anchoredPosition = Vector2.zero;
    }

    /// <summary>
    /// Team ids are 1-based: id 1 gets the first color, id 10 the last, and id 11 wraps back to the
    /// first. Abs keeps the index nonnegative, so id 0 maps to the second color and id -3 to the
    /// fifth.
    /// </summary>
    public static Color32 TeamColor(int teamId)
    {
        Color32[] colors =
        {
            new Color32(64, 156, 255, 255),
            new Color32(255, 86, 104, 255),
            new Color32(255, 184, 76, 255),
            new Color32(102, 213, 122, 255),
            new Color32(126, 132, 255, 255),
            new Color32(240, 92, 204, 255),
            new Color32(255, 113, 73, 255),
            new Color32(74, 221, 204, 255),
            new Color32(174, 221, 86, 255),
            new Color32(255, 129, 178, 255)
        };
        return colors[Mathf.Abs(teamId - 1) % colors.Length];
    }

    public static List<TeamData> GetTeams()
    {
        // Loaded teams are used only when at least ten exist, sorted by id. Otherwise a fixed list
        // with ids 1 to 10 is returned, matching the ten TeamColor entries.
        if (DataLoader.Instance != null && DataLoader.Instance.allTeams != null && DataLoader.Instance.allTeams.Count >= 10)
            return DataLoader.Instance.allTeams.OrderBy(t => t.id).ToList();

        return new List<TeamData>
        {
            new TeamData { id = 1, name = "서울 타이탄즈", city = "서울", mascot = "타이탄즈" },
            new TeamData { id = 2, name = "서울 드래곤즈", city = "서울", mascot = "드래곤즈" },
            new TeamData { id = 3, name = "부산 브레이브스", city = "부산", mascot = "브레이브스" },
            new TeamData { id = 4, name = "대구 루스터즈", city = "대구", mascot = "루스터즈" },
            new TeamData { id = 5, name = "인천 스카이즈", city = "인천", mascot = "스카이즈" },
            new TeamData { id = 6, name = "광주 라이트닝", city = "광주", mascot = "라이트닝" },
            new TeamData { id = 7, name = "대전 불스", city = "대전", mascot = "불스" },
            new TeamData { id = 8, name = "수원 매그파이즈", city = "수원", mascot = "매그파이즈" },
            new TeamData { id = 9, name = "창원 메카닉스", city = "창원", mascot = "메카닉스" },
            new TeamData { id = 10, name = "춘천 핑크스", city = "춘천", mascot = "핑크스" }
        };
    }

    public static void Stretch(RectTransform rect)
    {
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.offsetMin = Vector2.zero;
        rect.offsetMax = Vector2.zero;
    }

    /// <summary>
    /// The size is a sizeDelta, so with stretched anchors it is added to the anchored area rather
    /// than acting as an absolute size.
    /// </summary>
    public static void SetRect(RectTransform rect, Vector2 anchorMin, Vector2 anchorMax, Vector2 pivot, Vector2 position, Vector2 size)
    {
        rect.anchorMin = anchorMin;
        rect.anchorMax = anchorMax;
        rect.pivot = pivot;
        rect.anchoredPosition = position;
        rect.sizeDelta = size;
    }

    public static void AddOutline(GameObject target, Color32 color, Vector2 distance)
    {
        // Reuses an existing Outline, so repeated calls restyle it rather than stacking outlines.
        Outline outline = target.GetComponent<Outline>();
        if (outline == null) outline = target.AddComponent<Outline>();
        outline.effectColor = color;
        outline.effectDistance = distance;
    }

    public static void AddShadow(GameObject target, byte alpha)
    {
        // Outline derives from Shadow, so GetComponents<Shadow> also returns outlines. Filtering
        // them out keeps this from overwriting the outline set by AddOutline. The shadow is always
        // black and offset 4 down.
        Shadow shadow = System.Array.Find(target.GetComponents<Shadow>(), s => !(s is Outline));
        if (shadow == null) shadow = target.AddComponent<Shadow>();
        shadow.effectColor = new Color32(0, 0, 0, alpha);
        shadow.effectDistance = new Vector2(0, -4);
    }

    /// <summary>
    /// Decorates the background with a tinted 230-unit band at the top, a dark 170-unit band at the
    /// bottom and nine faint lines.
    /// </summary>
    static void AddBackdrop(Transform root)
    {
        RectTransform glow = CreatePanel(root, "TopGlow", new Color32(23, 91, 141, 90)).GetComponent<RectTransform>();
        glow.anchorMin = new Vector2(0, 1);
        glow.anchorMax = new Vector2(1, 1);
        glow.pivot = new Vector2(0.5f, 1);
        glow.sizeDelta = new Vector2(0, 230);
        glow.anchoredPosition = Vector2.zero;

        RectTransform band = CreatePanel(root, "BottomBand", new Color32(2, 4, 8, 190)).GetComponent<RectTransform>();
        band.anchorMin = new Vector2(0, 0);
        band.anchorMax = new Vector2(1, 0);
        band.pivot = new Vector2(0.5f, 0);
        band.sizeDelta = new Vector2(0, 170);
        band.anchoredPosition = Vector2.zero;

        for (int i = 0; i < 9; i++)
        {
            RectTransform line = CreatePanel(root, "FieldLine", new Color32(255, 255, 255, 18)).GetComponent<RectTransform>();
            line.anchorMin = new Vector2(0.5f, 0);
            line.anchorMax = new Vector2(0.5f, 0);
            line.pivot = new Vector2(0.5f, 0.5f);
            line.sizeDelta = new Vector2(2, 780);
            // The lines sit at x = (i - 4) * 210, from -840 to 840 around the bottom center and
            // 210 up, tilted alternately +16 and -16 degrees. For example, i = 0 sits at -840,
            // tilted +16.
            line.anchoredPosition = new Vector2((i - 4) * 210, 210);
            line.localRotation = Quaternion.Euler(0, 0, i % 2 == 0 ? 16 : -16);
        }
    }

    public static Color32 SurfaceColor => Surface;
    public static Color32 Surface2Color => Surface2;
    public static Color32 Surface3Color => Surface3;
    public static Color32 TextColor => Text;
    public static Color32 MutedColor => Muted;
    public static Color32 AccentColor => Accent;
    public static Color32 GreenColor => Green;
    public static Color32 GoldColor => Gold;

    /// <summary>
    /// Tries three lookups in order: a font asset loaded by name from Resources, then any font
    /// asset in memory whose name contains the marker text, then the font of any scene text
    /// (inactive ones included) with that marker. The first hit is cached.
    /// </summary>
    static TMP_FontAsset GetKoreanFont()
    {
        if (koreanFont != null) return koreanFont;

        // 1) Resources에 폰트가 있다면 최우선 사용
        koreanFont = Resources.Load<TMP_FontAsset>("NEXONLv1GothicBold SDF");
        if (koreanFont != null) return koreanFont;

        // 2) 메모리에 로드된 TMP 폰트 검색
        var fonts = Resources.FindObjectsOfTypeAll<TMP_FontAsset>();
        foreach (var font in fonts)
        {
            if (font != null && font.name.Contains("NEXON"))
            {
                koreanFont = font;
                return koreanFont;
            }
        }

        // 3) 현재 씬의 TMP UI 요소에서 이미 사용 중인 폰트 재사용
        var tmpTexts = Object.FindObjectsByType<TMP_Text>(FindObjectsInactive.Include, FindObjectsSortMode.None);
        foreach (var t in tmpTexts)
        {
            if (t.font != null && t.font.name.Contains("NEXON"))
            {
                koreanFont = t.font;
                return koreanFont;
            }
        }

        return null;
    }

}
