/*
 * Drives the match screen's display: intro panels for the batting lineup and the starting pitcher,
 * plus the in-game scoreboard, count, outs, bases, inning, player info and lineup highlight.
 * Callers push values through the public methods, and each writes only to inspector-assigned
 * fields. Most fields are null-checked first, so unassigned UI pieces are skipped silently.
 * Light-style indicators are drawn by tinting Images between an "on" colour and a shared grey.
 * ToggleInGameUI and CloseIntroPanels switch between the intro and in-game views.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIManager : MonoBehaviour
{
    [Header("타자 라인업 소개")]
    public GameObject batterIntroPanel;
    public Image batterLogoImage;
    public TextMeshProUGUI batterTitleText;
    public TextMeshProUGUI[] batterSlotTexts; 
    public Image batterKeyFaceImage;      
    public TextMeshProUGUI batterKeyStatText; 

    [Header("투수 소개")]
    public GameObject pitcherIntroPanel;
    public Image pitcherLogoImage;
    public Image pitcherFaceImage;       
    public TextMeshProUGUI pitcherNameText; 
    public TextMeshProUGUI pitcherStatText; 

    [Header("인게임 UI")]
    public GameObject scoreboardPanel;
    public GameObject ballCountObject;
    public TextMeshProUGUI team1InfoText;
    public TextMeshProUGUI team2InfoText;
    public GameObject baseDisplayObject;
    public GameObject inGameLineupPanel;

    [Header("기존 인게임 연동")]
    public TextMeshProUGUI commentaryText;
    public Image[] ballImages;
    public Image[] strikeImages;
    public Image[] outImages;
    public TextMeshProUGUI scoreText;
    public TextMeshProUGUI inningText;
    public Image base1Image;
    public Image base2Image;
    public Image base3Image;
    public Image[] slotImages;
    public TextMeshProUGUI[] slotTexts;

    /// <summary>
    /// colorOff is the shared grey for unlit ball, strike, out and base indicators. The other four
    /// colours are the lit states for each kind.
    /// </summary>
    Color colorOff = new Color(0.3f, 0.3f, 0.3f);
    Color colorBall = new Color(0.2f, 0.8f, 0.2f);
    Color colorStrike = new Color(1f, 0.9f, 0.1f);
    Color colorOut = new Color(0.9f, 0.1f, 0.1f);
    Color colorBase = new Color(1f, 0.8f, 0.1f);

    /// <summary>
    /// Lineup slots are fully transparent when inactive, and only the current batter's slot is
    /// tinted gold.
    /// </summary>
    Color colorSlotOff = new Color(0, 0, 0, 0);
    Color colorSlotOn = new Color(1f, 0.85f, 0f, 1f);

    public void ShowComment(string text) { if (commentaryText != null) commentaryText.text = text; }
    public void UpdateScoreText(string team1Name, int score1, string team2Name, int score2)
    { if (scoreText != null) scoreText.text = $"{team1Name}  {score1} - {score2}  {team2Name}"; }

    /// <summary>
    /// Lights the first N images of each row. For example, balls = 2 with three ball images turns
    /// indexes 0 and 1 green and leaves index 2 grey.
    /// </summary>
    public void UpdateBallCountUI(int balls, int strikes)
    {
        if (ballImages != null) for (int i = 0; i < ballImages.Length; i++) if (ballImages[i] != null) ballImages[i].color = (i < balls) ? colorBall : colorOff;
        if (strikeImages != null) for (int i = 0; i < strikeImages.Length; i++) if (strikeImages[i] != null) strikeImages[i].color = (i < strikes) ? colorStrike : colorOff;
    }
    public void UpdateOutUI(int outs) { if (outImages != null) for (int i = 0; i < outImages.Length; i++) if (outImages[i] != null) outImages[i].color = (i < outs) ? colorOut : colorOff; }
    /// <summary>
    /// Expects at least three entries in bases, for first, second and third base in that order.
    /// </summary>
    public void UpdateBaseUI(bool[] bases) {
        if (base1Image != null) base1Image.color = bases[0] ? colorBase : colorOff;
        if (base2Image != null) base2Image.color = bases[1] ? colorBase : colorOff;
        if (base3Image != null) base3Image.color = bases[2] ? colorBase : colorOff;
    }
    /// <summary>
    /// For example, inning 7 with isTop true gives "7회 초", and isTop false gives "7회 말".
    /// </summary>
    public void UpdateInningText(int inning, bool isTop) { if (inningText != null) inningText.text = $"{inning}회 {(isTop ? "초" : "말")}"; }
    public void UpdateTeamInfoUI(PlayerData pitcher, PlayerData batter, int pitchCount)
    {
        if (team1InfoText != null) team1InfoText.text = $"투수: {pitcher.name}\n투구수: {pitchCount}";
        if (team2InfoText != null) team2InfoText.text = "타자: " + batter.name + "\n[" + batter.position + "]";
    }
    /// <summary>
    /// Iterates over slotTexts and indexes slotImages with the same index, so slotImages is
    /// expected to have at least as many entries. Slots beyond the lineup's length keep their
    /// previous text and colour.
    /// </summary>
    public void UpdateLineupUI(List<PlayerData> lineup, int currentIndex)
    {
        if (slotTexts == null || slotImages == null) return;
        for (int i = 0; i < slotTexts.Length; i++)
        {
            if (i < lineup.Count)
            {
                PlayerData p = lineup[i];
                if (slotTexts[i] != null) slotTexts[i].text = $"{(i + 1)}. {p.name} [{p.position}]";
                // Wraps the batter index by lineup size. With nine batters and currentIndex 10, 10
                // % 9 = 1, so the second slot is highlighted.
                if (slotImages[i] != null) slotImages[i].color = ((i == currentIndex % lineup.Count) ? colorSlotOn : colorSlotOff);
            }
        }
    }

    /// <summary>
    /// Opens the batter intro panel, titles it with the team name, loads the logo from
    /// Logos/&lt;teamId&gt; if such a sprite exists, and fills numbered slots with each batter's
    /// position and name.
    /// </summary>
    public void ShowBatterLineupUI(int teamId, string teamName, List<PlayerData> batters)
    {
        if (batterIntroPanel != null) batterIntroPanel.SetActive(true);
        if (batterTitleText != null) batterTitleText.text = $"{teamName} 선발 타순";

        if (batterLogoImage != null)
        {
            Sprite logo = Resources.Load<Sprite>($"Logos/{teamId}");
            if (logo != null) batterLogoImage.sprite = logo;
        }

        if (batterSlotTexts != null)
        {
            for (int i = 0; i < batterSlotTexts.Length; i++)
            {
                // Only as many slots as there are batters are written. Extra slots keep whatever
                // text they had.
                if (batterSlotTexts[i] != null && i < batters.Count)
                    batterSlotTexts[i].text = $"{i + 1}. [{batters[i].position}] {batters[i].name}";
            }
        }

        // The key-stat panel is filled only when there are at least four batters. With Count > 3,
        // the Min always resolves to index 3, the fourth batter.
        if (batters.Count > 3 && batterKeyStatText != null)
        {
            PlayerData p = batters[Mathf.Min(3, (batters.Count - 1))];
            batterKeyStatText.text = $"[{p.position}] {p.name}\n타율: 0.000\n안타: 0\n홈런: 0\n타점: 0\nOPS: 0.000";
        }
    }

    /// <summary>
    /// Opens the pitcher intro panel, shows the pitcher's name, and swaps in the team logo only
    /// when the sprite loads; otherwise the existing logo is kept.
    /// </summary>
    public void ShowPitcherIntroUI(int teamId, string teamName, PlayerData pitcher)
    {
        if (pitcherIntroPanel != null) pitcherIntroPanel.SetActive(true);
        if (pitcherNameText != null) pitcherNameText.text = pitcher.name;

        if (pitcherLogoImage != null)
        {
            Sprite logo = Resources.Load<Sprite>($"Logos/{teamId}");
            if (logo != null) pitcherLogoImage.sprite = logo;
        }

        if (pitcherStatText != null) pitcherStatText.text = $"[투수] {pitcher.name}\n평균자책(ERA): 0.00\n기록: 0승 0패\n이닝: 0이닝\n탈삼진: 0개\nWHIP: 0.00";
    }

    public void CloseIntroPanels()
    {
        if (batterIntroPanel != null) batterIntroPanel.SetActive(false);
        if (pitcherIntroPanel != null) pitcherIntroPanel.SetActive(false);
    }

    /// <summary>
    /// Shows or hides every in-game element together. Unassigned elements are skipped, and for the
    /// two info texts it is their GameObjects that get toggled.
    /// </summary>
    public void ToggleInGameUI(bool isShow)
    {
        if (scoreboardPanel != null) scoreboardPanel.SetActive(isShow);
        if (ballCountObject != null) ballCountObject.SetActive(isShow);
        if (team1InfoText != null) team1InfoText.gameObject.SetActive(isShow);
        if (team2InfoText != null) team2InfoText.gameObject.SetActive(isShow);
        if (baseDisplayObject != null) baseDisplayObject.SetActive(isShow);
        if (inGameLineupPanel != null) inGameLineupPanel.SetActive(isShow);
    }
}
