/*
 * Runs a full nine-inning game between teams 1 and 2 as one coroutine, with team 2 batting in the
 * top of each inning and team 1 in the bottom. Each half inning loops at-bats until three outs;
 * each at-bat loops pitches, where SimulatePitch picks ball, strike or contact from player stats,
 * and contact hands a generated batted ball to ResolveBallInPlayRealtime. That method coordinates
 * the ball, fielder, batter and runner controllers and adds runs to the batting side's score.
 * Scores, the count, outs and each team's place in the order are fields shared by these steps, and
 * the UI is refreshed after each change. All nine innings are played in full whatever the score.
 */
using System.Collections;
using UnityEngine;

public class SimulationManager : MonoBehaviour
{
    [Header("Managers")]
    public UIManager uiManager;
    public BallController ballController;
    public BatterController batterController;
    public RunnerController runnerController;
    public FielderController fielderController;
    public PlayResolver playResolver;

    [Header("위치")]
    public RectTransform pitcherPos;
    public RectTransform catcherPos;

    /// <summary>
    /// score1 and batterIndex1 belong to team 1, score2 and batterIndex2 to team 2; batter indices
    /// carry over between innings so the order resumes where it stopped.
    /// </summary>
    private int score1 = 0;
    private int score2 = 0;
    private int balls = 0;
    private int strikes = 0;
    private int outs = 0;
    private int batterIndex1 = 0;
    private int batterIndex2 = 0;
    /// <summary>
    /// pitchCount1 counts pitches thrown by team 1's pitcher, which happens while team 2 bats.
    /// </summary>
    private int pitchCount1 = 0;
    private int pitchCount2 = 0;
    private string team1Name;
    private string team2Name;
    private int team1Id;
    private int team2Id;
    private int currentInning = 1;
    private Color currentAttackColor;
    private Color team1Color = Color.white;
    private Color team2Color = new Color(0.3f, 0.5f, 1f);

    /// <summary>
    /// Cached waits reused across the game rather than allocated per pause.
    /// </summary>
    private readonly WaitForSeconds wait12 = new WaitForSeconds(1.2f);
    private readonly WaitForSeconds wait15 = new WaitForSeconds(1.5f);
    private readonly WaitForSeconds wait20 = new WaitForSeconds(2.0f);

    private void Start()
    {
        StartSimulation();
    }

    /// <summary>
    /// Resets only scores and pitch counts before starting the game coroutine.
    /// </summary>
    public void StartSimulation()
    {
        score1 = 0;
        score2 = 0;
        pitchCount1 = 0;
        pitchCount2 = 0;
        StartCoroutine(RunSimulation());
    }

