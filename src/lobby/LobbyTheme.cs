/*
 * Applies one fixed palette and text settings to lobby panels, menu buttons, main panel buttons
 * and roster rows. ApplyLobby fills the panels, draws every menu button as unselected, styles the
 * main panel's buttons, and last walks every text under the lobby root. Image, Outline and Shadow
 * components are added only when missing, so calling the methods again reuses them instead of
 * stacking new ones. StyleMenuButton and StyleRosterRow are public and can also be called on their
 * own, for example to mark one menu button as selected.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class LobbyTheme
{
    private static readonly Color32 AppBackground = new Color32(7, 10, 16, 255);
    private static readonly Color32 Surface = new Color32(14, 20, 30, 238);
    private static readonly Color32 SurfaceRaised = new Color32(22, 31, 45, 248);
    private static readonly Color32 SurfaceHover = new Color32(29, 41, 58, 255);
    private static readonly Color32 Border = new Color32(74, 92, 116, 145);
    private static readonly Color32 Accent = new Color32(73, 174, 255, 255);
    private static readonly Color32 AccentDeep = new Color32(24, 86, 139, 255);
    private static readonly Color32 Success = new Color32(70, 211, 105, 255);
    private static readonly Color32 Text = new Color32(240, 246, 252, 255);
    private static readonly Color32 TextMuted = new Color32(169, 183, 199, 255);

    public static void ApplyLobby(LobbyController lobby)
    {
        if (lobby == null)
        {
            return;
        }

        // The main panel gets the darker background and no outline; each sub-panel gets the
        // surface color with a border.
        StylePanel(lobby.mainPanel, AppBackground, false);
        StylePanel(lobby.rosterPanel, Surface, true);
        StylePanel(lobby.teamManagementPanel, Surface, true);
        StylePanel(lobby.scoutPanel, Surface, true);
        StylePanel(lobby.trainingPanel, Surface, true);
        StylePanel(lobby.medicalPanel, Surface, true);
        StylePanel(lobby.recordsPanel, Surface, true);
        StylePanel(lobby.clubPanel, Surface, true);
        StylePanel(lobby.coachesPanel, Surface, true);
        StylePanel(lobby.settingsPanel, Surface, true);

        StyleMenuButton(lobby.rosterMenuButton, false);
        StyleMenuButton(lobby.teamManagementMenuButton, false);
        StyleMenuButton(lobby.scoutMenuButton, false);
        StyleMenuButton(lobby.trainingMenuButton, false);
        StyleMenuButton(lobby.medicalMenuButton, false);
        StyleMenuButton(lobby.recordsMenuButton, false);
        StyleMenuButton(lobby.clubMenuButton, false);
        StyleMenuButton(lobby.coachesMenuButton, false);
        StyleMenuButton(lobby.settingsMenuButton, false);
        StyleMainPanelButtons(lobby.mainPanel);
        // Runs last and changes only font, spacing, wrapping and overflow, so colors set by the
        // earlier steps are kept.
        StyleTexts(lobby.gameObject);
    }

    public static void StyleMenuButton(MenuButtonUI menuButton, bool selected)
    {
        if (menuButton == null)
        {
            return;
        }

        // Falls back to the button's own Image when no background is assigned; with neither, only
        // the effects and label are styled.
        Image background = menuButton.background != null ? menuButton.background : menuButton.GetComponent<Image>();
        if (background != null)
        {
            background.color = selected ? AccentDeep : SurfaceRaised;
            background.raycastTarget = true;
        }

        Outline outline = EnsureOutline(menuButton.gameObject);
        outline.effectColor = selected ? new Color32(120, 203, 255, 220) : Border;
        outline.effectDistance = new Vector2(1f, -1f);

        Shadow shadow = EnsureShadow(menuButton.gameObject);
        shadow.effectColor = new Color32(0, 0, 0, selected ? (byte)120 : (byte)80);
        shadow.effectDistance = new Vector2(0f, -2f);

        // The bar's color is set even when it is hidden, so it already has the right color when it
        // is shown.
        if (menuButton.selectedBar != null)
        {
            menuButton.selectedBar.SetActive(selected);
            Image bar = menuButton.selectedBar.GetComponent<Image>();
            if (bar != null)
            {
                bar.color = selected ? Success : Accent;
            }
        }

        if (menuButton.label != null)
        {
            FrontOfficeSceneUI.ApplyKoreanFont(menuButton.label);
            menuButton.label.color = selected ? Text : TextMuted;
            menuButton.label.fontSize = 17f;
            menuButton.label.fontStyle = selected ? FontStyles.Bold : FontStyles.Normal;
            menuButton.label.textWrappingMode = TextWrappingModes.NoWrap;
            menuButton.label.overflowMode = TextOverflowModes.Ellipsis;
            menuButton.label.characterSpacing = 0f;
        }

        // Resets any scale left on the button so every menu button is drawn at the same size.
        menuButton.transform.localScale = Vector3.one;
    }

    public static void StyleRosterRow(GameObject rowObject, int index)
    {
        if (rowObject == null)
        {
            return;
        }

        Image background = rowObject.GetComponent<Image>();
        if (background == null)
        {
            background = rowObject.AddComponent<Image>();
        }

        // Rows alternate by index parity: 0 and 2 get the first color, 1 and 3 the second.
        background.color = index % 2 == 0
            ? new Color32(22, 31, 43, 245)
            : new Color32(18, 26, 37, 245);

        Outline outline = EnsureOutline(rowObject);
        outline.effectColor = new Color32(52, 67, 84, 110);
        outline.effectDistance = new Vector2(0f, -1f);

        TMP_Text[] texts = rowObject.GetComponentsInChildren<TMP_Text>(true);
        foreach (TMP_Text text in texts)
        {
            FrontOfficeSceneUI.ApplyKoreanFont(text);
            text.color = TextMuted;
            text.fontSize = 14f;
            text.textWrappingMode = TextWrappingModes.NoWrap;
            text.overflowMode = TextOverflowModes.Ellipsis;
            text.characterSpacing = 0f;
        }

        // The second text found, with inactive ones included, is treated as the name and stands
        // out from the muted rest; with fewer than two texts, all stay muted.
        TMP_Text nameText = texts.Length > 1 ? texts[1] : null;
        if (nameText != null)
        {
            nameText.color = Text;
            nameText.fontSize = 15f;
            nameText.fontStyle = FontStyles.Bold;
        }
    }

    private static void StyleMainPanelButtons(GameObject mainPanel)
    {
        if (mainPanel == null)
        {
            return;
        }

        Button[] buttons = mainPanel.GetComponentsInChildren<Button>(true);
        foreach (Button button in buttons)
        {
            Image image = button.GetComponent<Image>();
            if (image != null)
            {
                // Names are compared in lower case, so "GameStartButton" matches "start" and gets
                // the distinct fill; all other buttons get the raised surface.
                image.color = button.gameObject.name.ToLowerInvariant().Contains("start") || button.gameObject.name.ToLowerInvariant().Contains("gamestart")
                    ? new Color32(32, 112, 76, 255)
                    : SurfaceRaised;
            }

            Outline outline = EnsureOutline(button.gameObject);
            outline.effectColor = Border;
            outline.effectDistance = new Vector2(1f, -1f);
            Shadow shadow = EnsureShadow(button.gameObject);
            shadow.effectColor = new Color32(0, 0, 0, 90);
            shadow.effectDistance = new Vector2(0f, -2f);

            foreach (TMP_Text text in button.GetComponentsInChildren<TMP_Text>(true))
            {
                FrontOfficeSceneUI.ApplyKoreanFont(text);
                text.color = Text;
                text.fontStyle = FontStyles.Bold;
                text.textWrappingMode = TextWrappingModes.NoWrap;
                text.overflowMode = TextOverflowModes.Ellipsis;
            }
        }
    }

    private static void StylePanel(GameObject target, Color32 color, bool outline)
    {
        if (target == null)
        {
            return;
        }

        Image image = target.GetComponent<Image>();
        if (image == null)
        {
            image = target.AddComponent<Image>();
        }

        image.color = color;
        image.raycastTarget = true;

        // Without the flag, no Outline is added, but one that is already there is left as it is.
        if (!outline)
        {
            return;
        }

        Outline frame = EnsureOutline(target);
        frame.effectColor = Border;
        frame.effectDistance = new Vector2(1f, -1f);
    }

    private static void StyleTexts(GameObject root)
    {
        if (root == null)
        {
            return;
        }

        TMP_Text[] texts = root.GetComponentsInChildren<TMP_Text>(true);
        foreach (TMP_Text text in texts)
        {
            // Fully transparent texts are skipped, so their font and wrapping stay as they were.
            if (text.color.a <= 0f)
            {
                continue;
            }

            FrontOfficeSceneUI.ApplyKoreanFont(text);
            text.characterSpacing = 0f;
            text.textWrappingMode = TextWrappingModes.NoWrap;
            text.overflowMode = TextOverflowModes.Ellipsis;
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

    private static Shadow EnsureShadow(GameObject target)
    {
        // In Unity UI, Outline derives from Shadow, so GetComponents<Shadow> also returns
        // outlines; the filter keeps an outline from being reused as the drop shadow.
        Shadow shadow = System.Array.Find(target.GetComponents<Shadow>(), s => !(s is Outline));
        if (shadow == null)
        {
            shadow = target.AddComponent<Shadow>();
        }

        return shadow;
    }
}
