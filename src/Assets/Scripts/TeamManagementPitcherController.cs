/*
 * Rebuilds the pitcher page of the team-management screen each time LoadPitchers runs. It clears
 * the panel, builds a vertical layout with a five-column starter grid and a scrolling bullpen
 * list, and fills both from the selected team's pitchers. Pitchers are ranked by an overall score,
 * the mean of nine pitching stats, which also drives the ERA text and the ability dots in each
 * slot. Slot prefab children are found by object name or by shape, and a child that can't be found
 * is skipped without any report. TeamManagementTheme styles the panel, headers and slots, and it
 * runs after the data is filled, so its sizes take effect.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TeamManagementPitcherController : MonoBehaviour
{
    /// <summary>
    /// Prefab cloned once per rotation slot. SetStarterSlot matches its children by name, and
    /// GetAbilityImages and SetStamina match them by shape.
    /// </summary>
    public GameObject spSlotPrefab;
    public GameObject rpSlotPrefab;
/// <summary>
/// Grid and scroll-content transforms created by BuildLayout. They are null until LoadPitchers has
/// run and are replaced on every call.
/// </summary>
private Transform starterContent;
    private Transform bullpenContent;

    /// <summary>
    /// Entry point, and it must run before the content fields are used. It falls back to team 1
    /// when GameManager.Instance is absent, but it logs an error and stops before touching the
    /// layout when DataLoader is missing.
    /// </summary>
    public void LoadPitchers()
    {
        int teamId = GameManager.Instance != null ? GameManager.Instance.selectedTeamId : 1;
        if (DataLoader.Instance == null)
        {
            Debug.LogError("DataLoader.Instance is missing.");
            return;
        }

        // BuildLayout must run before the slots are filled because it replaces starterContent and
        // bullpenContent, which the loops below write into.
        BuildLayout();
        // Sorted once by overall, highest first, and both the rotation and the bullpen keep this
        // order.
        List<PlayerData> allPitchers = DataLoader.Instance.GetTeamPlayers(teamId)
            .Where(p => p.IsPitcher())
            .OrderByDescending(GetPitcherOverall)
            .ToList();

        foreach (Transform child in starterContent)
        {
            Destroy(child.gameObject);
        }

        foreach (Transform child in bullpenContent)
        {
            Destroy(child.gameObject);
        }

        // Rotation rule: "SP" pitchers come first and any other pitchers after them, each group in
        // overall order, and the list is cut to five. For example, with three SPs the two best
        // non-SP pitchers take slots 4 and 5.
        List<PlayerData> starters = allPitchers
            .Where(p => p.position == "SP")
            .Concat(allPitchers.Where(p => p.position != "SP"))
            .Take(5)
            .ToList();

        // There are always five starter slots. When the team has fewer than five pitchers, the
        // remaining slots get a null pitcher and show "-" placeholders.
        for (int i = 0; i < 5; i++)
        {
            PlayerData starter = i < starters.Count ? starters[i] : null;
            GameObject slot = Instantiate(spSlotPrefab, starterContent);
            SetStarterSlot(slot, i + 1, starter);
        }

        // Every pitcher not picked for the rotation goes to the bullpen, still in overall order.
        IEnumerable<PlayerData> relievers = allPitchers.Where(p => !starters.Contains(p));
        foreach (PlayerData reliever in relievers)
        {
            GameObject slot = Instantiate(rpSlotPrefab, bullpenContent);
            SetRelieverSlot(slot, reliever);
        }
    }

    /// <summary>
    /// Tears down and rebuilds the panel's whole hierarchy: a header, the fixed-height starter
    /// grid, another header, then a bullpen list that takes the remaining height. Unity's Destroy
    /// is deferred to the end of the frame, so the old children still exist while the new ones are
    /// added.
    /// </summary>
    private void BuildLayout()
    {
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }

        TeamManagementTheme.StylePitcherPanel(gameObject);

        if (gameObject.GetComponent<RectTransform>() == null)
        {
            gameObject.AddComponent<RectTransform>();
        }

        // An existing group is reused so repeated loads don't stack components, and its settings
        // are reapplied each time. Children fill the width and keep their preferred heights, which
        // leaves the bullpen's flexible height to absorb the rest.
        VerticalLayoutGroup rootLayout = gameObject.GetComponent<VerticalLayoutGroup>();
        if (rootLayout == null)
        {
            rootLayout = gameObject.AddComponent<VerticalLayoutGroup>();
        }
        rootLayout.padding = new RectOffset(28, 28, 24, 28);
        rootLayout.spacing = 10;
        rootLayout.childControlWidth = true;
        rootLayout.childControlHeight = true;
        rootLayout.childForceExpandWidth = true;
        rootLayout.childForceExpandHeight = false;

        TeamManagementTheme.CreateSectionHeader(transform, "선발 로테이션");
        // A height of 144 leaves room for one 128-high row of starter cells.
        starterContent = CreateSection("StartingPitchers", 144f);

        TeamManagementTheme.CreateSectionHeader(transform, "불펜");
        bullpenContent = CreateScrollSection("BullpenPitchers");
    }

    /// <summary>
    /// Builds a non-scrolling grid section of five fixed columns of 288 by 128 cells with 12 units
    /// between columns. A full row therefore needs 5*288 + 4*12 = 1488 units of width.
    /// </summary>
    private Transform CreateSection(string objectName, float preferredHeight)
    {
        GameObject section = new GameObject(objectName);
        section.transform.SetParent(transform, false);
        RectTransform rect = section.AddComponent<RectTransform>();
        rect.anchorMin = new Vector2(0f, 1f);
        rect.anchorMax = new Vector2(1f, 1f);

        LayoutElement sectionLayout = section.AddComponent<LayoutElement>();
        sectionLayout.preferredHeight = preferredHeight;
        sectionLayout.flexibleHeight = 0f;

        GridLayoutGroup grid = section.AddComponent<GridLayoutGroup>();
        grid.cellSize = new Vector2(288, 128);
        grid.spacing = new Vector2(12, 0);
        grid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
        grid.constraintCount = 5;
        grid.childAlignment = TextAnchor.MiddleCenter;
        return section.transform;
    }

    /// <summary>
    /// Builds a vertical ScrollRect and returns its Content transform, where reliever rows are
    /// added. The root flexes to fill the leftover height, and the Viewport's Mask clips rows to it
    /// using a fully transparent image that is also hidden as the mask graphic.
    /// </summary>
    private Transform CreateScrollSection(string objectName)
    {
        GameObject root = new GameObject(objectName);
        root.transform.SetParent(transform, false);
        RectTransform rootRect = root.AddComponent<RectTransform>();
        rootRect.anchorMin = Vector2.zero;
        rootRect.anchorMax = Vector2.one;
        LayoutElement rootElement = root.AddComponent<LayoutElement>();
        rootElement.flexibleHeight = 1f;
        Image rootImage = root.AddComponent<Image>();
        rootImage.color = new Color32(14, 20, 30, 210);
        Outline rootOutline = root.AddComponent<Outline>();
        rootOutline.effectColor = new Color32(70, 88, 110, 150);
        rootOutline.effectDistance = new Vector2(1f, -1f);
        ScrollRect scrollRect = root.AddComponent<ScrollRect>();
        scrollRect.horizontal = false;
        scrollRect.vertical = true;
        scrollRect.scrollSensitivity = 18f;

        GameObject viewport = new GameObject("Viewport");
        viewport.transform.SetParent(root.transform, false);
        RectTransform viewportRect = viewport.AddComponent<RectTransform>();
        viewportRect.anchorMin = Vector2.zero;
        viewportRect.anchorMax = Vector2.one;
        viewportRect.offsetMin = Vector2.zero;
        viewportRect.offsetMax = Vector2.zero;
        Image viewportImage = viewport.AddComponent<Image>();
        viewportImage.color = new Color(0f, 0f, 0f, 0f);
        viewport.AddComponent<Mask>().showMaskGraphic = false;

        GameObject content = new GameObject("Content");
        content.transform.SetParent(viewport.transform, false);
        RectTransform contentRect = content.AddComponent<RectTransform>();
        // Content is anchored to the top edge with a top-left pivot so it grows downward from the
        // top of the viewport.
        contentRect.anchorMin = new Vector2(0f, 1f);
        contentRect.anchorMax = new Vector2(1f, 1f);
        contentRect.pivot = new Vector2(0f, 1f);
        contentRect.offsetMin = Vector2.zero;
        contentRect.offsetMax = Vector2.zero;

        VerticalLayoutGroup layout = content.AddComponent<VerticalLayoutGroup>();
        layout.padding = new RectOffset(0, 0, 0, 0);
        layout.spacing = 2f;
        layout.childControlWidth = true;
        layout.childControlHeight = true;
        layout.childForceExpandWidth = true;
        layout.childForceExpandHeight = false;

        // The fitter sets Content's height to the preferred height of the stacked rows. Once that
        // exceeds the viewport, the list becomes scrollable.
        ContentSizeFitter fitter = content.AddComponent<ContentSizeFitter>();
        fitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;

        scrollRect.viewport = viewportRect;
        scrollRect.content = contentRect;
        return content.transform;
    }

    /// <summary>
    /// Fills one rotation slot, where order is the 1-based slot number. A null pitcher yields "-"
    /// texts, zero dots and an empty stamina bar.
    /// </summary>
    private void SetStarterSlot(GameObject slot, int order, PlayerData pitcher)
    {
        LayoutElement layout = slot.GetComponent<LayoutElement>();
        if (layout == null)
        {
            layout = slot.AddComponent<LayoutElement>();
        }
        // These sizes match the grid cell. StyleStarterSlot runs last, sets them again and adds a
        // minimum height.
        layout.preferredHeight = 128;
        layout.preferredWidth = 288;

        SetText(slot.transform, "name", pitcher != null ? $"{order}. {pitcher.name}" : $"{order}. -");
        SetText(slot.transform, "era", pitcher != null ? GetEraText(pitcher) : "-");
        SetAbilityImages(slot, pitcher != null ? GetAbilityDots(GetPitcherOverall(pitcher)) : 0f);
        SetStamina(slot, pitcher != null ? pitcher.stats.stamina : 0);
        ConfigureTexts(slot);
        TeamManagementTheme.StyleStarterSlot(slot);
    }

    /// <summary>
    /// Fills one bullpen row and, unlike SetStarterSlot, reads the pitcher without a null check.
    /// The 44 height set here is replaced by 46 when StyleRelieverSlot runs at the end.
    /// </summary>
    private void SetRelieverSlot(GameObject slot, PlayerData pitcher)
    {
        LayoutElement layout = slot.GetComponent<LayoutElement>();
        if (layout == null)
        {
            layout = slot.AddComponent<LayoutElement>();
        }
        layout.preferredHeight = 44f;
        layout.flexibleHeight = 0f;

        SetText(slot.transform, "num (1)", pitcher.number.ToString());
        SetText(slot.transform, "name (1)", pitcher.name);
        SetText(slot.transform, "pos (1)", pitcher.position);
        SetText(slot.transform, "era (1)", GetEraText(pitcher));
        SetText(slot.transform, "innning (1)", "-");
        SetText(slot.transform, "stamina (1)", pitcher.stats.stamina.ToString());
        SetAbilityImages(slot, GetAbilityDots(GetPitcherOverall(pitcher)));
        ConfigureTexts(slot);
        TeamManagementTheme.StyleRelieverSlot(slot);
    }

    /// <summary>
    /// Writes into the first TMP text, inactive ones included, whose object name equals objectName
    /// exactly. If the prefab has no such child, the call does nothing.
    /// </summary>
    private void SetText(Transform root, string objectName, string value)
    {
        TMPro.TMP_Text[] texts = root.GetComponentsInChildren<TMPro.TMP_Text>(true);
        TMPro.TMP_Text text = texts.FirstOrDefault(t => t.gameObject.name == objectName);
        if (text == null) return;

        text.text = value;
        text.textWrappingMode = TMPro.TextWrappingModes.NoWrap;
        text.overflowMode = TMPro.TextOverflowModes.Ellipsis;
    }

    /// <summary>
    /// Applies no-wrap and ellipsis to every text in the slot, including the ones SetText never
    /// touched.
    /// </summary>
    private void ConfigureTexts(GameObject slot)
    {
        TMPro.TMP_Text[] texts = slot.GetComponentsInChildren<TMPro.TMP_Text>(true);
        foreach (TMPro.TMP_Text text in texts)
        {
            text.textWrappingMode = TMPro.TextWrappingModes.NoWrap;
            text.overflowMode = TMPro.TextOverflowModes.Ellipsis;
        }
    }

    /// <summary>
    /// Spreads a 0–5 dot value across the dot images, giving image i a fill of clamp(ability - i,
    /// 0, 1). For example, 3.5 gives three full dots, one half-filled dot and one empty gray dot,
    /// and any dot with some fill turns green.
    /// </summary>
    private void SetAbilityImages(GameObject slot, float ability)
    {
        Image[] abilityImages = GetAbilityImages(slot);

        for (int i = 0; i < abilityImages.Length; i++)
        {
            float fillAmount = Mathf.Clamp01(ability - i);
            abilityImages[i].type = Image.Type.Filled;
            abilityImages[i].fillMethod = Image.FillMethod.Radial360;
            abilityImages[i].fillAmount = fillAmount;
            abilityImages[i].color = fillAmount > 0f
                ? new Color32(70, 211, 105, 255)
                : new Color32(58, 58, 58, 255);
        }
    }

    /// <summary>
    /// An image counts as a dot when its parent's name contains the marker text or its own name
    /// contains "abilitydot". An image with no parent is tested on its own name only.
    /// </summary>
    private bool IsAbilityDotImage(Image image)
    {
        string parentName = image.transform.parent != null ? image.transform.parent.gameObject.name : "";
        string name = image.gameObject.name;
        return parentName.Contains("수행") || name.Contains("abilitydot");
    }

    /// <summary>
    /// Looks for up to five dot images by name first. Failing that, it takes the first horizontal
    /// layout group holding at least five images other than the group's own. It returns an empty
    /// array when neither matches, which leaves the dots untouched.
    /// </summary>
    private Image[] GetAbilityImages(GameObject slot)
    {
        Image[] directImages = slot.GetComponentsInChildren<Image>(true)
            .Where(IsAbilityDotImage)
            .Take(5)
            .ToArray();
        if (directImages.Length > 0) return directImages;

        HorizontalLayoutGroup[] horizontalGroups = slot.GetComponentsInChildren<HorizontalLayoutGroup>(true);
        for (int i = 0; i < horizontalGroups.Length; i++)
        {
            HorizontalLayoutGroup group = horizontalGroups[i];
            Image[] images = group.GetComponentsInChildren<Image>(true)
                .Where(image => image.gameObject != group.gameObject)
                .Take(5)
                .ToArray();
            if (images.Length >= 5) return images;
        }

        return new Image[0];
    }

    /// <summary>
    /// Finds the stamina bar by elimination. Among the slot's images that are not dots, sorted
    /// widest first by their current RectTransform width, it takes the first that is already Filled
    /// or has more green than red.
    /// </summary>
    private void SetStamina(GameObject slot, int stamina)
    {
        HashSet<Image> abilityImages = new HashSet<Image>(GetAbilityImages(slot));
        Image staminaBar = slot.GetComponentsInChildren<Image>(true)
            .Where(i => !abilityImages.Contains(i))
            .OrderByDescending(i =>
            {
                RectTransform r = i.GetComponent<RectTransform>();
                return r != null ? r.rect.width : 0f;
            })
            .FirstOrDefault(i => i.type == Image.Type.Filled || i.color.g > i.color.r);
        if (staminaBar == null) return;

        staminaBar.type = Image.Type.Filled;
        staminaBar.fillMethod = Image.FillMethod.Horizontal;
        staminaBar.fillAmount = Mathf.Clamp01(stamina / 100f);
        // Color bands are 75 and up green, 55–74 yellow, and below 55 red. For example, stamina 60
        // gives a 0.6 fill in yellow.
        staminaBar.color = stamina >= 75 ? new Color32(70, 211, 105, 255) : stamina >= 55 ? new Color32(238, 194, 75, 255) : new Color32(220, 85, 74, 255);
    }

    /// <summary>
    /// Derives a display ERA from overall: it runs linearly from 5.80 at overall 45 down to 1.90 at
    /// 95 and is clamped outside that range. For example, overall 70 gives t = 0.5 and "3.85".
    /// </summary>
    private string GetEraText(PlayerData pitcher)
    {
        float overall = GetPitcherOverall(pitcher);
        float era = Mathf.Lerp(5.80f, 1.90f, Mathf.Clamp01((overall - 45f) / 50f));
        return era.ToString("0.00");
    }

    /// <summary>
    /// Overall is the plain mean of nine stats, so it keeps their scale. It drives sorting, the ERA
    /// text and the dots.
    /// </summary>
    private float GetPitcherOverall(PlayerData p)
    {
        PlayerStats s = p.stats;
        return Average(s.control, s.stuff, s.breaking, s.pickoff, s.focus, s.competitiveness, s.gameManagement, s.stamina, s.arm);
    }

    /// <summary>
    /// The integer sum is divided as a float. Every call in this class passes nine values, so
    /// Length is never zero.
    /// </summary>
    private float Average(params int[] values)
    {
        int sum = 0;
        foreach (int v in values) sum += v;
        return (float)sum / values.Length;
    }

    /// <summary>
    /// Maps overall to dots in half steps from 0.5 to 5. The bands are 5 wide except 70–79, which
    /// all give 3, and everything from above 0 up to 49 gives 0.5. For example, 72 gives 3, 49
    /// gives 0.5, and 0 or below gives 0.
    /// </summary>
    private float GetAbilityDots(float overall)
    {
        if (overall <= 0f) return 0f;
        if (overall >= 95f) return 5f;
        if (overall >= 90f) return 4.5f;
        if (overall >= 85f) return 4f;
        if (overall >= 80f) return 3.5f;
        if (overall >= 70f) return 3f;
        if (overall >= 65f) return 2.5f;
        if (overall >= 60f) return 2f;
        if (overall >= 55f) return 1.5f;
        if (overall >= 50f) return 1f;
        return 0.5f;
    }
}
