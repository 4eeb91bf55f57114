// Lobby 씬: 메인 패널, 메뉴 버튼 아홉 개, 섹션 패널, 선수단, 선수 상세, 팀 관리(타자/투수)와 그 프리팹
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public static partial class Scenes
{
    /// <summary>
    /// Builds the lobby in code. It adds a LobbyController to a new canvas, then fills that
    /// controller's fields with the main panel, nine menu buttons, nine section panels and the
    /// roster, team management and player detail views. The controller is added first because every
    /// menu button and the roster need delegates or a reference from it. Creating a delegate such
    /// as lobby.ShowRoster on a null reference would throw.
    /// </summary>
    static void Lobby()
    {
        GameObject canvas = Canvas("Canvas");
        // Parent for the template objects (roster row, position ability slot, starter, reliever,
        // position and lineup slots) that the builders below hand to their controllers, kept apart
        // from the canvas.
        Transform prefabs = Prefabs();
        LobbyController lobby = canvas.AddComponent<LobbyController>();

        lobby.mainPanel = Panel(canvas.transform, "MainPanel", 0, 0, 1920, 1080);
        Place(Text(lobby.mainPanel.transform, "Title", "프런트 오피스").gameObject, -700, 480, 400, 60);
        Place(Button(lobby.mainPanel.transform, "GameStart", "경기 시작", lobby.OnGameStartButton).gameObject, 760, -480, 300, 72);

        // Taking x as the centre, the column at x -840 and 240 wide covers -960 to -720, flush
        // with the left edge of the 1920-wide main panel. The section panels at x 120 and 1600
        // wide cover -680 to 920, which leaves a 40-unit gap after the menu.
        Transform menu = List(canvas.transform, "Menu", -840, 0, 240, 900);
        // The nine calls run in a fixed order, so the child order inside the menu list follows
        // this sequence. Each result is stored on the controller field of its section, and
        // clicking it calls that section's Show method.
        lobby.rosterMenuButton = MenuButton(menu, "선수단", lobby.ShowRoster);
        lobby.teamManagementMenuButton = MenuButton(menu, "팀 관리", lobby.ShowTeamManagement);
        lobby.scoutMenuButton = MenuButton(menu, "스카우트", lobby.ShowScout);
        lobby.trainingMenuButton = MenuButton(menu, "훈련", lobby.ShowTraining);
        lobby.medicalMenuButton = MenuButton(menu, "의료", lobby.ShowMedical);
        lobby.recordsMenuButton = MenuButton(menu, "기록", lobby.ShowRecords);
        lobby.clubMenuButton = MenuButton(menu, "구단", lobby.ShowClub);
        lobby.coachesMenuButton = MenuButton(menu, "코치", lobby.ShowCoaches);
        lobby.settingsMenuButton = MenuButton(menu, "설정", lobby.ShowSettings);

        // All section panels share one rectangle (centre x 120, 1600 by 960) and, unlike the main
        // panel, are built with a final false argument. Only the roster and team management panels
        // get controllers here; the other seven stay empty.
        lobby.rosterPanel = Panel(canvas.transform, "RosterPanel", 120, 0, 1600, 960, false);
        // Roster stores the lobby on its controller, so this call must come after the
        // LobbyController is added.
        lobby.rosterUIController = Roster(lobby.rosterPanel, prefabs, lobby);
        lobby.teamManagementPanel = Panel(canvas.transform, "TeamManagementPanel", 120, 0, 1600, 960, false);
        // Only the batter controller is stored on the lobby; the tab controller built inside stays
        // reachable only as a component of the panel.
        lobby.teamManagementBatterController = TeamManagement(lobby.teamManagementPanel, prefabs);
        lobby.scoutPanel = Panel(canvas.transform, "ScoutPanel", 120, 0, 1600, 960, false);
        lobby.trainingPanel = Panel(canvas.transform, "TrainingPanel", 120, 0, 1600, 960, false);
        lobby.medicalPanel = Panel(canvas.transform, "MedicalPanel", 120, 0, 1600, 960, false);
        lobby.recordsPanel = Panel(canvas.transform, "RecordsPanel", 120, 0, 1600, 960, false);
        lobby.clubPanel = Panel(canvas.transform, "ClubPanel", 120, 0, 1600, 960, false);
        lobby.coachesPanel = Panel(canvas.transform, "CoachesPanel", 120, 0, 1600, 960, false);
        lobby.settingsPanel = Panel(canvas.transform, "SettingsPanel", 120, 0, 1600, 960, false);

        // The detail panel hangs from the canvas rather than the roster panel and is created last,
        // so it is the canvas's final child and, in Unity's UI draw order, renders above every
        // section panel.
        lobby.playerDetailUIController = PlayerDetail(canvas.transform, prefabs);
    }

    /// <summary>
    /// The label serves as both the object name and the visible text, and a click calls open.
    /// </summary>
    static MenuButtonUI MenuButton(Transform menu, string label, UnityEngine.Events.UnityAction open)
    {
        Button button = Button(menu, label, label, open);
        Place(button.gameObject, 0, 0, 240, 64);
        MenuButtonUI menuButton = button.gameObject.AddComponent<MenuButtonUI>();
        menuButton.background = button.image;
        // The bar is 6 wide at x -116, so it spans -119 to -113 inside a button spanning -120 to
        // 120, hugging the left edge with 1 unit to spare.
        menuButton.selectedBar = Panel(button.transform, "SelectedBar", -116, 0, 6, 64, false);
        // Passing true also searches inactive children. Index 0 assumes the text made by Button is
        // found first, ahead of anything under SelectedBar. If the button holds no TextMeshProUGUI
        // at all, this throws IndexOutOfRangeException.
        menuButton.label = button.GetComponentsInChildren<TextMeshProUGUI>(true)[0];
        return menuButton;
    }

    /// <summary>
    /// Adds the roster controller to its panel, then builds a header of sort buttons, the list that
    /// rows go into, a row template and a number dropdown.
    /// </summary>
    static RosterUIController Roster(GameObject panel, Transform prefabs, LobbyController lobby)
    {
        RosterUIController roster = panel.AddComponent<RosterUIController>();
        roster.lobbyController = lobby;

        GameObject header = Row(panel.transform, "Header", 1200, 48);
        Place(header, 0, 420, 1200, 48);
        // The eight header buttons keep the column order of the eight cells in the row template:
        // number, name, position, OVR, condition, stamina, nationality, age.
        Button(header.transform, "SortNumber", "번호", roster.SortByNumber);
        Button(header.transform, "SortName", "이름", roster.SortByName);
        Button(header.transform, "SortPosition", "포지션", roster.SortByPosition);
        Button(header.transform, "SortOVR", "OVR", roster.SortByOVR);
        Button(header.transform, "SortCondition", "컨디션", roster.SortByCondition);
        Button(header.transform, "SortStamina", "체력", roster.SortByStamina);
        Button(header.transform, "SortNationality", "국적", roster.SortByNationality);
        Button(header.transform, "SortAge", "나이", roster.SortByAge);

        roster.rosterContent = List(panel.transform, "RosterContent", 0, 380, 1200, 800);

        // 행 프리팹: 번호 글자는 버튼 안에, 이름 글자는 그 자체가 버튼
        GameObject row = Empty(prefabs, "PlayerSlot", 0, 0, 1200, 40);
        // In the 1200-wide row (-600 to 600), the 80-wide button at x -540 spans -580 to -500, 20
        // units in from the left. It gets no click action here.
        Place(Button(row.transform, "NumberButton", "0", null).gameObject, -540, 0, 80, 36);
        Text(row.transform, "Name").gameObject.AddComponent<Button>();
        // Each remaining column becomes a plain text child named after it.
        string[] columns = { "Position", "OVR", "Condition", "Stamina", "Nationality", "Age" };
        foreach (string column in columns) Text(row.transform, column);
        roster.playerSlotPrefab = row;

        GameObject dropdown = Panel(panel.transform, "NumberDropdown", 0, 0, 240, 40, false);
        roster.numberDropdown = dropdown.AddComponent<TMP_Dropdown>();
        roster.numberDropdown.placeholder = Text(dropdown.transform, "Placeholder");
        return roster;
    }

    /// <summary>
    /// Builds the player detail panel: a photo, a list of labelled stat rows whose value texts are
    /// bound to controller fields by name, nine position dots and a template for position ability
    /// slots.
    /// </summary>
    static PlayerDetailUIController PlayerDetail(Transform canvas, Transform prefabs)
    {
        GameObject panel = Panel(canvas, "PlayerDetailPanel", 120, 0, 1600, 960, false);
        PlayerDetailUIController detail = panel.AddComponent<PlayerDetailUIController>();
        // Relies on Panel giving the object an Image; without one, GetComponent returns null and
        // the photo field stays null.
        detail.playerPhotoImage = Panel(panel.transform, "Photo", -650, 330, 200, 240).GetComponent<Image>();

        // 인스펙터의 글자 필드: (필드 이름, 화면의 이름표)
        string[,] fields =
        {
            { "nameNumberText", "선수" }, { "positionText", "포지션" }, { "ageText", "나이" }, { "nationalityText", "국적" },
            { "teamNameText", "소속" }, { "reputationText", "평판" }, { "salaryText", "연봉" }, { "contractYearsText", "계약" },
            { "contactText", "컨택" }, { "powerText", "파워" }, { "buntText", "번트" }, { "eyeText", "선구안" },
            { "defenseText", "수비" }, { "catchingText", "포구" }, { "throwingText", "송구" }, { "pickoffText", "견제" },
            { "controlText", "제구" }, { "stuffText", "구위" }, { "breakingText", "변화구" },
            { "focusText", "집중력" }, { "judgementText", "판단력" }, { "clutchText", "클러치" }, { "competitivenessText", "승부욕" },
            { "leadershipText", "리더십" }, { "teamworkText", "팀워크" }, { "aggressionText", "적극성" }, { "gameManagementText", "경기운영" },
            { "speedText", "스피드" }, { "reflexesText", "반응속도" }, { "armText", "어깨" }, { "agilityText", "민첩성" },
            { "staminaText", "체력" }, { "flexibilityText", "유연성" }, { "heightText", "키" }, { "weightText", "몸무게" },
            { "reputationDetailText", "명성" }, { "professionalismText", "프로의식" }, { "consistencyText", "꾸준함" }, { "pressureText", "압박감" },
            { "injuryFrequencyText", "부상빈도" }, { "adaptabilityText", "적응력" },
            { "preferredAbilityText", "특성" }, { "seasonRecordText", "시즌 기록" }
        };
        // The table holds 43 pairs, giving 43 rows of height 20, or 860 units in a 900-tall list
        // before any spacing.
        Transform stats = List(panel.transform, "Stats", -200, 440, 600, 900);
        for (int i = 0; i < fields.GetLength(0); i++)
        {
            // Each row object is named after the field it feeds, and its second string becomes the
            // visible label.
            GameObject line = Row(stats, fields[i, 0], 600, 20);
            Text(line.transform, "Label", fields[i, 1]);
            // Reflection binds the value text to the public field named by the first string. A
            // name with no matching public instance field makes GetField return null and SetValue
            // throw, so renaming a field of PlayerDetailUIController means changing this table
            // too.
            typeof(PlayerDetailUIController).GetField(fields[i, 0]).SetValue(detail, Text(line.transform, "Value"));
        }

        GameObject field = Empty(panel.transform, "PositionDots", 500, 250, 300, 300);
        // The binding depends on dot order: index 0 is the catcher through index 8 the pitcher, so
        // inserting a dot shifts every position after it.
        Image[] dots = Dots(field.transform, "PositionDot", 9);
        detail.catcherDot = dots[0];
        detail.firstBaseDot = dots[1];
        detail.secondBaseDot = dots[2];
        detail.thirdBaseDot = dots[3];
        detail.shortStopDot = dots[4];
        detail.leftFieldDot = dots[5];
        detail.centerFieldDot = dots[6];
        detail.rightFieldDot = dots[7];
        detail.pitcherDot = dots[8];

        detail.positionAbilityContent = List(panel.transform, "PositionAbilities", 500, -50, 300, 300);
        // The ability slot template sits under prefabs with five dots and is handed to the
        // controller together with positionAbilityContent.
        GameObject slot = Row(prefabs, "PositionAbilitySlot", 300, 40);
        PositionAbilitySlotUI slotUi = slot.AddComponent<PositionAbilitySlotUI>();
        slotUi.positionNameText = Text(slot.transform, "PositionName");
        slotUi.abilityDots = Dots(slot.transform, "AbilityDot", 5);
        detail.positionAbilitySlotPrefab = slot;
        return detail;
    }

    /// <summary>
    /// Puts a tab controller on the team management panel with batter and pitcher tabs and panels.
    /// It then builds the starter, reliever, position and lineup templates and the batter screen,
    /// and returns the batter controller, which lives on the batter panel.
    /// </summary>
    static TeamManagementBatterController TeamManagement(GameObject panel, Transform prefabs)
    {
        TeamManagementUIController tabs = panel.AddComponent<TeamManagementUIController>();
        tabs.batterButton = Button(panel.transform, "BatterTab", "타자", tabs.ShowBatterPanel);
        tabs.pitcherButton = Button(panel.transform, "PitcherTab", "투수", tabs.ShowPitcherPanel);
        // Both tabs are 200 wide: the one at -600 covers -700 to -500 and the one at -380 covers
        // -480 to -280, leaving a 20-unit gap. At y 440 and 56 tall they span 412 to 468.
        Place(tabs.batterButton.gameObject, -600, 440, 200, 56);
        Place(tabs.pitcherButton.gameObject, -380, 440, 200, 56);
        // At y -40 and 880 tall, each tab panel spans -480 to 400, leaving the top 80 units of the
        // 960-tall panel to the tabs.
        tabs.batterPanel = Panel(panel.transform, "BatterPanel", 0, -40, 1600, 880);
        tabs.pitcherPanel = Panel(panel.transform, "PitcherPanel", 0, -40, 1600, 880, false);

        // 선발 슬롯: name, era, 수행능력 아래 점 다섯, 체력 막대
        GameObject sp = Empty(prefabs, "SPSlot", 0, 0, 288, 128);
        Text(sp.transform, "name");
        Text(sp.transform, "era");
        Dots(Empty(sp.transform, "수행능력", 0, 0, 110, 20).transform, "Dot", 5);
        // The colour is set on the Image that Panel creates.
        Panel(sp.transform, "StaminaBar", 0, -50, 240, 10).GetComponent<Image>().color = new Color32(70, 211, 105, 255);
        tabs.spSlotPrefab = sp;

        GameObject rp = Empty(prefabs, "RPSlot", 0, 0, 1400, 44);
        string[] rpTexts = { "num (1)", "name (1)", "pos (1)", "era (1)", "innning (1)", "stamina (1)" };
        foreach (string rpText in rpTexts) Text(rp.transform, rpText);
        Dots(rp.transform, "abilitydot", 5);
        tabs.rpSlotPrefab = rp;

        GameObject batterPanel = tabs.batterPanel;
        // The position slot template gets only its texts and five dots, and no script.
        GameObject positionSlot = Row(prefabs, "PositionSlot", 206, 54);
        Text(positionSlot.transform, "postext");
        Text(positionSlot.transform, "nametext");
        Dots(positionSlot.transform, "abilitydot", 5);

        GameObject lineupRow = Empty(prefabs, "LineupRow", 0, 0, 640, 54);
        LineupRowUI rowUi = lineupRow.AddComponent<LineupRowUI>();
        // The lineup row's texts are bound to LineupRowUI fields in the order order, name,
        // position, ability.
        rowUi.orderText = Text(lineupRow.transform, "ordertext");
        rowUi.nameText = Text(lineupRow.transform, "nametext");
        rowUi.positionText = Text(lineupRow.transform, "postext");
        rowUi.abilityText = Text(lineupRow.transform, "abilitytext");
        Dots(lineupRow.transform, "abilitydot", 5);

        GameObject scroll = Panel(batterPanel.transform, "LineupScroll", 420, 0, 640, 820);
        GameObject viewport = Empty(scroll.transform, "Viewport", 0, 0, 640, 820);
        Transform content = List(viewport.transform, "LineupContent", 0, 410, 640, 820);
        // The cast requires List to return a RectTransform, otherwise it throws
        // InvalidCastException. The content's y of 410 is half the 820 height of the scroll and
        // viewport.
        scroll.AddComponent<ScrollRect>().content = (RectTransform)content;

        // 수비 위치 슬롯 열 개: 다이아몬드 모양으로 떨어뜨려 놓는다
        GameObject slots = Empty(batterPanel.transform, "PositionSlots", -380, 0, 800, 820);
        GameObject c = Panel(slots.transform, "CSlot", 0, -330, 206, 54);
        GameObject first = Panel(slots.transform, "1BSlot", 260, -120, 206, 54);
        GameObject second = Panel(slots.transform, "2BSlot", 140, 60, 206, 54);
        GameObject third = Panel(slots.transform, "3BSlot", -260, -120, 206, 54);
        GameObject shortStop = Panel(slots.transform, "SSSlot", -140, 60, 206, 54);
        GameObject left = Panel(slots.transform, "LFSlot", -280, 260, 206, 54);
        GameObject center = Panel(slots.transform, "CFSlot", 0, 330, 206, 54);
        GameObject right = Panel(slots.transform, "RFSlot", 280, 260, 206, 54);
        GameObject dh = Panel(slots.transform, "DHSlot", 280, -330, 206, 54);
        GameObject pitcher = Panel(slots.transform, "PSlot", 0, -120, 206, 54);
        // Only the pitcher slot is built out in place, with a layout group, a PositionSlotUI coded
        // P, its texts (the name shows - at first) and five dots. The other nine stay bare panels
        // and are handed to the controller as they are.
        pitcher.AddComponent<HorizontalLayoutGroup>();
        PositionSlotUI pitcherUi = pitcher.AddComponent<PositionSlotUI>();
        pitcherUi.positionCode = "P";
        pitcherUi.positionText = Text(pitcher.transform, "postext", "P");
        pitcherUi.nameText = Text(pitcher.transform, "nametext", "-");
        pitcherUi.abilityDots = Dots(pitcher.transform, "abilitydot", 5);

        // The batter controller goes on the batter panel, which the tab controller holds as
        // batterPanel, not on the team management panel itself.
        TeamManagementBatterController batters = batterPanel.AddComponent<TeamManagementBatterController>();
        batters.cSlot = c;
        batters.firstBaseSlot = first;
        batters.secondBaseSlot = second;
        batters.thirdBaseSlot = third;
        batters.shortStopSlot = shortStop;
        batters.leftFieldSlot = left;
        batters.centerFieldSlot = center;
        batters.rightFieldSlot = right;
        batters.dhSlot = dh;
        batters.pitcherSlot = pitcher;
        batters.lineupContent = content;
        batters.lineupRowPrefab = lineupRow;
        batters.positionSlotPrefab = positionSlot;
        return batters;
    }
}
