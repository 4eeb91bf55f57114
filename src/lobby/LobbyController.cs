/*
 * Drives the lobby screen: each Show method opens one section panel and marks its menu button. The
 * roster and team management sections also load their data after their panel is on. ShowSection
 * turns every listed section off except the chosen one, hides the player detail view and deselects
 * the other buttons. The game start button loads the Game scene by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LobbyController : MonoBehaviour
{
    [Header("패널")]
    public GameObject mainPanel;
    public GameObject rosterPanel;
    public GameObject teamManagementPanel;
    public GameObject scoutPanel;
    public GameObject trainingPanel;
    public GameObject medicalPanel;
    public GameObject recordsPanel;
    public GameObject clubPanel;
    public GameObject coachesPanel;
    public GameObject settingsPanel;

    [Header("메뉴 버튼")]
    public MenuButtonUI rosterMenuButton;
    public MenuButtonUI teamManagementMenuButton;
    public MenuButtonUI scoutMenuButton;
    public MenuButtonUI trainingMenuButton;
    public MenuButtonUI medicalMenuButton;
    public MenuButtonUI recordsMenuButton;
    public MenuButtonUI clubMenuButton;
    public MenuButtonUI coachesMenuButton;
    public MenuButtonUI settingsMenuButton;

    [Header("화면 연결")]
    public RosterUIController rosterUIController;
    public PlayerDetailUIController playerDetailUIController;
    public TeamManagementBatterController teamManagementBatterController;

    void Start()
    {
        LobbyTheme.ApplyLobby(this);
    }

    public void ShowRoster()
    {
        ShowSection(rosterPanel, rosterMenuButton);
        // The data loads after ShowSection has activated the panel.
        rosterUIController.LoadRoster();
    }

    public void ShowTeamManagement()
    {
        // 패널이 켜진 뒤에 불러야 타자 컨트롤러의 Awake가 끝나 있다
        ShowSection(teamManagementPanel, teamManagementMenuButton);
        teamManagementBatterController.LoadLineup();
    }

    public void ShowScout() => ShowSection(scoutPanel, scoutMenuButton);
    public void ShowTraining() => ShowSection(trainingPanel, trainingMenuButton);
    public void ShowMedical() => ShowSection(medicalPanel, medicalMenuButton);
    public void ShowRecords() => ShowSection(recordsPanel, recordsMenuButton);
    public void ShowClub() => ShowSection(clubPanel, clubMenuButton);
    public void ShowCoaches() => ShowSection(coachesPanel, coachesMenuButton);
    public void ShowSettings() => ShowSection(settingsPanel, settingsMenuButton);

    public void OnGameStartButton()
    {
        SceneManager.LoadScene("Game");
    }

    public void ShowPlayerDetailFromRoster(PlayerData player)
    {
        // The detail view is shown without a section switch; any later Show call hides it again
        // through ShowSection.
        playerDetailUIController.ShowPlayer(player);
    }

    // 한 번에 한 섹션만: 나머지 섹션과 선수 상세는 숨기고, 그 메뉴 버튼만 선택 표시 (메인 패널은 로비 화면으로 남는다)
    void ShowSection(GameObject panel, MenuButtonUI menuButton)
    {
        // Both arrays list sections and buttons in the same order. Null fields are skipped in the
        // loops below, so unassigned sections are tolerated.
        GameObject[] sections = { rosterPanel, teamManagementPanel, scoutPanel, trainingPanel, medicalPanel, recordsPanel, clubPanel, coachesPanel, settingsPanel };
        MenuButtonUI[] menuButtons = { rosterMenuButton, teamManagementMenuButton, scoutMenuButton, trainingMenuButton, medicalMenuButton, recordsMenuButton, clubMenuButton, coachesMenuButton, settingsMenuButton };

        foreach (GameObject section in sections)
        {
            // A panel that is not in the array matches nothing, so every section is turned off.
            if (section != null) section.SetActive(section == panel);
        }

        if (playerDetailUIController != null)
        {
            playerDetailUIController.gameObject.SetActive(false);
        }

        foreach (MenuButtonUI button in menuButtons)
        {
            if (button != null) button.SetSelected(button == menuButton);
        }
    }
}
