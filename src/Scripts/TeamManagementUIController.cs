/*
 * Switches a team-management screen between a batter panel and a pitcher panel using two tab
 * buttons. Start themes both panels and tabs, then opens the batter tab as the default. Each
 * switch toggles which panel is visible, swaps the two tab tints and restyles the tabs. Opening
 * the pitcher tab also prepares a pitcher controller on the pitcher panel and reloads its pitchers
 * on every visit.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeamManagementUIController : MonoBehaviour
{
    [Header("탭 버튼")]
    public Button batterButton;
    public Button pitcherButton;

    [Header("패널")]
    public GameObject batterPanel;
    public GameObject pitcherPanel;

    public GameObject spSlotPrefab;
    public GameObject rpSlotPrefab;

    TeamManagementPitcherController pitcherController;
    readonly Color selectedColor = new Color32(5, 5, 42, 255);
    readonly Color normalColor = new Color32(12, 0, 102, 255);

    void Start()
    {
        TeamManagementTheme.StyleRoot(batterPanel, pitcherPanel, batterButton, pitcherButton);
        ShowBatterPanel();
    }

    public void ShowBatterPanel()
    {
        batterPanel.SetActive(true);
        pitcherPanel.SetActive(false);

        batterButton.image.color = selectedColor;
        pitcherButton.image.color = normalColor;
        TeamManagementTheme.StyleTabs(batterButton, pitcherButton, true);
    }

    public void ShowPitcherPanel()
    {
        batterPanel.SetActive(false);
        pitcherPanel.SetActive(true);

        batterButton.image.color = normalColor;
        pitcherButton.image.color = selectedColor;
        TeamManagementTheme.StyleTabs(batterButton, pitcherButton, false);

        EnsurePitcherController();
        pitcherController.LoadPitchers();
    }

    /// <summary>
    /// Does its work only until a controller is cached. It reuses a controller already on the
    /// pitcher panel or adds one, then hands over both slot prefabs so they are in place before
    /// ShowPitcherPanel calls LoadPitchers.
    /// </summary>
    void EnsurePitcherController()
    {
        if (pitcherController != null) return;

        pitcherController = pitcherPanel.GetComponent<TeamManagementPitcherController>();
        if (pitcherController == null)
            pitcherController = pitcherPanel.AddComponent<TeamManagementPitcherController>();

        pitcherController.spSlotPrefab = spSlotPrefab;
        pitcherController.rpSlotPrefab = rpSlotPrefab;
    }
}
