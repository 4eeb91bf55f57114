/*
 * Fills a player detail panel from one PlayerData. ShowPlayer activates the panel and looks up the
 * team through DataLoader, then writes the header text. It colours the field-position dots,
 * rebuilds the position slots from a prefab and writes every stat into its text field. Colours
 * mean the same thing throughout: green for the primary position, yellow for an alternate,
 * near-black for neither. Salary, contract years and season record are always set to fixed
 * placeholder text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PlayerDetailUIController : MonoBehaviour
{
    [Header("상단")]
    public Image playerPhotoImage;
    public TextMeshProUGUI nameNumberText;
    public TextMeshProUGUI positionText;
    public TextMeshProUGUI ageText;
    public TextMeshProUGUI nationalityText;
    public TextMeshProUGUI teamNameText;
    public TextMeshProUGUI reputationText;
    public TextMeshProUGUI salaryText;
    public TextMeshProUGUI contractYearsText;

    [Header("야구장 포지션 동그라미")]
    public Image catcherDot;
    public Image firstBaseDot;
    public Image secondBaseDot;
    public Image thirdBaseDot;
    public Image shortStopDot;
    public Image leftFieldDot;
    public Image centerFieldDot;
    public Image rightFieldDot;
    public Image pitcherDot;

    [Header("가능 포지션 슬롯")]
    public Transform positionAbilityContent;
    public GameObject positionAbilitySlotPrefab;

    [Header("기술적 능력")]
    public TextMeshProUGUI contactText;
    public TextMeshProUGUI powerText;
    public TextMeshProUGUI buntText;
    public TextMeshProUGUI eyeText;
    public TextMeshProUGUI defenseText;
    public TextMeshProUGUI catchingText;
    public TextMeshProUGUI throwingText;
    public TextMeshProUGUI pickoffText;
    public TextMeshProUGUI controlText;
    public TextMeshProUGUI stuffText;
    public TextMeshProUGUI breakingText;

    [Header("정신적 능력")]
    public TextMeshProUGUI focusText;
    public TextMeshProUGUI judgementText;
    public TextMeshProUGUI clutchText;
    public TextMeshProUGUI competitivenessText;
    public TextMeshProUGUI leadershipText;
    public TextMeshProUGUI teamworkText;
    public TextMeshProUGUI aggressionText;
    public TextMeshProUGUI gameManagementText;

    [Header("신체 능력")]
    public TextMeshProUGUI speedText;
    public TextMeshProUGUI reflexesText;
    public TextMeshProUGUI armText;
    public TextMeshProUGUI agilityText;
    public TextMeshProUGUI staminaText;
    public TextMeshProUGUI flexibilityText;
    public TextMeshProUGUI heightText;
    public TextMeshProUGUI weightText;

    [Header("종합 평가")]
    public TextMeshProUGUI reputationDetailText;
    public TextMeshProUGUI professionalismText;
    public TextMeshProUGUI consistencyText;
    public TextMeshProUGUI pressureText;
    public TextMeshProUGUI injuryFrequencyText;
    public TextMeshProUGUI adaptabilityText;

    [Header("기타")]
    public TextMeshProUGUI preferredAbilityText;
    public TextMeshProUGUI seasonRecordText;

    /// <summary>
    /// Dot colours: green marks the primary position, yellow an alternate one, and near-black any
    /// position the player does not list.
    /// </summary>
    Color green = new Color32(70, 211, 105, 255);
    Color yellow = new Color32(240, 210, 80, 255);
    Color black = new Color32(25, 25, 25, 255);

    public void ShowPlayer(PlayerData player)
    {
        // A null player leaves the panel as it was, including staying hidden if it was inactive.
        if (player == null) return;

        gameObject.SetActive(true);

        // An unknown team_id gives a null team, which is shown as "-" below.
        TeamData team = DataLoader.Instance.GetTeamById(player.team_id);

        // An unset number shows as #0. Two spaces separate the number from the name.
        nameNumberText.text = $"#{player.number}  {player.name}";
        positionText.text = GetKoreanPosition(player.position);
        ageText.text = player.age.ToString();
        nationalityText.text = player.nationality;
        teamNameText.text = team != null ? team.name : "-";
        reputationText.text = GetReputationText(player.stats.reputation);

        salaryText.text = "-";
        contractYearsText.text = "-";

        // Dots and slots are refreshed on every call, so showing a second player replaces the
        // first player's markings rather than adding to them.
        SetPositionDots(player);
        CreatePositionAbilitySlots(player);

        SetStats(player);
    }

    /// <summary>
    /// Each fielding dot checks one position code. The pitcher dot differs: three codes share it
    /// and it never turns yellow.
    /// </summary>
    void SetPositionDots(PlayerData p)
    {
        SetSinglePositionDot(catcherDot, p, "C");
        SetSinglePositionDot(firstBaseDot, p, "1B");
        SetSinglePositionDot(secondBaseDot, p, "2B");
        SetSinglePositionDot(thirdBaseDot, p, "3B");
        SetSinglePositionDot(shortStopDot, p, "SS");
        SetSinglePositionDot(leftFieldDot, p, "LF");
        SetSinglePositionDot(centerFieldDot, p, "CF");
        SetSinglePositionDot(rightFieldDot, p, "RF");

        // Unlike PlayerData.IsPitcher, a pitching role in alt_positions counts here. A fielder
        // with an alternate RP still gets a green pitcher dot.
        bool isPitcher =
            p.position == "SP" ||
            p.position == "RP" ||
            p.position == "CP" ||
            (p.alt_positions != null &&
             (p.alt_positions.Contains("SP") ||
              p.alt_positions.Contains("RP") ||
              p.alt_positions.Contains("CP")));

        pitcherDot.color = isPitcher ? green : black;
    }

    void SetSinglePositionDot(Image dot, PlayerData p, string pos)
    {
        // A dot left unassigned in the Inspector is skipped, so layouts that lack some dots still
        // work.
        if (dot == null) return;

        // The primary check runs first, so a code listed both as position and in alt_positions
        // shows green, not yellow.
        if (p.position == pos)
        {
            dot.color = green;
            return;
        }

        if (p.alt_positions != null && p.alt_positions.Contains(pos))
        {
            dot.color = yellow;
            return;
        }

        dot.color = black;
    }

    void CreatePositionAbilitySlots(PlayerData p)
    {
        // Destroy is deferred to the end of the frame, so removing children inside this loop does
        // not disturb the iteration. The old slots disappear after the new ones have been added.
        foreach (Transform child in positionAbilityContent)
        {
            Destroy(child.gameObject);
        }

        // The primary position gets a rating of 5 and each alternate gets 4, whatever the player's
        // stats.
        AddPositionSlot(p.position, 5);

        if (p.alt_positions != null)
        {
            foreach (string pos in p.alt_positions)
            {
                AddPositionSlot(pos, 4);
            }
        }
    }

    void AddPositionSlot(string position, float rating)
    {
        GameObject slotObj = Instantiate(positionAbilitySlotPrefab, positionAbilityContent);
        PositionAbilitySlotUI slot = slotObj.GetComponent<PositionAbilitySlotUI>();

        // A prefab without a PositionAbilitySlotUI still spawns a slot object. Only the text setup
        // is skipped.
        if (slot != null)
        {
            slot.SetSlot(GetKoreanPosition(position), rating);
        }
    }

    void SetStats(PlayerData player)
    {
        contactText.text = player.stats.contact.ToString();
        powerText.text = player.stats.power.ToString();
        buntText.text = player.stats.bunt.ToString();
        eyeText.text = player.stats.eye.ToString();
        defenseText.text = player.stats.defense.ToString();
        catchingText.text = player.stats.catching.ToString();
        throwingText.text = player.stats.throwing.ToString();
        pickoffText.text = player.stats.pickoff.ToString();
        controlText.text = player.stats.control.ToString();
        stuffText.text = player.stats.stuff.ToString();
        breakingText.text = player.stats.breaking.ToString();

        focusText.text = player.stats.focus.ToString();
        judgementText.text = player.stats.judgement.ToString();
        clutchText.text = player.stats.clutch.ToString();
        competitivenessText.text = player.stats.competitiveness.ToString();
        leadershipText.text = player.stats.leadership.ToString();
        teamworkText.text = player.stats.teamwork.ToString();
        aggressionText.text = player.stats.aggression.ToString();
        gameManagementText.text = player.stats.gameManagement.ToString();

        speedText.text = player.stats.speed.ToString();
        reflexesText.text = player.stats.reflexes.ToString();
        armText.text = player.stats.arm.ToString();
        agilityText.text = player.stats.agility.ToString();
        staminaText.text = player.stats.stamina.ToString();
        flexibilityText.text = player.stats.flexibility.ToString();
        // Height and weight get unit suffixes, e.g. 183 becomes "183cm".
        heightText.text = player.stats.height.ToString() + "cm";
        weightText.text = player.stats.weight.ToString() + "kg";

        // Reputation is shown here as a tier label, as in the header, instead of a number.
        reputationDetailText.text = GetReputationText(player.stats.reputation);
        professionalismText.text = player.stats.professionalism.ToString();
        consistencyText.text = player.stats.consistency.ToString();
        pressureText.text = player.stats.pressure.ToString();
        injuryFrequencyText.text = player.stats.injuryFrequency.ToString();
        adaptabilityText.text = player.stats.adaptability.ToString();

        // Traits are joined with commas, e.g. two traits become "A, B". A null or empty list shows
        // "-".
        preferredAbilityText.text = player.traits != null && player.traits.Count > 0
            ? string.Join(", ", player.traits)
            : "-";

        seasonRecordText.text = "이번 시즌 기록 없음";
    }

    /// <summary>
    /// Maps reputation to a tier by checking thresholds from the highest down, so the first match
    /// wins. 85 fails 95 and 90 and returns the 80-and-up tier. Anything under 40, including
    /// negatives, gets the lowest tier.
    /// </summary>
    string GetReputationText(int value)
    {
        if (value >= 95) return "전설급";
        if (value >= 90) return "리그 최고";
        if (value >= 80) return "올스타급";
        if (value >= 70) return "주전급";
        if (value >= 60) return "백업급";
        if (value >= 40) return "유망주";
        return "무명";
    }

    /// <summary>
    /// Translates a position code to its Korean name. An unrecognised code such as "UT" is returned
    /// unchanged.
    /// </summary>
    string GetKoreanPosition(string pos)
    {
        switch (pos)
        {
            case "SP": return "선발투수";
            case "RP": return "불펜투수";
            case "CP": return "마무리투수";
            case "C": return "포수";
            case "1B": return "1루수";
            case "2B": return "2루수";
            case "3B": return "3루수";
            case "SS": return "유격수";
            case "LF": return "좌익수";
            case "CF": return "중견수";
            case "RF": return "우익수";
            case "DH": return "지명타자";
            default: return pos;
        }
    }
}
