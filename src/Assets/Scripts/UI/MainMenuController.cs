/*
 * Builds the main menu screen in code at startup, then waits for input to move on. Start calls
 * BuildUI once, which lays out headline text, a start button and an info board inside a Content
 * object, plus a bottom prompt, all through FrontOfficeSceneUI helpers. Update polls the new Input
 * System each frame. Any keyboard key, a fresh primary touch or the start button loads the
 * ModeSelect scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class MainMenuController : MonoBehaviour
{
    private void Start()
    {
        BuildUI();
    }

    private void Update()
    {
        // Keyboard.current is null when no keyboard is connected, so the check guards the property
        // access. wasPressedThisFrame fires only on the frame a key goes down, not while it is
        // held.
        if (Keyboard.current != null && Keyboard.current.anyKey.wasPressedThisFrame)
        {
            SceneManager.LoadScene("ModeSelect");
        }

        // 터치 스크린: 화면 어디를 터치해도 다음 씬으로 넘어가게 새 터치 입력 방식 적용
        if (Touchscreen.current != null && Touchscreen.current.primaryTouch.press.wasPressedThisFrame)
        {
            SceneManager.LoadScene("ModeSelect");
        }
    }

    private void BuildUI()
    {
        Canvas canvas = FrontOfficeSceneUI.PrepareCanvas();
        GameObject root = FrontOfficeSceneUI.CreateRoot(canvas, "MainMenuPro");

        GameObject content = new GameObject("Content");
        content.transform.SetParent(root.transform, false);
        FrontOfficeSceneUI.SetRect(content.AddComponent<RectTransform>(), new Vector2(0.06f, 0.12f), new Vector2(0.94f, 0.92f), new Vector2(0.5f, 0.5f), Vector2.zero, Vector2.zero);

        FrontOfficeSceneUI.SetRect(FrontOfficeSceneUI.CreateText(content.transform, "Eyebrow", "KBO FRONT OFFICE SIMULATION", 20, FrontOfficeSceneUI.AccentColor, FontStyles.Bold, TextAlignmentOptions.Left).rectTransform,
            new Vector2(0, 1), new Vector2(1, 1), new Vector2(0, 1), new Vector2(0, -24), new Vector2(0, 34));

        FrontOfficeSceneUI.SetRect(FrontOfficeSceneUI.CreateText(content.transform, "Title", "BASEBALL MANAGER", 86, FrontOfficeSceneUI.TextColor, FontStyles.Bold, TextAlignmentOptions.Left).rectTransform,
            new Vector2(0, 1), new Vector2(0.74f, 1), new Vector2(0, 1), new Vector2(0, -70), new Vector2(0, 112));

        TMP_Text subtitle = FrontOfficeSceneUI.CreateText(content.transform, "Subtitle", "라인업, 로테이션, 스카우팅, 시즌 운영까지 한 화면에서 지휘하세요.", 25, FrontOfficeSceneUI.MutedColor, FontStyles.Normal, TextAlignmentOptions.Left);
        FrontOfficeSceneUI.SetRect(subtitle.rectTransform, new Vector2(0, 1), new Vector2(0.72f, 1), new Vector2(0, 1), new Vector2(0, -188), new Vector2(0, 42));

        // The click handler loads ModeSelect, the same scene the keyboard and touch checks in
        // Update load.
        Button startButton = FrontOfficeSceneUI.CreateButton(content.transform, "StartButton", "시즌 시작", () => SceneManager.LoadScene("ModeSelect"), FrontOfficeSceneUI.Surface3Color, FrontOfficeSceneUI.GreenColor);
        FrontOfficeSceneUI.SetRect(startButton.GetComponent<RectTransform>(), new Vector2(0, 1), new Vector2(0, 1), new Vector2(0, 1), new Vector2(0, -278), new Vector2(380, 76));

        GameObject board = FrontOfficeSceneUI.CreatePanel(content.transform, "Board", new Color32(14, 22, 34, 225));
        FrontOfficeSceneUI.StyleCard(board, FrontOfficeSceneUI.AccentColor);
        FrontOfficeSceneUI.SetRect(board.GetComponent<RectTransform>(), new Vector2(0.58f, 0.18f), new Vector2(1, 0.86f), new Vector2(0.5f, 0.5f), Vector2.zero, Vector2.zero);

        FrontOfficeSceneUI.SetRect(FrontOfficeSceneUI.CreateText(board.transform, "BoardTitle", "오늘의 프런트 오피스", 28, FrontOfficeSceneUI.TextColor, FontStyles.Bold, TextAlignmentOptions.Left).rectTransform,
            new Vector2(0, 1), new Vector2(1, 1), new Vector2(0, 1), new Vector2(28, -26), new Vector2(-56, 46));

        // The index sets each row's vertical slot and background shade in CreateInfoLine, so a new
        // row needs the next unused index to avoid overlapping an existing one.
        CreateInfoLine(board.transform, 0, "로스터", "287명 선수 데이터 기반 운영");
        CreateInfoLine(board.transform, 1, "팀관리", "타순, 포지션, 선발 로테이션");
        CreateInfoLine(board.transform, 2, "시뮬레이션", "능력치 기반 경기 흐름 계산");
        CreateInfoLine(board.transform, 3, "리그", "10개 구단으로 시즌 시작");

        FrontOfficeSceneUI.SetRect(FrontOfficeSceneUI.CreateText(root.transform, "Prompt", "아무 키나 눌러도 시작합니다", 19, FrontOfficeSceneUI.MutedColor, FontStyles.Normal, TextAlignmentOptions.Center).rectTransform,
            new Vector2(0, 0), new Vector2(1, 0), new Vector2(0.5f, 0), new Vector2(0, 42), new Vector2(0, 34));
    }

    /// <summary>
    /// Adds one row to the board. The row's RectTransform is set directly so rows stack downward
    /// from the board's top edge, and two text children hold the label and its value.
    /// </summary>
    private void CreateInfoLine(Transform parent, int index, string label, string value)
    {
        // Even indexes use Surface2Color and odd ones SurfaceColor, which gives alternating row
        // shades. The index also goes into the object name, e.g. "Info 2".
        GameObject row = FrontOfficeSceneUI.CreatePanel(parent, "Info " + index, index % 2 == 0 ? FrontOfficeSceneUI.Surface2Color : FrontOfficeSceneUI.SurfaceColor);
        RectTransform rect = row.GetComponent<RectTransform>();
        // Both anchors on the top edge, with x spanning 0 to 1, stretch the row horizontally. The
        // top pivot makes anchoredPosition.y measure from the row's top.
        rect.anchorMin = new Vector2(0, 1);
        rect.anchorMax = new Vector2(1, 1);
        rect.pivot = new Vector2(0.5f, 1);
        // Each row steps down 74 units from a 104-unit top offset: index 0 sits at -104 and index
        // 3 at -104 - 3 * 74 = -326. With a height of 58 this leaves a 16-unit gap between rows.
        rect.anchoredPosition = new Vector2(0, -104 - index * 74);
        // With stretched anchors, a width delta of -56 makes the row 56 units narrower than the
        // board, 28 on each side given the centred horizontal pivot.
        rect.sizeDelta = new Vector2(-56, 58);
        FrontOfficeSceneUI.AddOutline(row, new Color32(70, 92, 116, 115), new Vector2(0, -1));

        FrontOfficeSceneUI.SetRect(FrontOfficeSceneUI.CreateText(row.transform, "Label", label, 18, FrontOfficeSceneUI.AccentColor, FontStyles.Bold, TextAlignmentOptions.MidlineLeft).rectTransform,
            Vector2.zero, Vector2.one, new Vector2(0, 0.5f), new Vector2(24, 0), new Vector2(120, 0));
        FrontOfficeSceneUI.SetRect(FrontOfficeSceneUI.CreateText(row.transform, "Value", value, 18, FrontOfficeSceneUI.TextColor, FontStyles.Normal, TextAlignmentOptions.MidlineLeft).rectTransform,
            Vector2.zero, Vector2.one, new Vector2(0, 0.5f), new Vector2(150, 0), new Vector2(-174, 0));
    }
}
