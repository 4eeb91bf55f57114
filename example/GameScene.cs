// Game 씬: 다이아몬드 위의 위치 표식, 타구 구역 네 곳, UIManager의 글자와 그림, 점 프리팹, 경기 컨트롤러들의 연결
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public static partial class Scenes
{
    /// <summary>
    /// Builds the Game scene: markers for the diamond, one hidden Dot template, the controllers on
    /// one Simulation object with their fields filled by assignment, the UIManager widgets, and
    /// last the SimulationManager holding references to the rest. Fields are set after AddComponent
    /// returns, so scripts that need them can read them from Start on. The player runs Start only
    /// after the scene builder returns.
    /// </summary>
    static void Game()
    {
        GameObject canvas = Canvas("GameCanvas");
        Transform prefabs = Prefabs();
        Canvas gameCanvas = canvas.GetComponent<Canvas>();

        // The diamond is centred on the pitcher mound at (0, -210). First and third sit 170 to
        // either side, home 170 below and second 170 above, and the catcher is 50 below home.
        // Controllers read these markers' anchoredPosition as base coordinates.
        RectTransform home = Marker(canvas, "HomePlate", 0, -380);
        RectTransform first = Marker(canvas, "FirstBase", 170, -210);
        RectTransform second = Marker(canvas, "SecondBase", 0, -40);
        RectTransform third = Marker(canvas, "ThirdBase", -170, -210);
        RectTransform pitcher = Marker(canvas, "PitcherMound", 0, -210);
        RectTransform catcher = Marker(canvas, "Catcher", 0, -430);
        RectTransform outfieldCenter = Marker(canvas, "OutfieldCenter", 0, 130);

        // This one Dot under the inactive Prefabs holder is the template for the ball, the batter
        // and the defenders, and each controller clones it under the game canvas.
        GameObject dot = Panel(prefabs, "Dot", 0, 0, 16, 16);

        GameObject simulation = new GameObject("Simulation");
        UIManager ui = simulation.AddComponent<UIManager>();
        BallController ball = simulation.AddComponent<BallController>();
        BatterController batter = simulation.AddComponent<BatterController>();
        RunnerController runner = simulation.AddComponent<RunnerController>();
        FielderController fielder = simulation.AddComponent<FielderController>();
        PlayResolver resolver = simulation.AddComponent<PlayResolver>();

        ball.gameCanvas = gameCanvas;
        ball.ballPrefab = dot;
        batter.gameCanvas = gameCanvas;
        batter.batterPrefab = dot;
        batter.homePos = home;
        batter.firstBasePos = first;
        runner.homePos = home;
        runner.firstBasePos = first;
        runner.secondBasePos = second;
        runner.thirdBasePos = third;
        fielder.gameCanvas = gameCanvas;
        fielder.defenderPrefab = dot;
        fielder.pitcherPos = pitcher;
        fielder.catcherPos = catcher;
        fielder.firstBasePos = first;
        fielder.secondBasePos = second;
        fielder.thirdBasePos = third;
        fielder.outfieldCenterPos = outfieldCenter;
        resolver.homePos = home;
        resolver.firstBasePos = first;
        resolver.secondBasePos = second;
        resolver.thirdBasePos = third;
        // Each zone is a BoxCollider2D sized to its rect around the given centre. Infield spans x
        // -210..210, y -350..-50. Outfield spans x -500..500, y -50..230, touching the infield at
        // y -50. Home run spans x -650..650, y 340..460. Foul spans x -880..-680, y -350..150.
        resolver.zoneInfield = Zone(canvas, "ZoneInfield", 0, -200, 420, 300);
        resolver.zoneOutfield = Zone(canvas, "ZoneOutfield", 0, 90, 1000, 280);
        resolver.zoneHomerun = Zone(canvas, "ZoneHomerun", 0, 400, 1300, 120);
        resolver.zoneFoul = Zone(canvas, "ZoneFoul", -780, -100, 200, 500);

        // 전광판: 점수와 이닝, 볼/스트라이크/아웃 불, 베이스, 투수와 타자 정보, 타순
        ui.scoreboardPanel = Panel(canvas.transform, "Scoreboard", 0, 480, 900, 100);
        ui.scoreText = Text(ui.scoreboardPanel.transform, "Score");
        ui.inningText = Text(ui.scoreboardPanel.transform, "Inning");
        ui.ballCountObject = Panel(canvas.transform, "BallCount", 760, 420, 200, 100);
        // There are three ball lights and two each for strikes and outs, all under the BallCount
        // panel. Dots places each set 22 units apart starting from x 0.
        ui.ballImages = Dots(ui.ballCountObject.transform, "Ball", 3);
        ui.strikeImages = Dots(ui.ballCountObject.transform, "Strike", 2);
        ui.outImages = Dots(ui.ballCountObject.transform, "Out", 2);
        ui.baseDisplayObject = Panel(canvas.transform, "Bases", 760, 280, 160, 120);
        Image[] bases = Dots(ui.baseDisplayObject.transform, "Base", 3);
        // Index 0 of the base dots is first base, 1 is second and 2 is third.
        ui.base1Image = bases[0];
        ui.base2Image = bases[1];
        ui.base3Image = bases[2];
        ui.team1InfoText = Text(canvas.transform, "PitcherInfo");
        ui.team2InfoText = Text(canvas.transform, "BatterInfo");
        ui.inGameLineupPanel = List(canvas.transform, "InGameLineup", -760, 300, 360, 500).gameObject;
        ui.slotImages = new Image[9];
        ui.slotTexts = new TextMeshProUGUI[9];
        // Nine lineup slots are built; each slot's panel Image and its Name text are stored at the
        // same index i of slotImages and slotTexts.
        for (int i = 0; i < 9; i++)
        {
            GameObject slot = Panel(ui.inGameLineupPanel.transform, "Slot", 0, 0, 360, 40);
            ui.slotImages[i] = slot.GetComponent<Image>();
            ui.slotTexts[i] = Text(slot.transform, "Name");
        }
        ui.commentaryText = Text(canvas.transform, "Commentary");
        // Of the texts made here, only the commentary line is placed: 1200 by 60 at y -500, near
        // the bottom edge of the 1080-high canvas.
        Place(ui.commentaryText.gameObject, 0, -500, 1200, 60);

        // 소개 패널 두 개: 처음에는 숨김
        ui.batterIntroPanel = Panel(canvas.transform, "BatterIntro", 0, 0, 1200, 800, false);
        ui.batterLogoImage = Panel(ui.batterIntroPanel.transform, "Logo", -450, 300, 120, 120).GetComponent<Image>();
        ui.batterTitleText = Text(ui.batterIntroPanel.transform, "Title");
        Transform batterSlots = List(ui.batterIntroPanel.transform, "Lineup", -200, 200, 500, 500);
        ui.batterSlotTexts = new TextMeshProUGUI[9];
        for (int i = 0; i < 9; i++) ui.batterSlotTexts[i] = Text(batterSlots, "Slot");
        ui.batterKeyFaceImage = Panel(ui.batterIntroPanel.transform, "KeyFace", 350, 100, 200, 240).GetComponent<Image>();
        ui.batterKeyStatText = Text(ui.batterIntroPanel.transform, "KeyStat");

        ui.pitcherIntroPanel = Panel(canvas.transform, "PitcherIntro", 0, 0, 1200, 800, false);
        ui.pitcherLogoImage = Panel(ui.pitcherIntroPanel.transform, "Logo", -450, 300, 120, 120).GetComponent<Image>();
        ui.pitcherFaceImage = Panel(ui.pitcherIntroPanel.transform, "Face", -200, 100, 200, 240).GetComponent<Image>();
        ui.pitcherNameText = Text(ui.pitcherIntroPanel.transform, "Name");
        ui.pitcherStatText = Text(ui.pitcherIntroPanel.transform, "Stat");

        SimulationManager manager = simulation.AddComponent<SimulationManager>();
        manager.uiManager = ui;
        manager.ballController = ball;
        manager.batterController = batter;
        manager.runnerController = runner;
        manager.fielderController = fielder;
        manager.playResolver = resolver;
        manager.pitcherPos = pitcher;
        manager.catcherPos = catcher;
    }

    static RectTransform Marker(GameObject canvas, string name, float x, float y)
    {
        return Panel(canvas.transform, name, x, y, 14, 14).GetComponent<RectTransform>();
    }

    /// <summary>
    /// The collider size repeats w and h so the box matches the rect it sits on.
    /// </summary>
    static Collider2D Zone(GameObject canvas, string name, float x, float y, float w, float h)
    {
        BoxCollider2D zone = Empty(canvas.transform, name, x, y, w, h).AddComponent<BoxCollider2D>();
        zone.size = new Vector2(w, h);
        return zone;
    }
}