    private IEnumerator RunSimulation()
    {
        var team1 = DataLoader.Instance.GetTeamPlayers(1);
        var team2 = DataLoader.Instance.GetTeamPlayers(2);

        var t1 = DataLoader.Instance.GetTeamById(1);
        var t2 = DataLoader.Instance.GetTeamById(2);
        // Missing team records fall back to ids 1 and 2 and built-in names, so the intro and score
        // UI always have text.
        team1Id = t1 != null ? t1.id : 1;
        team2Id = t2 != null ? t2.id : 2;
        team1Name = t1 != null ? t1.name : "서울 울브스";
        team2Name = t2 != null ? t2.name : "부산 웨이브스";

        var lineup1 = GetBatters(team1);
        var lineup2 = GetBatters(team2);
        var pitcher1 = GetStartingPitcher(team1);
        var pitcher2 = GetStartingPitcher(team2);

        uiManager.UpdateScoreText(team1Name, score1, team2Name, score2);
        uiManager.ToggleInGameUI(false);

        // Team 2 bats first, so its lineup and the opposing team 1 starter are introduced before
        // play; team 1's pair is shown after the first top half.
        uiManager.ShowBatterLineupUI(team2Id, team2Name, lineup2);
        yield return StartCoroutine(WaitForKeyPress());

        uiManager.CloseIntroPanels();
        uiManager.ShowPitcherIntroUI(team1Id, team1Name, pitcher1);
        yield return StartCoroutine(WaitForKeyPress());

        uiManager.CloseIntroPanels();
        uiManager.ToggleInGameUI(true);

        for (int inning = 1; inning <= 9; inning++)
        {
            currentInning = inning;

            // ── 초 공격: Team2 타자 vs Team1 투수 ──
            currentAttackColor = team2Color;
            // ResetHalfInning clears outs, count and bases before the defending side's fielders
            // spawn.
            ResetHalfInning();
            fielderController.SpawnFielders(team1Color);

            uiManager.ShowComment(inning + "회 초 시작!\n" + team2Name + " 공격");
            uiManager.UpdateInningText(currentInning, true);
            yield return wait15;

            yield return StartCoroutine(PlayHalfInning(lineup2, pitcher1, false));
            // Removes fielders, runners, the batter and the ball so no dots from this half carry
            // into the next.
            EndHalfCleanup();

            if (inning == 1)
            {
                uiManager.ToggleInGameUI(false);
                uiManager.ShowBatterLineupUI(team1Id, team1Name, lineup1);
                yield return StartCoroutine(WaitForKeyPress());

                uiManager.CloseIntroPanels();
                uiManager.ShowPitcherIntroUI(team2Id, team2Name, pitcher2);
                yield return StartCoroutine(WaitForKeyPress());

                uiManager.CloseIntroPanels();
                uiManager.ToggleInGameUI(true);
            }

            // ── 말 공격: Team1 타자 vs Team2 투수 ──
            currentAttackColor = team1Color;
            ResetHalfInning();
            fielderController.SpawnFielders(team2Color);

            uiManager.ShowComment(inning + "회 말 시작!\n" + team1Name + " 공격");
            uiManager.UpdateInningText(currentInning, false);
            yield return wait15;

            yield return StartCoroutine(PlayHalfInning(lineup1, pitcher2, true));
            EndHalfCleanup();

            uiManager.ShowComment(inning + "이닝 종료\n" + team1Name + " " + score1 + " - " + score2 + " " + team2Name);
            yield return wait20;
        }

        uiManager.ShowComment("경기 종료!\n" + team1Name + " " + score1 + " - " + score2 + " " + team2Name);
    }

    private void EndHalfCleanup()
    {
        fielderController.ClearFielders();
        runnerController.ClearAllRunners();
        batterController.Clear();
        ballController.ClearBall();
    }

