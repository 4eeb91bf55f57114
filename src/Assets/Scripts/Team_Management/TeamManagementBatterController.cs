/*
 * Drives a team-management screen that shows the nine batting positions and the pitcher as slots,
 * and lists every non-pitcher on the team as a row: starters first in batting order, then the
 * bench by rating. LoadLineup reads the selected team's players, builds a default lineup by giving
 * each position the best-rated available hitter, and redraws everything. The public editing
 * methods return early until LoadLineup has built a lineup. Drop handlers on the slots and drag
 * handlers on the rows are set up with this controller. The public methods edit the shared lineup,
 * renumber batting orders to 1..n and rebuild the UI. Each ability rating averages
 * position-relevant stats and maps that average to half-dot steps from 0 to 5.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using System.Linq;

public class TeamManagementBatterController : MonoBehaviour
{
    /// <summary>
    /// Scene objects for each field position plus the pitcher; GetSlotObject maps position codes to
    /// them, and any slot left unassigned is skipped wherever it is looked up.
    /// </summary>
    [Header("Position Slots")]
    public GameObject cSlot;
    public GameObject firstBaseSlot;
    public GameObject secondBaseSlot;
    public GameObject thirdBaseSlot;
    public GameObject shortStopSlot;
    public GameObject leftFieldSlot;
    public GameObject centerFieldSlot;
    public GameObject rightFieldSlot;
    public GameObject dhSlot;
    public GameObject pitcherSlot;

    /// <summary>
    /// Scroll content that receives one instantiated row per hitter; every refresh destroys and
    /// recreates its children.
    /// </summary>
    [Header("Hitter List")]
    public Transform lineupContent;
    public GameObject lineupRowPrefab;
    public GameObject positionSlotPrefab;
    /// <summary>
    /// Fixed height for each row, and also the fallback height used when a position slot's rect has
    /// no usable size yet.
    /// </summary>
    private const float lineupRowHeight = 54f;

    /// <summary>
    /// Every player on the loaded team, pitchers included; GetPlayer and RefreshPitcherSlot search
    /// this list.
    /// </summary>
    private readonly List<PlayerData> teamPlayers = new List<PlayerData>();
    /// <summary>
    /// Non-pitchers sorted by overall rating, highest first, so FirstOrDefault queries over it
    /// return the best-rated match.
    /// </summary>
    private readonly List<PlayerData> allHitters = new List<PlayerData>();
    /// <summary>
    /// The nine lineup positions; their order sets the order in which CreateDefaultLineup fills
    /// positions and hands out batting orders 1 through 9.
    /// </summary>
    private readonly string[] positions = { "C", "1B", "2B", "3B", "SS", "LF", "CF", "RF", "DH" };
    /// <summary>
    /// Stays null until LoadLineup succeeds; the public editing methods do nothing while it is
    /// null.
    /// </summary>
    private TeamLineupData lineupData;
    /// <summary>
    /// Font applied to text objects created at runtime so they match the prefab; may stay null,
    /// leaving the TextMeshPro default.
    /// </summary>
    private TMP_FontAsset runtimeTextFont;

    /// <summary>
    /// The font is cached first because SetupPositionDropHandlers can create slot text that uses
    /// it.
    /// </summary>
    void Awake()
    {
        CacheRuntimeTextFont();
        SetupPositionDropHandlers();
        SetupScrollView();
    }

    /// <summary>
    /// Rebuilds the whole lineup from data; any previous manual edits are discarded, because a
    /// fresh TeamLineupData is created each call.
    /// </summary>
    public void LoadLineup()
    {
        // Falls back to team id 1 when no GameManager exists.
        int teamId = GameManager.Instance != null ? GameManager.Instance.selectedTeamId : 1;

        if (DataLoader.Instance == null)
        {
            Debug.LogError("DataLoader.Instance is missing.");
            return;
        }

        teamPlayers.Clear();
        teamPlayers.AddRange(DataLoader.Instance.GetTeamPlayers(teamId));

        // Returns before the hitter list and the lineup are rebuilt.
        if (teamPlayers.Count == 0)
        {
            Debug.LogError("No player data found for team " + teamId + ".");
            return;
        }

        allHitters.Clear();
        allHitters.AddRange(
            teamPlayers
                .Where(p => !IsPitcher(p))
                .OrderByDescending(p => p.GetOverallRating())
        );

        lineupData = new TeamLineupData(teamId);
        CreateDefaultLineup();
        RefreshAll();
    }

    /// <summary>
    /// Handles a drop of a hitter onto a position. A starter dropped on an occupied position swaps
    /// positions with its occupant. A starter dropped on an empty position just moves there. A
    /// bench player dropped on an occupied position takes over that slot, keeping its batting
    /// order. A bench player dropped on an empty position is appended as the last batter. Unknown
    /// positions, unknown players and pitchers are ignored.
    /// </summary>
    public void AssignPlayerToPosition(int playerId, string targetPosition, bool refreshImmediately = true)
    {
        if (lineupData == null || !positions.Contains(targetPosition))
        {
            return;
        }

        PlayerData player = GetPlayer(playerId);

        if (player == null || IsPitcher(player))
        {
            return;
        }

        BatterLineupSlot sourceSlot = lineupData.batters.Find(x => x.playerId == playerId);
        BatterLineupSlot targetSlot = lineupData.batters.Find(x => x.position == targetPosition);

        // Swap case, for example a player at SS dropped on 2B: the SS slot becomes 2B and the
        // former 2B slot becomes SS, and each player keeps their batting order.
        if (sourceSlot != null && targetSlot != null && sourceSlot != targetSlot)
        {
            string oldPosition = sourceSlot.position;

            sourceSlot.position = targetPosition;
            targetSlot.position = oldPosition;
        }
        else if (sourceSlot != null)
        {
            sourceSlot.position = targetPosition;
        }
        else if (targetSlot != null)
        {
            targetSlot.playerId = playerId;
        }
        else
        {
            int nextOrder = GetNextBattingOrder();
            lineupData.SetBatter(nextOrder, playerId, targetPosition);
        }

        // Keeps orders contiguous after an append, which uses the maximum order plus one.
        NormalizeBattingOrders();

        // Callers that make several assignments can pass false and refresh once at the end.
        if (refreshImmediately)
        {
            RefreshAll();
        }
    }

    public void RefreshAfterPositionDrop()
    {
        RefreshAll();
    }

    /// <summary>
    /// Derives batting order from where the starter rows currently sit on screen: the row with the
    /// highest world y becomes batter 1. Only rows flagged as starters are considered, and rows
    /// whose player has no lineup slot are skipped before renumbering.
    /// </summary>
    public void ReorderStarterRowsByCurrentPosition()
    {
        if (lineupData == null || lineupContent == null)
        {
            return;
        }

        List<LineupRowDragHandler> starterRows = lineupContent
            .GetComponentsInChildren<LineupRowDragHandler>()
            .Where(x => x.IsStarter)
            .OrderByDescending(x => x.transform.position.y)
            .ToList();

        for (int i = 0; i < starterRows.Count; i++)
        {
            BatterLineupSlot slot = lineupData.batters.Find(x => x.playerId == starterRows[i].PlayerId);

            if (slot != null)
            {
                slot.battingOrder = i + 1;
            }
        }

        NormalizeBattingOrders();
        RefreshAll();
    }

    /// <summary>
    /// Fills positions in the order of the positions array. With fewer than nine hitters some
    /// positions stay empty, but the orders handed out stay contiguous because order only advances
    /// on a hit.
    /// </summary>
    void CreateDefaultLineup()
    {
        lineupData.batters.Clear();

        HashSet<int> used = new HashSet<int>();
        int order = 1;

        foreach (string pos in positions)
        {
            PlayerData best = FindBestPlayer(pos, used);

            if (best != null)
            {
                used.Add(best.id);
                lineupData.SetBatter(order, best.id, pos);
                order++;
            }
        }
    }

    /// <summary>
    /// Tries three tiers, each taking the highest-rated unused hitter: first by primary position,
    /// then by listed alternate position, then any unused hitter. It returns null only when every
    /// hitter is already used.
    /// </summary>
    PlayerData FindBestPlayer(string pos, HashSet<int> used)
    {
        PlayerData main = allHitters.FirstOrDefault(p => !used.Contains(p.id) && p.position == pos);

        if (main != null)
        {
            return main;
        }

        PlayerData alt = allHitters.FirstOrDefault(p => !used.Contains(p.id) && p.alt_positions != null && p.alt_positions.Contains(pos));

        if (alt != null)
        {
            return alt;
        }

        return allHitters.FirstOrDefault(p => !used.Contains(p.id));
    }

    /// <summary>
    /// Slots are cleared first so positions without a batter show "-" before the assigned ones are
    /// filled in.
    /// </summary>
    void RefreshAll()
    {
        ClearPositionSlots();
        RefreshPositionSlots();
        RefreshHitterRows();
        RefreshPitcherSlot();
    }

    /// <summary>
    /// A slot whose player id is no longer on the team shows "-" with zero ability.
    /// </summary>
    void RefreshPositionSlots()
    {
        foreach (BatterLineupSlot slot in lineupData.batters)
        {
            PlayerData player = GetPlayer(slot.playerId);
            GameObject slotObj = GetSlotObject(slot.position);

            SetPositionSlot(slotObj, slot.position, player != null ? player.name : "-", GetPositionAbility(player, slot.position));
        }
    }

    /// <summary>
    /// Destroy is deferred until the end of the frame, so the old rows still exist while the new
    /// ones are added.
    /// </summary>
    void RefreshHitterRows()
    {
        if (lineupContent == null || lineupRowPrefab == null)
        {
            Debug.LogError("lineupContent or lineupRowPrefab is not assigned.");
            return;
        }

        foreach (Transform child in lineupContent)
        {
            Destroy(child.gameObject);
        }

        foreach (BatterLineupSlot slot in lineupData.batters.OrderBy(x => x.battingOrder))
        {
            PlayerData player = GetPlayer(slot.playerId);

            if (player != null)
            {
                CreateHitterRow(player, slot, true);
            }
        }

        // The bench is every hitter with no lineup slot, by overall rating, highest first.
        foreach (PlayerData player in allHitters.Where(p => lineupData.batters.All(s => s.playerId != p.id)).OrderByDescending(p => p.GetOverallRating()))
        {
            CreateHitterRow(player, null, false);
        }
    }

    /// <summary>
    /// Builds one row. Starters show their lineup position and order, and bench players show their
    /// own primary position and "-". Ability is rated for the position shown. Rows use LineupRowUI
    /// when the prefab has it, otherwise they fill child texts found by name.
    /// </summary>
    void CreateHitterRow(PlayerData hitter, BatterLineupSlot starterSlot, bool isStarter)
    {
        GameObject row = Instantiate(lineupRowPrefab, lineupContent);

        string position = isStarter ? starterSlot.position : hitter.position;
        float ability = GetPositionAbility(hitter, position);
        LineupRowUI rowUi = row.GetComponent<LineupRowUI>();

        if (rowUi != null)
        {
            // Bench rows pass order 0 and then have their order text overwritten with "-".
            rowUi.SetData(isStarter ? starterSlot.battingOrder : 0, hitter, position, ability);

            if (!isStarter && rowUi.orderText != null)
            {
                rowUi.orderText.text = "-";
            }
        }
        else
        {
            SetRowText(row.transform, "ordertext", isStarter ? starterSlot.battingOrder.ToString() : "-");
            SetRowText(row.transform, "nametext", "#" + hitter.number + " " + hitter.name);
            SetRowText(row.transform, "postext", position);
            SetRowText(row.transform, "positiontext", position);
            SetRowText(row.transform, "abilitytext", ability.ToString("0.0"));
        }

        SetAbilityDots(row, ability);
        ConfigureEllipsis(row.transform);
        TeamManagementTheme.StyleLineupRow(row, isStarter);

        LineupRowDragHandler drag = row.GetComponent<LineupRowDragHandler>();

        if (drag == null)
        {
            drag = row.AddComponent<LineupRowDragHandler>();
        }

        drag.Setup(this, hitter.id, isStarter);

        LayoutElement rowLayout = row.GetComponent<LayoutElement>();

        if (rowLayout == null)
        {
            rowLayout = row.AddComponent<LayoutElement>();
        }

        // Fixed min and preferred height; the layout group controls child height, so every row
        // gets exactly this height.
        rowLayout.minHeight = lineupRowHeight;
        rowLayout.preferredHeight = lineupRowHeight;
        rowLayout.flexibleHeight = 0f;
    }

    /// <summary>
    /// For each field position with an assigned slot, it attaches a drop handler once and makes
    /// sure the slot has text and visuals to show. The pitcher slot gets no drop handler.
    /// </summary>
    void SetupPositionDropHandlers()
    {
        foreach (string position in positions)
        {
            GameObject slotObj = GetSlotObject(position);

            if (slotObj == null)
            {
                continue;
            }

            PositionSlotDropHandler drop = slotObj.GetComponent<PositionSlotDropHandler>();

            if (drop == null)
            {
                drop = slotObj.AddComponent<PositionSlotDropHandler>();
            }

            drop.Setup(this, position);
            EnsurePositionSlotVisual(slotObj, position);
        }
    }

    /// <summary>
    /// Zero padding and spacing, with childControlHeight on and force-expand off, let each row's
    /// LayoutElement decide its height. The content size fitter then grows the content to the rows'
    /// total height, so the parent ScrollRect can scroll vertically.
    /// </summary>
    void SetupScrollView()
    {
        if (lineupContent == null)
        {
            return;
        }

        VerticalLayoutGroup layout = lineupContent.GetComponent<VerticalLayoutGroup>();

        if (layout != null)
        {
            layout.padding = new RectOffset(0, 0, 0, 0);
            layout.spacing = 0f;
            layout.childControlHeight = true;
            layout.childForceExpandHeight = false;
        }

        ContentSizeFitter fitter = lineupContent.GetComponent<ContentSizeFitter>();

        if (fitter == null)
        {
            fitter = lineupContent.gameObject.AddComponent<ContentSizeFitter>();
        }

        fitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
        fitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;

        ScrollRect scrollRect = lineupContent.GetComponentInParent<ScrollRect>();

        if (scrollRect == null)
        {
            return;
        }

        scrollRect.vertical = true;
        scrollRect.horizontal = false;
        scrollRect.scrollSensitivity = 18f;
    }

    /// <summary>
    /// Creates the position and name texts only when neither accepted child name exists. They start
    /// at zero size, and ConfigurePositionSlotTextLayout then sizes them.
    /// </summary>
    void EnsurePositionSlotVisual(GameObject slotObj, string position)
    {
        if (slotObj == null)
        {
            return;
        }

        Transform visualRoot = GetOrCreatePositionSlotVisual(slotObj);

        if (FindText(visualRoot, "postext") == null && FindText(visualRoot, "pos") == null)
        {
            CreateSlotText(visualRoot, "postext", position, 15f, TextAlignmentOptions.MidlineLeft, Vector2.zero, Vector2.zero);
        }

        if (FindText(visualRoot, "nametext") == null && FindText(visualRoot, "name") == null)
        {
            CreateSlotText(visualRoot, "nametext", "-", 16f, TextAlignmentOptions.MidlineLeft, Vector2.zero, Vector2.zero);
        }

        ConfigurePositionSlotTextLayout(visualRoot.gameObject);
        RemoveNameBackground(visualRoot);
        EnsureAbilityDotImages(visualRoot.gameObject);
        TeamManagementTheme.StylePositionSlot(visualRoot.gameObject);
    }

    /// <summary>
    /// Reuses a child named "PositionSlotVisual" if present. Without a prefab, the slot object
    /// itself serves as the visual root. A new visual is stretched to fill the slot.
    /// </summary>
    Transform GetOrCreatePositionSlotVisual(GameObject slotObj)
    {
        Transform existing = slotObj.transform.Find("PositionSlotVisual");

        if (existing != null)
        {
            return existing;
        }

        if (positionSlotPrefab == null)
        {
            return slotObj.transform;
        }

        GameObject visual = Instantiate(positionSlotPrefab, slotObj.transform);
        visual.name = "PositionSlotVisual";

        RectTransform rect = visual.GetComponent<RectTransform>();

        if (rect != null)
        {
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.offsetMin = Vector2.zero;
            rect.offsetMax = Vector2.zero;
            rect.localScale = Vector3.one;
        }

        CanvasGroup group = visual.GetComponent<CanvasGroup>();

        if (group == null)
        {
            group = visual.AddComponent<CanvasGroup>();
        }

        // The visual does not take pointer raycasts itself; the drop handler lives on the slot
        // object, not on this child.
        group.blocksRaycasts = false;
        group.interactable = false;

        return visual.transform;
    }

    /// <summary>
    /// Display only: the highest-rated pitcher on the team, rated for "P". Pitchers never enter
    /// lineupData.
    /// </summary>
    void RefreshPitcherSlot()
    {
        PlayerData bestPitcher = teamPlayers
            .Where(IsPitcher)
            .OrderByDescending(p => p.GetOverallRating())
            .FirstOrDefault();

        SetPositionSlot(pitcherSlot, "P", bestPitcher != null ? bestPitcher.name : "-", GetPositionAbility(bestPitcher, "P"));
    }

    /// <summary>
    /// A PositionSlotUI component, when present, takes over all display. Otherwise texts and dots
    /// are found by child name under the visual root.
    /// </summary>
    void SetPositionSlot(GameObject slotObj, string position, string playerName, float ability)
    {
        if (slotObj == null)
        {
            return;
        }

        PositionSlotUI slotUi = slotObj.GetComponent<PositionSlotUI>();

        if (slotUi != null)
        {
            slotUi.SetData(position, playerName, ability);
            return;
        }

        Transform visualRoot = GetOrCreatePositionSlotVisual(slotObj);

        SetTextByNames(visualRoot, position, "postext", "pos");
        SetTextByNames(visualRoot, playerName, "nametext", "name");
        ConfigurePositionSlotTextLayout(visualRoot.gameObject);
        RemoveNameBackground(visualRoot);
        SetAbilityDots(visualRoot.gameObject, ability);
        ConfigureEllipsis(visualRoot);
        TeamManagementTheme.StylePositionSlot(visualRoot.gameObject);
    }

    /// <summary>
    /// Walks up from the name text's parent toward visualRoot and makes the first non-dot Image
    /// fully transparent and not raycastable. Only that one image is changed, and the walk stops at
    /// visualRoot.
    /// </summary>
    void RemoveNameBackground(Transform visualRoot)
    {
        TMP_Text nameText = FindText(visualRoot, "nametext");

        if (nameText == null)
        {
            nameText = FindText(visualRoot, "name");
        }

        if (nameText == null)
        {
            return;
        }

        Transform current = nameText.transform.parent;

        while (current != null && current != visualRoot.parent)
        {
            Image image = current.GetComponent<Image>();

            if (image != null && !IsAbilityDot(image))
            {
                Color hidden = image.color;
                hidden.a = 0f;
                image.color = hidden;
                image.raycastTarget = false;
                return;
            }

            if (current == visualRoot)
            {
                break;
            }

            current = current.parent;
        }
    }

    /// <summary>
    /// Left-aligns both texts at vertical center. The position text sits at x=8 and is 38 wide; the
    /// name text starts at x=48. With the fallback width 206, the name is 148 wide and ends at
    /// x=196. With height 54, both texts are 44 tall.
    /// </summary>
    void ConfigurePositionSlotTextLayout(GameObject slotObj)
    {
        RectTransform rootRect = slotObj.GetComponent<RectTransform>();
        // A width of 1 or less usually means the layout has not run yet, so a fixed fallback is
        // used.
        float slotWidth = rootRect != null && rootRect.rect.width > 1f ? rootRect.rect.width : 206f;
        float slotHeight = rootRect != null && rootRect.rect.height > 1f ? rootRect.rect.height : lineupRowHeight;

        TMP_Text positionText = FindText(slotObj.transform, "postext");

        if (positionText == null)
        {
            positionText = FindText(slotObj.transform, "pos");
        }

        if (positionText != null)
        {
            ConfigureTextOverflow(positionText);
            positionText.fontSize = 15f;
            positionText.alignment = TextAlignmentOptions.MidlineLeft;
            SetTextRect(
                positionText.rectTransform,
                new Vector2(0f, 0.5f),
                new Vector2(0f, 0.5f),
                new Vector2(0f, 0.5f),
                new Vector2(8f, 0f),
                new Vector2(38f, Mathf.Max(20f, slotHeight - 10f))
            );
        }

        TMP_Text nameText = FindText(slotObj.transform, "nametext");

        if (nameText == null)
        {
            nameText = FindText(slotObj.transform, "name");
        }

        if (nameText != null)
        {
            ConfigureTextOverflow(nameText);
            nameText.fontSize = 16f;
            nameText.alignment = TextAlignmentOptions.MidlineLeft;
            SetTextRect(
                nameText.rectTransform,
                new Vector2(0f, 0.5f),
                new Vector2(0f, 0.5f),
                new Vector2(0f, 0.5f),
                new Vector2(48f, 0f),
                new Vector2(Mathf.Max(72f, slotWidth - 58f), Mathf.Max(20f, slotHeight - 10f))
            );
        }
    }

    void SetTextRect(RectTransform rect, Vector2 anchorMin, Vector2 anchorMax, Vector2 pivot, Vector2 anchoredPosition, Vector2 sizeDelta)
    {
        rect.anchorMin = anchorMin;
        rect.anchorMax = anchorMax;
        rect.pivot = pivot;
        rect.anchoredPosition = anchoredPosition;
        rect.sizeDelta = sizeDelta;
    }

    /// <summary>
    /// Fills up to five dot images in child order, each taking the share of ability still left
    /// over. For example, at 3.5 the first three are full, the fourth is half filled and the fifth
    /// is empty and drawn dark. Other images are skipped.
    /// </summary>
    void SetAbilityDots(GameObject root, float ability)
    {
        Image[] images = root.GetComponentsInChildren<Image>(true);
        int filledIndex = 0;

        foreach (Image img in images)
        {
            if (!IsAbilityDot(img))
            {
                continue;
            }

            img.gameObject.SetActive(true);
            img.type = Image.Type.Filled;
            img.fillMethod = Image.FillMethod.Radial360;
            img.fillOrigin = 0;
            img.fillClockwise = true;
            // fillAmount above zero turns the dot green; an empty dot is near black.
            img.fillAmount = Mathf.Clamp01(ability - filledIndex);
            img.color = img.fillAmount > 0f
                ? new Color32(70, 211, 105, 255)
                : new Color32(25, 25, 25, 255);

            filledIndex++;

            if (filledIndex >= 5)
            {
                break;
            }
        }
    }

    /// <summary>
    /// A dot is any image whose object name contains "abilitydot" in any case, or whose parent
    /// object has exactly the fixed name below.
    /// </summary>
    bool IsAbilityDot(Image img)
    {
        if (img.gameObject.name.ToLowerInvariant().Contains("abilitydot"))
        {
            return true;
        }

        Transform parent = img.transform.parent;
        return parent != null && parent.gameObject.name == "수행능력";
    }

void EnsureAbilityDotImages(GameObject slotObj)
{
    Image[] images = slotObj.GetComponentsInChildren<Image>(true);

    bool hasAbilityDot = images.Any(img => IsAbilityDot(img));
}

    /// <summary>
    /// Text created here is centered on its parent with the given size. It does not wrap, it
    /// truncates with an ellipsis, and it ignores raycasts so drops still reach the slot.
    /// </summary>
    TMP_Text CreateSlotText(Transform parent, string objectName, string value, float fontSize, TextAlignmentOptions alignment, Vector2 anchoredPosition, Vector2 sizeDelta)
    {
        GameObject textObj = new GameObject(objectName);
        textObj.transform.SetParent(parent, false);

        TextMeshProUGUI text = textObj.AddComponent<TextMeshProUGUI>();

        if (runtimeTextFont != null)
        {
            text.font = runtimeTextFont;
        }

        text.text = value;
        text.fontSize = fontSize;
        text.color = Color.white;
        text.alignment = alignment;
        text.textWrappingMode = TextWrappingModes.NoWrap;
        text.overflowMode = TextOverflowModes.Ellipsis;
        text.raycastTarget = false;

        RectTransform rect = text.GetComponent<RectTransform>();
        rect.anchorMin = new Vector2(0.5f, 0.5f);
        rect.anchorMax = new Vector2(0.5f, 0.5f);
        rect.pivot = new Vector2(0.5f, 0.5f);
        rect.anchoredPosition = anchoredPosition;
        rect.sizeDelta = sizeDelta;

        return text;
    }

    /// <summary>
    /// Prefers a matching font found in the row prefab. Failing that, it searches all text in the
    /// scene, inactive objects included, for a font whose name contains the fixed marker.
    /// </summary>
    void CacheRuntimeTextFont()
    {
        runtimeTextFont = FindFontFromPrefab(lineupRowPrefab);

        if (runtimeTextFont != null)
        {
            return;
        }

        TMP_Text[] texts = FindObjectsByType<TMP_Text>(FindObjectsInactive.Include, FindObjectsSortMode.None);

        foreach (TMP_Text text in texts)
        {
            if (text.font != null && text.font.name.Contains("NEXON"))
            {
                runtimeTextFont = text.font;
                return;
            }
        }
    }

    /// <summary>
    /// Prefers a font whose name contains the fixed marker, then the first text with any font; it
    /// returns null when the prefab has none.
    /// </summary>
    TMP_FontAsset FindFontFromPrefab(GameObject prefab)
    {
        if (prefab == null)
        {
            return null;
        }

        TMP_Text[] texts = prefab.GetComponentsInChildren<TMP_Text>(true);

        foreach (TMP_Text text in texts)
        {
            if (text.font != null && text.font.name.Contains("NEXON"))
            {
                return text.font;
            }
        }

        return texts.FirstOrDefault(text => text.font != null)?.font;
    }

    void SetRowText(Transform root, string targetName, string value)
    {
        TMP_Text text = FindText(root, targetName);

        if (text != null)
        {
            text.text = value;
            ConfigureTextOverflow(text);
        }
    }

    /// <summary>
    /// Tries the names in order and sets only the first match, so "postext" wins over "pos" when
    /// both exist.
    /// </summary>
    void SetTextByNames(Transform root, string value, params string[] targetNames)
    {
        foreach (string targetName in targetNames)
        {
            TMP_Text text = FindText(root, targetName);

            if (text != null)
            {
                text.text = value;
                ConfigureTextOverflow(text);
                return;
            }
        }
    }

    void ConfigureEllipsis(Transform root)
    {
        foreach (TMP_Text text in root.GetComponentsInChildren<TMP_Text>(true))
        {
            ConfigureTextOverflow(text);
        }
    }

    void ConfigureTextOverflow(TMP_Text text)
    {
        if (text == null)
        {
            return;
        }

        text.textWrappingMode = TextWrappingModes.NoWrap;
        text.overflowMode = TextOverflowModes.Ellipsis;
    }

    /// <summary>
    /// Matches the whole object name ignoring case, so "pos" does not match "postext". Inactive
    /// children are searched too, and the first match found wins.
    /// </summary>
    TMP_Text FindText(Transform root, string targetName)
    {
        TMP_Text[] texts = root.GetComponentsInChildren<TMP_Text>(true);

        foreach (TMP_Text text in texts)
        {
            if (text.gameObject.name.ToLowerInvariant() == targetName.ToLowerInvariant())
            {
                return text;
            }
        }

        return null;
    }

    /// <summary>
    /// Covers all nine field positions plus the pitcher slot.
    /// </summary>
    void ClearPositionSlots()
    {
        foreach (string pos in positions)
        {
            SetPositionSlot(GetSlotObject(pos), pos, "-", 0f);
        }

        SetPositionSlot(pitcherSlot, "P", "-", 0f);
    }

    /// <summary>
    /// Unknown codes return null, which SetPositionSlot and the setup code skip.
    /// </summary>
    GameObject GetSlotObject(string pos)
    {
        switch (pos)
        {
            case "C": return cSlot;
            case "1B": return firstBaseSlot;
            case "2B": return secondBaseSlot;
            case "3B": return thirdBaseSlot;
            case "SS": return shortStopSlot;
            case "LF": return leftFieldSlot;
            case "CF": return centerFieldSlot;
            case "RF": return rightFieldSlot;
            case "DH": return dhSlot;
            case "P": return pitcherSlot;
        }

        return null;
    }

    /// <summary>
    /// Always larger than any existing order; NormalizeBattingOrders closes any gaps afterwards.
    /// </summary>
    int GetNextBattingOrder()
    {
        if (lineupData.batters.Count == 0)
        {
            return 1;
        }

        return lineupData.batters.Max(x => x.battingOrder) + 1;
    }

    /// <summary>
    /// Renumbers 1..n and keeps the relative order, for example 2, 5, 9 becomes 1, 2, 3. OrderBy is
    /// stable, so tied orders keep their list order.
    /// </summary>
    void NormalizeBattingOrders()
    {
        List<BatterLineupSlot> ordered = lineupData.batters.OrderBy(x => x.battingOrder).ToList();

        for (int i = 0; i < ordered.Count; i++)
        {
            ordered[i].battingOrder = i + 1;
        }
    }

    PlayerData GetPlayer(int id)
    {
        return teamPlayers.Find(p => p.id == id);
    }

    /// <summary>
    /// Pitchers are recognised only by the primary position codes SP, RP and CP.
    /// </summary>
    bool IsPitcher(PlayerData player)
    {
        return player != null && (player.position == "SP" || player.position == "RP" || player.position == "CP");
    }

    /// <summary>
    /// A null player rates 0 dots.
    /// </summary>
    float GetPositionAbility(PlayerData player, string position)
    {
        if (player == null)
        {
            return 0f;
        }

        float overall = GetPositionOverall(player, position);
        return GetAbilityDots(overall);
    }

    /// <summary>
    /// Each position averages its own set of stats, with equal weight. A player without stats rates
    /// 0, and an unlisted position falls back to the player's overall rating.
    /// </summary>
    float GetPositionOverall(PlayerData player, string position)
    {
        PlayerStats stats = player.stats;

        if (stats == null)
        {
            return 0f;
        }

        switch (position)
        {
            case "P":
                return Average(
                    stats.control,
                    stats.stuff,
                    stats.breaking,
                    stats.pickoff,
                    stats.focus,
                    stats.competitiveness,
                    stats.gameManagement,
                    stats.stamina,
                    stats.arm
                );

            case "C":
                return Average(
                    stats.catching,
                    stats.throwing,
                    stats.defense,
                    stats.arm,
                    stats.reflexes,
                    stats.focus,
                    stats.judgement,
                    stats.gameManagement
                );

            case "1B":
                return Average(
                    stats.defense,
                    stats.catching,
                    stats.throwing,
                    stats.reflexes,
                    stats.focus,
                    stats.power
                );

            case "2B":
                return Average(
                    stats.defense,
                    stats.throwing,
                    stats.reflexes,
                    stats.agility,
                    stats.speed,
                    stats.judgement
                );

            case "3B":
                return Average(
                    stats.defense,
                    stats.throwing,
                    stats.arm,
                    stats.reflexes,
                    stats.agility,
                    stats.focus
                );

            case "SS":
                return Average(
                    stats.defense,
                    stats.throwing,
                    stats.arm,
                    stats.reflexes,
                    stats.agility,
                    stats.speed,
                    stats.judgement
                );

            case "LF":
            case "CF":
            case "RF":
                return Average(
                    stats.defense,
                    stats.throwing,
                    stats.arm,
                    stats.speed,
                    stats.reflexes,
                    stats.agility
                );

            case "DH":
                return Average(
                    stats.contact,
                    stats.power,
                    stats.eye,
                    stats.bunt,
                    stats.focus,
                    stats.judgement,
                    stats.clutch,
                    stats.competitiveness,
                    stats.speed
                );
        }

        return player.GetOverallRating();
    }

    /// <summary>
    /// Sums as an integer and divides as a float, so 70, 80 and 91 give 80.33.
    /// </summary>
    float Average(params int[] values)
    {
        if (values == null || values.Length == 0)
        {
            return 0f;
        }

        int sum = 0;

        foreach (int value in values)
        {
            sum += value;
        }

        return (float)sum / values.Length;
    }

    /// <summary>
    /// Maps an average to half-dot steps. For example, 82 gives 3.5, 75 gives 3 and 45 gives 0.5.
    /// Any value of 0 or below gives 0, so a player with no stats shows no dots.
    /// </summary>
    float GetAbilityDots(float overall)
    {
        if (overall <= 0f)
        {
            return 0f;
        }

        if (overall >= 95f)
        {
            return 5f;
        }

        if (overall >= 90f)
        {
            return 4.5f;
        }

        if (overall >= 85f)
        {
            return 4f;
        }

        if (overall >= 80f)
        {
            return 3.5f;
        }

        if (overall >= 70f)
        {
            return 3f;
        }

        if (overall >= 65f)
        {
            return 2.5f;
        }

        if (overall >= 60f)
        {
            return 2f;
        }

        if (overall >= 55f)
        {
            return 1.5f;
        }

        if (overall >= 50f)
        {
            return 1f;
        }

        return 0.5f;
    }
}
