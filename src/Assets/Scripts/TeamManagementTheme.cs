/*
 * Holds the dark palette and styling helpers that color panels, tab buttons, lineup rows and
 * pitcher slots on the team-management screens. Public methods style a whole object and its TMP
 * texts at once, picking size and color from substrings of each text's object name. Private
 * helpers add an Image, Outline or LayoutElement only when one is missing, so every method
 * restyles in place and can be called repeatedly.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public static class TeamManagementTheme
{
    /// <summary>
    /// Palette shared by the methods: Page for full-panel backgrounds, darker shades for slots and
    /// rows, Stroke for outlines, and Text, Muted and the two accents for labels.
    /// </summary>
    private static readonly Color32 Page = new Color32(10, 14, 22, 245);
    private static readonly Color32 Panel = new Color32(17, 24, 35, 238);
    private static readonly Color32 PanelStrong = new Color32(22, 32, 47, 248);
    private static readonly Color32 Row = new Color32(25, 35, 49, 238);
    private static readonly Color32 RowStarter = new Color32(31, 46, 66, 248);
    private static readonly Color32 Stroke = new Color32(70, 88, 110, 170);
    private static readonly Color32 Accent = new Color32(66, 178, 255, 255);
    private static readonly Color32 AccentGreen = new Color32(70, 211, 105, 255);
    private static readonly Color32 Muted = new Color32(166, 180, 197, 255);
    private static readonly Color32 Text = new Color32(242, 247, 252, 255);

    /// <summary>
    /// Sets the initial look: both pages get the page background without outlines, and the batter
    /// tab is drawn as selected.
    /// </summary>
    public static void StyleRoot(GameObject batterPanel, GameObject pitcherPanel, Button batterButton, Button pitcherButton)
    {
        StylePanel(batterPanel, Page, false);
        StylePanel(pitcherPanel, Page, false);
        StyleTabButton(batterButton, true);
        StyleTabButton(pitcherButton, false);
    }

    /// <summary>
    /// Exactly one tab is drawn selected, chosen by batterSelected.
    /// </summary>
    public static void StyleTabs(Button batterButton, Button pitcherButton, bool batterSelected)
    {
        StyleTabButton(batterButton, batterSelected);
        StyleTabButton(pitcherButton, !batterSelected);
    }

    /// <summary>
    /// Every text is first set to 15pt, bright if its name contains "name" and muted otherwise. The
    /// position text, found by the exact name "postext" or "positiontext", is then overridden to
    /// 14pt bold, green for starters and blue accent for the rest. The row is fixed at 54 high.
    /// </summary>
    public static void StyleLineupRow(GameObject rowObject, bool isStarter)
    {
        StylePanel(rowObject, isStarter ? RowStarter : Row, true);
        SetLayout(rowObject, 54f, 0f);

        TMP_Text[] texts = rowObject.GetComponentsInChildren<TMP_Text>(true);
        foreach (TMP_Text text in texts)
        {
            bool isName = text.gameObject.name.ToLowerInvariant().Contains("name");
            ConfigureText(text, 15f, isName ? Text : Muted);
        }

        TMP_Text pos = FindText(rowObject.transform, "postext", "positiontext");
        if (pos != null)
        {
            ConfigureText(pos, 14f, isStarter ? AccentGreen : Accent);
            pos.fontStyle = FontStyles.Bold;
        }
    }

    /// <summary>
    /// Uses a substring test, so any text whose lowercased name contains "pos" is styled as the
    /// position label.
    /// </summary>
    public static void StylePositionSlot(GameObject slotObject)
    {
        StylePanel(slotObject, PanelStrong, true);
        TMP_Text[] texts = slotObject.GetComponentsInChildren<TMP_Text>(true);
        foreach (TMP_Text text in texts)
        {
            string name = text.gameObject.name.ToLowerInvariant();
            bool isPos = name.Contains("pos");
            ConfigureText(text, isPos ? 14f : 16f, isPos ? Accent : Text);
            if (isPos) text.fontStyle = FontStyles.Bold;
        }
    }

    public static void StylePitcherPanel(GameObject panel)
    {
        StylePanel(panel, Page, false);
    }

    /// <summary>
    /// Sets a 128 by 288 size with a 128 minimum height. Names containing "name" get 17pt bold
    /// bright text, and the rest get 15pt muted text.
    /// </summary>
    public static void StyleStarterSlot(GameObject slotObject)
    {
        StylePanel(slotObject, PanelStrong, true);
        SetLayout(slotObject, 128f, 288f);
        TMP_Text[] texts = slotObject.GetComponentsInChildren<TMP_Text>(true);
        foreach (TMP_Text text in texts)
        {
            bool isName = text.gameObject.name.ToLowerInvariant().Contains("name");
            ConfigureText(text, isName ? 17f : 15f, isName ? Text : Muted);
            if (isName) text.fontStyle = FontStyles.Bold;
        }
    }

    /// <summary>
    /// The name check runs first, so a text whose name contains both "name" and "pos" is styled as
    /// the name. Row height is fixed at 46.
    /// </summary>
    public static void StyleRelieverSlot(GameObject slotObject)
    {
        StylePanel(slotObject, Row, true);
        SetLayout(slotObject, 46f, 0f);
        TMP_Text[] texts = slotObject.GetComponentsInChildren<TMP_Text>(true);
        foreach (TMP_Text text in texts)
        {
            string name = text.gameObject.name.ToLowerInvariant();
            bool isName = name.Contains("name");
            Color32 color = isName ? Text : name.Contains("pos") ? Accent : Muted;
            ConfigureText(text, isName ? 15f : 14f, color);
        }
    }

    /// <summary>
    /// Creates a one-line bold label named after its own text and held at 28 high by a
    /// LayoutElement, so a vertical layout group keeps it fixed. Its raycastTarget is off so it
    /// doesn't block clicks.
    /// </summary>
    public static TMP_Text CreateSectionHeader(Transform parent, string text)
    {
        GameObject label = new GameObject(text);
        label.transform.SetParent(parent, false);
        TextMeshProUGUI tmp = label.AddComponent<TextMeshProUGUI>();
        tmp.text = text;
        tmp.fontSize = 18f;
        tmp.fontStyle = FontStyles.Bold;
        tmp.color = Text;
        tmp.alignment = TextAlignmentOptions.Left;
        tmp.textWrappingMode = TextWrappingModes.NoWrap;
        tmp.overflowMode = TextOverflowModes.Ellipsis;
        tmp.raycastTarget = false;
        RectTransform rect = tmp.GetComponent<RectTransform>();
        rect.anchorMin = new Vector2(0f, 1f);
        rect.anchorMax = new Vector2(1f, 1f);
        rect.pivot = new Vector2(0f, 1f);
        rect.sizeDelta = new Vector2(0f, 28f);
        LayoutElement layout = label.AddComponent<LayoutElement>();
        layout.preferredHeight = 28f;
        layout.flexibleHeight = 0f;
        return tmp;
    }

    /// <summary>
    /// Null buttons are ignored. The selected state gets a brighter fill, outline and text, and the
    /// outline is added on the first call and reused after that.
    /// </summary>
    private static void StyleTabButton(Button button, bool selected)
    {
        if (button == null) return;

        Image image = button.GetComponent<Image>();
        if (image != null)
        {
            image.color = selected ? new Color32(34, 85, 128, 255) : new Color32(20, 29, 43, 255);
        }

        Outline outline = EnsureOutline(button.gameObject);
        outline.effectColor = selected ? new Color32(98, 190, 255, 210) : new Color32(55, 68, 84, 140);
        outline.effectDistance = new Vector2(1f, -1f);

        TMP_Text[] texts = button.GetComponentsInChildren<TMP_Text>(true);
        foreach (TMP_Text text in texts)
        {
            ConfigureText(text, 17f, selected ? Text : Muted);
            text.fontStyle = FontStyles.Bold;
        }
    }

    /// <summary>
    /// Null targets are ignored. The method adds an Image when one is missing and leaves raycasts
    /// on, so the panel catches clicks over its area. An outline is added only when requested and
    /// is never removed here.
    /// </summary>
    private static void StylePanel(GameObject target, Color32 color, bool outline)
    {
        if (target == null) return;

        Image image = target.GetComponent<Image>();
        if (image == null)
        {
            image = target.AddComponent<Image>();
        }
        image.color = color;
        image.raycastTarget = true;

        if (outline)
        {
            Outline border = EnsureOutline(target);
            border.effectColor = Stroke;
            border.effectDistance = new Vector2(1f, -1f);
        }
    }

    private static Outline EnsureOutline(GameObject target)
    {
        Outline outline = target.GetComponent<Outline>();
        if (outline == null)
        {
            outline = target.AddComponent<Outline>();
        }
        return outline;
    }

    /// <summary>
    /// FrontOfficeSceneUI.ApplyKoreanFont is called before size and color are set. The text stays
    /// on one line and ends with an ellipsis when it overflows.
    /// </summary>
    private static void ConfigureText(TMP_Text text, float size, Color32 color)
    {
        if (text == null) return;
        FrontOfficeSceneUI.ApplyKoreanFont(text);
        text.fontSize = size;
        text.color = color;
        text.textWrappingMode = TextWrappingModes.NoWrap;
        text.overflowMode = TextOverflowModes.Ellipsis;
        text.characterSpacing = 0f;
    }

    /// <summary>
    /// Matches names exactly, ignoring case. Texts are scanned in hierarchy order, so the first
    /// text matching any of the names wins, whatever the order of the names.
    /// </summary>
    private static TMP_Text FindText(Transform root, params string[] names)
    {
        TMP_Text[] texts = root.GetComponentsInChildren<TMP_Text>(true);
        foreach (TMP_Text text in texts)
        {
            string objectName = text.gameObject.name.ToLowerInvariant();
            foreach (string name in names)
            {
                if (objectName == name.ToLowerInvariant())
                    return text;
            }
        }
        return null;
    }

    /// <summary>
    /// minHeight is pinned to the preferred height so a layout group cannot shrink the element. A
    /// width of 0 or less leaves any existing preferred width unchanged.
    /// </summary>
    private static void SetLayout(GameObject target, float preferredHeight, float preferredWidth)
    {
        LayoutElement layout = target.GetComponent<LayoutElement>();
        if (layout == null)
        {
            layout = target.AddComponent<LayoutElement>();
        }

        layout.preferredHeight = preferredHeight;
        layout.minHeight = preferredHeight;
        layout.flexibleHeight = 0f;
        if (preferredWidth > 0f)
        {
            layout.preferredWidth = preferredWidth;
        }
    }
}