    private IEnumerator PlayHalfInning(System.Collections.Generic.List<PlayerData> lineup, PlayerData pitcher, bool isTeam1Batting)
    {
        // Resumes from the saved index, which grows without bound and wraps with the modulo, so
        // with 9 batters idx 11 picks lineup[2]. The lineup must not be empty.
        int idx = isTeam1Batting ? batterIndex1 : batterIndex2;

        // Outs rise by one at most per at-bat (strikeout, fly out or ground out), so the loop ends
        // with outs at exactly 3.
        while (outs < 3)
        {
            PlayerData batter = lineup[idx % lineup.Count];

            balls = 0;
            strikes = 0;
            uiManager.UpdateBallCountUI(balls, strikes);
            uiManager.UpdateOutUI(outs);
            uiManager.UpdateBaseUI(runnerController.Bases);
            uiManager.UpdateLineupUI(lineup, idx);

            batterController.SpawnBatter(batter, currentAttackColor);
            uiManager.ShowComment(batter.name + " 타석에 들어섭니다");
            yield return wait12;

            bool endAtBat = false;

            while (!endAtBat)
            {
                PitchResult pitch = SimulatePitch(batter, pitcher);
                // Team 1 batting raises team 2's pitcher count and the other way round; the
                // returned total is shown with the matchup.
                int pc = AddPitchCount(isTeam1Batting);
                uiManager.UpdateTeamInfoUI(pitcher, batter, pc);

                // Runners take their lead before each pitch and are sent back after a ball or
                // strike; on contact the ball-in-play code moves them instead.
                yield return StartCoroutine(runnerController.AnimateLeadOff());

                uiManager.ShowComment(pitcher.name + " 투구합니다");
                fielderController.IdleStep();

                yield return StartCoroutine(ballController.MoveBall(
                    pitcherPos.anchoredPosition,
                    catcherPos.anchoredPosition,
                    0.45f));

                if (pitch == PitchResult.Ball)
                {
                    balls++;
                    uiManager.UpdateBallCountUI(balls, strikes);
                    uiManager.ShowComment("볼! " + balls + "B " + strikes + "S");

                    yield return StartCoroutine(runnerController.ReturnRunnersToBase());

                    // On the fourth ball the batter's dot goes to the runner controller, which
                    // forces runners along and returns any run scored.
                    if (balls >= 4)
                    {
                        GameObject walkDot = batterController.TakeCurrentBatterDot();
                        int walkRuns = runnerController.ProcessWalk(batter, walkDot);
                        if (isTeam1Batting) score1 += walkRuns;
                        else score2 += walkRuns;
                        uiManager.ShowComment("볼넷!\n" + batter.name + " 1루 출루");
                        uiManager.UpdateScoreText(team1Name, score1, team2Name, score2);
                        uiManager.UpdateBaseUI(runnerController.Bases);
                        endAtBat = true;
                        yield return wait20;
                    }
                    else
                    {
                        yield return wait12;
                    }
                }
                else if (pitch == PitchResult.Strike)
                {
                    strikes++;
                    uiManager.UpdateBallCountUI(balls, strikes);
                    uiManager.ShowComment("스트라이크! " + balls + "B " + strikes + "S");

                    yield return StartCoroutine(runnerController.ReturnRunnersToBase());

                    // Only the Strike outcome adds strikes; contact always ends the at-bat as a
                    // ball in play, so there are no foul balls.
                    if (strikes >= 3)
                    {
                        outs++;
                        batterController.RemoveBatter();
                        uiManager.ShowComment("삼진 아웃! " + OutText());
                        uiManager.UpdateOutUI(outs);
                        endAtBat = true;
                        yield return wait20;
                    }
                    else
                    {
                        yield return wait12;
                    }
                }
                else
                {
                    BattedBall ball = playResolver.GenerateBattedBall(batter, pitcher);
                    yield return StartCoroutine(ResolveBallInPlayRealtime(ball, batter, isTeam1Batting));
                    endAtBat = true;
                    yield return wait20;
                }
            }

            // The index advances after every at-bat, outs included, and is saved back once three
            // outs end the half.
            idx++;
        }

        if (isTeam1Batting) batterIndex1 = idx;
        else batterIndex2 = idx;
    }

