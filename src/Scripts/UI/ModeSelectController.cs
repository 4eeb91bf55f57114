/*
 * Builds the mode selection screen in code and sends the player onward. Start calls BuildUI, which
 * creates a title, a subtitle, a three-column grid of mode cards and a back button to MainMenu.
 * Only the league card is enabled. Its button runs OnLeagueModeButton, which records the mode on
 * GameManager and loads TeamSelect, while the other two cards are drawn disabled with no action.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class ModeSelectController : MonoBehaviour
{
    private void Start()
    {
        BuildUI();
    }

    /// <summary>
    /// Loads TeamSelect even when no GameManager exists. In that case the selected mode is not
    /// recorded.
    /// </summary>
    public void OnLeagueModeButton()
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.selectedMode = "League";
        }

        SceneManager.LoadScene("TeamSelect");
    }

    private void BuildUI()
    {
        Canvas canvas = FrontOfficeSceneUI.PrepareCanvas();
        GameObject root = FrontOfficeSceneUI.CreateRoot(canvas, "ModeSelectPro");

        FrontOfficeSceneUI.SetRect(FrontOfficeSceneUI.CreateText(root.transform, "Title", "모드 선택", 58, FrontOfficeSceneUI.TextColor, TMPro.FontStyles.Bold, TMPro.TextAlignmentOptions.Center).rectTransform,
            new Vector2(0, 1), new Vector2(1, 1), new Vector2(0.5f, 1), new Vector2(0, -74), new Vector2(0, 76));

        FrontOfficeSceneUI.SetRect(FrontOfficeSceneUI.CreateText(root.transform, "Subtitle", "구단을 맡아 시즌 전체를 운영하세요. 첫 버전은 리그 모드부터 시작합니다.", 22, FrontOfficeSceneUI.MutedColor, TMPro.FontStyles.Normal, TMPro.TextAlignmentOptions.Center).rectTransform,
            new Vector2(0.16f, 1), new Vector2(0.84f, 1), new Vector2(0.5f, 1), new Vector2(0, -142), new Vector2(0, 44));

        GameObject grid = new GameObject("ModeGrid");
        grid.transform.SetParent(root.transform, false);
        FrontOfficeSceneUI.SetRect(grid.AddComponent<RectTransform>(), new Vector2(0.12f, 0.20f), new Vector2(0.88f, 0.72f), new Vector2(0.5f, 0.5f), Vector2.zero, Vector2.zero);
        // Three fixed columns of 430 by 380 cells with 28 units between them need 3 * 430 + 2 * 28
        // = 1346 units of width. The three cards fill exactly one row, and the group centres them
        // in the grid area.
        GridLayoutGroup layout = grid.AddComponent<GridLayoutGroup>();
        layout.cellSize = new Vector2(430, 380);
        layout.spacing = new Vector2(28, 0);
        layout.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
        layout.constraintCount = 3;
        layout.childAlignment = TextAnchor.MiddleCenter;

        CreateModeCard(grid.transform, "리그 모드", "10개 구단으로 시즌을 시작하고 로스터, 라인업, 투수진을 운영합니다.", "시작", true,
            new UnityAction(OnLeagueModeButton));
        // Disabled cards pass a null action, and CreateModeCard also makes their button
        // non-interactable, so it cannot be clicked.
        CreateModeCard(grid.transform, "커리어 모드", "감독 커리어, 계약, 평판 시스템을 위한 확장 슬롯입니다.", "준비 중", false, null);
        CreateModeCard(grid.transform, "프랜차이즈", "드래프트, 육성, 재정, 장기 왕조 플레이를 위한 확장 슬롯입니다.", "준비 중", false, null);

        Button backButton = FrontOfficeSceneUI.CreateButton(root.transform, "Back", "메인으로", () => SceneManager.LoadScene("MainMenu"), FrontOfficeSceneUI.Surface2Color, FrontOfficeSceneUI.AccentColor);
        FrontOfficeSceneUI.SetRect(backButton.GetComponent<RectTransform>(), new Vector2(0, 0), new Vector2(0, 0), new Vector2(0, 0), new Vector2(64, 54), new Vector2(220, 58));
    }

    /// <summary>
    /// Builds one card. The title doubles as the GameObject name, and enabled switches the panel,
    /// border, title and button colours between the active theme and fixed grey tones.
    /// </summary>
    private void CreateModeCard(Transform parent, string title, string description, string actionLabel, bool enabled, UnityAction action)
    {
        GameObject card = FrontOfficeSceneUI.CreatePanel(parent, title, enabled ? FrontOfficeSceneUI.Surface2Color : new Color32(17, 23, 33, 230));
        FrontOfficeSceneUI.StyleCard(card, enabled ? FrontOfficeSceneUI.GreenColor : new Color32(95, 108, 124, 255));
        FrontOfficeSceneUI.SetRect(FrontOfficeSceneUI.CreateText(card.transform, "Title", title, 30, enabled ? FrontOfficeSceneUI.TextColor : FrontOfficeSceneUI.MutedColor, TMPro.FontStyles.Bold, TMPro.TextAlignmentOptions.Left).rectTransform,
            new Vector2(0, 1), new Vector2(1, 1), new Vector2(0, 1), new Vector2(32, -38), new Vector2(-64, 48));

        TMPro.TMP_Text descriptionText = FrontOfficeSceneUI.CreateText(card.transform, "Description", description, 20, FrontOfficeSceneUI.MutedColor, TMPro.FontStyles.Normal, TMPro.TextAlignmentOptions.TopLeft);
        // Wrapping is turned on and overflow is set to an ellipsis, so long descriptions break
        // across lines and are cut with "..." rather than running past the card.
        descriptionText.textWrappingMode = TMPro.TextWrappingModes.Normal;
        descriptionText.overflowMode = TMPro.TextOverflowModes.Ellipsis;
        FrontOfficeSceneUI.SetRect(descriptionText.rectTransform, new Vector2(0, 1), new Vector2(1, 1), new Vector2(0, 1), new Vector2(32, -106), new Vector2(-64, 120));

        Button actionButton = FrontOfficeSceneUI.CreateButton(card.transform, "Action", actionLabel, action,
            enabled ? FrontOfficeSceneUI.Surface3Color : new Color32(30, 36, 45, 255),
            enabled ? FrontOfficeSceneUI.GreenColor : new Color32(80, 88, 98, 255));
        // Setting interactable to false blocks clicks and applies the Button's disabled tint, on
        // top of the muted colours chosen above.
        actionButton.interactable = enabled;
        FrontOfficeSceneUI.SetRect(actionButton.GetComponent<RectTransform>(),
            new Vector2(0, 0), new Vector2(1, 0), new Vector2(0.5f, 0), new Vector2(0, 34), new Vector2(-64, 66));
    }
}
