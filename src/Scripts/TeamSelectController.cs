/*
 * Builds the team selection screen in code when it starts and loads the Lobby scene once a team is
 * picked. BuildUI prepares a canvas and root through FrontOfficeSceneUI, adds a title, subtitle, a
 * five-column grid with one clickable card per team, and a back button to ModeSelect. Every card's
 * click and the two fixed-id wrappers funnel into SelectTeam. SelectTeam stores the id on the
 * GameManager singleton when one exists, then changes scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class TeamSelectController : MonoBehaviour
{
    void Start()
    {
        BuildUI();
    }

    /// <summary>
    /// Parameterless wrappers for fixed ids 1 and 2, in a form that can be bound to a button
    /// without an argument.
    /// </summary>
    public void SelectTeam1() => SelectTeam(1);
    public void SelectTeam2() => SelectTeam(2);

    /// <summary>
    /// When no GameManager instance exists, the chosen id is not recorded, but the Lobby scene
    /// still loads.
    /// </summary>
    public void SelectTeam(int teamId)
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.selectedTeamId = teamId;
        }

        SceneManager.LoadScene("Lobby");
    }

    void BuildUI()
    {
        Canvas canvas = FrontOfficeSceneUI.PrepareCanvas();
        GameObject root = FrontOfficeSceneUI.CreateRoot(canvas, "TeamSelectPro");

        RectTransform title = FrontOfficeSceneUI.CreateText(root.transform, "Title", "구단 선택", 56, FrontOfficeSceneUI.TextColor, FontStyles.Bold).rectTransform;
        FrontOfficeSceneUI.SetRect(title,
            new Vector2(0.06f, 1), new Vector2(0.5f, 1), new Vector2(0, 1),
            new Vector2(0, -54), new Vector2(0, 72));

        RectTransform subtitle = FrontOfficeSceneUI.CreateText(root.transform, "Subtitle", "10개 구단 중 하나를 선택해 프런트 오피스를 시작하세요.", 21, FrontOfficeSceneUI.MutedColor, FontStyles.Normal).rectTransform;
        FrontOfficeSceneUI.SetRect(subtitle,
            new Vector2(0.06f, 1), new Vector2(0.7f, 1), new Vector2(0, 1),
            new Vector2(0, -120), new Vector2(0, 42));

        GameObject grid = new GameObject("TeamGrid");
        grid.transform.SetParent(root.transform, false);
        FrontOfficeSceneUI.SetRect(grid.AddComponent<RectTransform>(),
            new Vector2(0.055f, 0.11f), new Vector2(0.945f, 0.78f),
            new Vector2(0.5f, 0.5f), Vector2.zero, Vector2.zero);

        // With 330-wide cells, 24 spacing and 5 fixed columns, a full row spans 5 × 330 + 4 × 24 =
        // 1746 units. Any further teams wrap onto new rows, all centred in the grid.
        GridLayoutGroup layout = grid.AddComponent<GridLayoutGroup>();
        layout.cellSize = new Vector2(330, 240);
        layout.spacing = new Vector2(24, 24);
        layout.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
        layout.constraintCount = 5;
        layout.childAlignment = TextAnchor.MiddleCenter;

        // Creates one card per team returned by GetTeams, in the order the list gives them.
        foreach (TeamData team in FrontOfficeSceneUI.GetTeams())
        {
            CreateTeamCard(grid.transform, team);
        }

        Button back = FrontOfficeSceneUI.CreateButton(
            root.transform,
            "Back",
            "모드 선택",
            () => SceneManager.LoadScene("ModeSelect"),
            FrontOfficeSceneUI.Surface2Color,
            FrontOfficeSceneUI.AccentColor
        );
        FrontOfficeSceneUI.SetRect(
            back.GetComponent<RectTransform>(),
            new Vector2(0, 0),
            new Vector2(0, 0),
            new Vector2(0, 0),
            new Vector2(64, 44),
            new Vector2(220, 58)
        );
    }

    /// <summary>
    /// Builds a single team card: a panel styled with the team's accent colour, made clickable by a
    /// Button, with a logo or an initial badge at the top left and city, name, id/mascot and action
    /// texts laid over it.
    /// </summary>
    void CreateTeamCard(Transform parent, TeamData team)
    {
        Color32 accent = FrontOfficeSceneUI.TeamColor(team.id);
        GameObject card = FrontOfficeSceneUI.CreatePanel(parent, $"Team {team.id}", FrontOfficeSceneUI.Surface2Color);
        FrontOfficeSceneUI.StyleCard(card, accent);

        Button b = card.AddComponent<Button>();
        // Copies the id into a local so the click handler uses the value fixed when the card was
        // built, rather than reading team.id again at click time.
        int capturedTeamId = team.id;
        b.onClick.AddListener(() => SelectTeam(capturedTeamId));

        // Resources.Load returns null when no sprite exists at Logos/<id>. In that case the else
        // branch draws a coloured badge in the same spot instead.
        Sprite logo = Resources.Load<Sprite>($"Logos/{team.id}");
        if (logo != null)
        {
            GameObject logoObj = new GameObject("Logo");
            logoObj.transform.SetParent(card.transform, false);
            Image image = logoObj.AddComponent<Image>();
            image.sprite = logo;
            image.preserveAspect = true;
            image.color = Color.white;

            FrontOfficeSceneUI.SetRect(image.rectTransform,
                new Vector2(0, 1), new Vector2(0, 1), new Vector2(0, 1),
                new Vector2(26, -28), new Vector2(86, 86));
        }
        else
        {
            // The badge uses the team accent colour and shows the first character of the city name
            // as its initial.
            GameObject badge = FrontOfficeSceneUI.CreatePanel(card.transform, "Badge", accent);
            FrontOfficeSceneUI.SetRect(badge.GetComponent<RectTransform>(),
                new Vector2(0, 1), new Vector2(0, 1), new Vector2(0, 1),
                new Vector2(26, -28), new Vector2(86, 86));
            FrontOfficeSceneUI.Stretch(FrontOfficeSceneUI.CreateText(badge.transform, "Initial", team.city.Substring(0, 1), 36, Color.white, FontStyles.Bold, TextAlignmentOptions.Center).rectTransform);
        }

        RectTransform cityRt = FrontOfficeSceneUI.CreateText(card.transform, "City", team.city, 17, accent, FontStyles.Bold).rectTransform;
        FrontOfficeSceneUI.SetRect(cityRt,
            new Vector2(0, 1), new Vector2(1, 1), new Vector2(0, 1),
            new Vector2(128, -34), new Vector2(-154, 28));

        RectTransform nameRt = FrontOfficeSceneUI.CreateText(card.transform, "Name", team.name, 25, FrontOfficeSceneUI.TextColor, FontStyles.Bold).rectTransform;
        FrontOfficeSceneUI.SetRect(nameRt,
            new Vector2(0, 1), new Vector2(1, 1), new Vector2(0, 1),
            new Vector2(128, -64), new Vector2(-154, 44));

        // The 00 format pads the id to two digits, so team 7 shows as "TEAM ID 07".
        RectTransform codeRt = FrontOfficeSceneUI.CreateText(card.transform, "Meta", $"TEAM ID {team.id:00}  /  {team.mascot}", 15, FrontOfficeSceneUI.MutedColor).rectTransform;
        FrontOfficeSceneUI.SetRect(codeRt,
            new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 0),
            new Vector2(28, 72), new Vector2(-56, 26));

        RectTransform action = FrontOfficeSceneUI.CreateText(card.transform, "Action", "선택하기", 18, FrontOfficeSceneUI.TextColor, FontStyles.Bold, TextAlignmentOptions.Center).rectTransform;
        FrontOfficeSceneUI.SetRect(action,
            new Vector2(0, 0), new Vector2(1, 0), new Vector2(0.5f, 0),
            new Vector2(0, 24), new Vector2(-56, 38));
    }
}