    /// <summary>
    /// Without a batter dot the method returns at once and records no out or run. Ball flight
    /// starts as its own coroutine so each result branch can start batter and runner moves during
    /// it and then wait for it with yield return. Home runs, fly outs and ground outs each end in
    /// their own branch; any other result is handled as a hit.
    /// </summary>
    private IEnumerator ResolveBallInPlayRealtime(BattedBall ball, PlayerData batter, bool isTeam1Batting)
    {
        GameObject batterDot = batterController.CurrentBatterDot;
        if (batterDot == null) yield break;

        Vector2 batterFrom = batterDot.GetComponent<RectTransform>().anchoredPosition;

        uiManager.ShowComment(batter.name + " 타격!");

        // 타구 방향별 수비수 선정 + 낙구지점 추적 시작
        int fielderIndex = fielderController.StartRealtimeDefense(ball);

        // 공 이동과 수비수 추적을 동시에 진행
        Coroutine moveCoroutine = StartCoroutine(
            ballController.MoveBattedBall(ball, batterFrom));

        // ── 홈런 ──
        if (ball.intendedResult == AtBatResult.HomeRun)
        {
            // Runner state is settled before the ball lands, but the score is only added after the
            // flight finishes so the display matches the animation.
            int runs = runnerController.StartHomeRunAdvance(batterDot, batter);
            // The returned dot is discarded; it is already held in batterDot and moved by the
            // runner controller.
            batterController.TakeCurrentBatterDot();
            yield return moveCoroutine;

            if (isTeam1Batting) score1 += runs;
            else score2 += runs;

            uiManager.ShowComment(batter.name + " 대형 홈런!! " + runs + "점!");
            uiManager.UpdateScoreText(team1Name, score1, team2Name, score2);
            uiManager.UpdateBaseUI(runnerController.Bases);
            ballController.ClearBall();

            yield return StartCoroutine(fielderController.ReturnAllFielders());
            yield break;
        }

        // ── 플라이아웃 ──
        if (ball.intendedResult == AtBatResult.FlyOut)
        {
            batterController.StartRunToFirst(batter);
            // PrepareTagUp is not awaited, so the runners' short step plays during the ball's
            // flight.
            StartCoroutine(runnerController.PrepareTagUp());
            yield return moveCoroutine;

            outs++;
            batterController.RemoveBatter();
            ballController.ClearBall();

            uiManager.ShowComment(fielderController.GetFielderName(fielderIndex)
                + " 포구 성공! " + OutText());
            uiManager.UpdateOutUI(outs);

            yield return StartCoroutine(fielderController.ReturnAllFielders());
            yield break;
        }

        // ── 땅볼아웃 ──
        if (ball.intendedResult == AtBatResult.GroundOut)
        {
            batterController.StartRunToFirst(batter);
            // Runners get a fast return rather than advancing, so a ground out never moves them.
            StartCoroutine(runnerController.FastReturnRunnersToBase());

            yield return moveCoroutine;

            // 수비수 잡고 송구
            yield return StartCoroutine(
                fielderController.ThrowToFirstBaseman(fielderIndex, ballController));

            outs++;
            batterController.RemoveBatter();
            ballController.ClearBall();

            uiManager.ShowComment(
                fielderController.GetFielderName(fielderIndex) + "의 대시 포구, 1루 베이스 커버 송구 아웃! " + OutText());
            uiManager.UpdateOutUI(outs);

            yield return StartCoroutine(fielderController.ReturnAllFielders());
            yield break;
        }

        // ── 안타류 ──
        // 타자 달리기 시작
        runnerController.StartBatterRun(batterDot, batter, ball.batterTargetBase);

        // 주자 진루 시작
        int runnerRuns = runnerController.StartForcedRunnerAdvance(ball, ball.batterTargetBase);

        // 공 도착 대기
        yield return moveCoroutine;

        // 수비수 송구 연출
        yield return StartCoroutine(
            fielderController.ThrowAfterHit(fielderIndex, ball, ballController));

        // Checked before RegisterBatterOnBase marks third for a triple, so Bases[2] here reflects
        // only a runner left on third by the advance; when the batter's target is 3 or more and
        // one is there, one extra run is added alongside the runner runs below.
        int ripoffRuns = (ball.batterTargetBase >= 3 && runnerController.Bases[2]) ? 1 : 0;

        // 타자 베이스 안착 처리
        if (ball.batterTargetBase >= 4)
        {
            // A target of 4 or more sends the batter home through StartHomeRunAdvance, which stops
            // the hit's runner coroutines and also scores anyone still on base.
            int homeRuns = runnerController.StartHomeRunAdvance(batterDot, batter);
            if (isTeam1Batting) score1 += homeRuns;
            else score2 += homeRuns;
        }
        else
        {
            batterController.TakeCurrentBatterDot();
            // Runs after the throw animation, so the batter appears in the base arrays only once
            // the play settles.
            runnerController.RegisterBatterOnBase(batterDot, batter, ball.batterTargetBase);
        }

        if (isTeam1Batting) score1 += ripoffRuns + runnerRuns;
        else score2 += ripoffRuns + runnerRuns;

        uiManager.ShowComment(GetHitText(ball));
        uiManager.UpdateScoreText(team1Name, score1, team2Name, score2);
        uiManager.UpdateBaseUI(runnerController.Bases);
        ballController.ClearBall();

        yield return StartCoroutine(fielderController.ReturnAllFielders());
    }

    /// <summary>
    /// Runs at the start of each half inning; outs must be zero here or PlayHalfInning would end at
    /// once.
    /// </summary>
    private void ResetHalfInning()
    {
        balls = 0;
        strikes = 0;
        outs = 0;
        runnerController.ClearAllRunners();
        batterController.Clear();
        ballController.ClearBall();
        uiManager.UpdateBallCountUI(balls, strikes);
        uiManager.UpdateOutUI(outs);
        uiManager.UpdateBaseUI(runnerController.Bases);
    }

    /// <summary>
    /// Condition scales each stat, then ball and contact chances are linear offsets around a rating
    /// of 50, each clamped; a strike is the remainder. Example at condition 4: control 70, eye 50,
    /// contact 60 gives ball 0.25 − 0.06 = 0.19 and contact 0.30 + 0.03 − 0.04 = 0.29, so a roll
    /// under 0.19 is a ball, under 0.48 contact, else a strike (52 percent).
    /// </summary>
    private PitchResult SimulatePitch(PlayerData batter, PlayerData pitcher)
    {
        float pitcherControl = pitcher.stats.control * GetConditionWeight(pitcher.condition);
        float batterContact = batter.stats.contact * GetConditionWeight(batter.condition);
        float batterEye = batter.stats.eye * GetConditionWeight(batter.condition);

        float ballChance = Mathf.Clamp(0.25f - ((pitcherControl / 100f - 0.5f) * 0.30f) + ((batterEye / 100f - 0.5f) * 0.20f), 0.10f, 0.45f);
        float contactChance = Mathf.Clamp(0.30f + ((batterContact / 100f - 0.5f) * 0.30f) - ((pitcherControl / 100f - 0.5f) * 0.20f), 0.10f, 0.50f);

        float roll = Random.value;
        if (roll < ballChance) return PitchResult.Ball;
        if (roll < ballChance + contactChance) return PitchResult.Contact;
        return PitchResult.Strike;
    }

    private int AddPitchCount(bool isTeam1Batting)
    {
        if (isTeam1Batting) { pitchCount2++; return pitchCount2; }
        pitchCount1++;
        return pitchCount1;
    }

    /// <summary>
    /// Level 3 draws a fresh value on each call, so eye and contact in one pitch can get different
    /// weights; levels outside 1 to 5 count as 1.0.
    /// </summary>
    private float GetConditionWeight(int level)
    {
        switch (level)
        {
            case 5: return 1.05f;
            case 4: return 1.0f;
            case 3: return Random.Range(0.98f, 0.99f);
            case 2: return 0.95f;
            case 1: return 0.90f;
            default: return 1.0f;
        }
    }

    /// <summary>
    /// Keeps everyone whose position is not one of the listed pitcher codes, in roster order.
    /// </summary>
    private System.Collections.Generic.List<PlayerData> GetBatters(System.Collections.Generic.List<PlayerData> team)
    {
        return team.FindAll(p =>
            p.position != "SP" && p.position != "RP" && p.position != "CP" &&
            p.position != "CL" && p.position != "SU" && p.position != "MR" && p.position != "LR");
    }

    /// <summary>
    /// Prefers the first SP, then RP, then CP, and otherwise the first listed player; the roster
    /// must not be empty.
    /// </summary>
    private PlayerData GetStartingPitcher(System.Collections.Generic.List<PlayerData> team)
    {
        var sp = team.Find(p => p.position == "SP");
        if (sp == null) sp = team.Find(p => p.position == "RP");
        if (sp == null) sp = team.Find(p => p.position == "CP");
        return sp ?? team[0];
    }

    /// <summary>
    /// Any count of three or more reads as the side change.
    /// </summary>
    private string OutText()
    {
        if (outs == 1) return "1아웃";
        if (outs == 2) return "2아웃";
        if (outs >= 3) return "공수교대 (3아웃)";
        return "0아웃";
    }

    private string GetHitText(BattedBall ball)
    {
        switch (ball.intendedResult)
        {
            case AtBatResult.HomeRun: return "홈런!! 그라운드를 여유있게 돕니다!";
            case AtBatResult.Triple: return "우익수 구석 완전 관통! 3루타!";
            case AtBatResult.Double: return "우중간 가르는 2루타!";
            case AtBatResult.Single: return "안타! 주자 출루합니다!";
            default: return "인플레이 타구 발생!";
        }
    }

    /// <summary>
    /// The half-second delay stops one press from satisfying two waits in a row, as with the lineup
    /// and pitcher panels shown back to back; after it, a left click or primary touch pressed in
    /// the current frame ends the wait, and devices that are absent are skipped.
    /// </summary>
    private IEnumerator WaitForKeyPress()
    {
        yield return new WaitForSeconds(0.5f);
        yield return new WaitUntil(() =>
            (UnityEngine.InputSystem.Mouse.current != null && UnityEngine.InputSystem.Mouse.current.leftButton.wasPressedThisFrame) ||
            (UnityEngine.InputSystem.Touchscreen.current != null && UnityEngine.InputSystem.Touchscreen.current.primaryTouch.press.wasPressedThisFrame));
    }
}
