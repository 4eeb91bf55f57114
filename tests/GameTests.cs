/*
 * Drives the match scene through Play and checks the simulation: a seeded full game that reaches a
 * final score, batted balls sorted by landing zone, runner advances and runs on hits and walks,
 * and fielders' idle steps after a play. Random.InitState fixes the seed so the sequence of random
 * draws repeats from run to run. Some tests reach private members of SimulationManager by
 * reflection, the score1 field and the ResolveBallInPlayRealtime coroutine, so that one hand-built
 * ball can be played and its runs counted.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class GameTests
{
    [Fact]
    public void TheGamePlaysNineInningsToTheFinalScore()
    {
        Random.InitState(7);
        Play.From("Lobby");
        Play.Do("click 경기 시작");

        // Each pass advances the game with a click and three seconds of waiting; the 2000-pass cap
        // ends the loop even if the final message never appears, and the regex assert below then
        // fails with the screen as its message.
        for (int i = 0; i < 2000 && !Play.Screen.Contains("경기 종료!"); i++) Play.Do("click", "wait 3");

        string screen = Play.Screen;
        Match final = Regex.Match(screen, @"경기 종료! / 서울 타이탄즈 (\d+) - (\d+) 서울 드래곤즈");
        Assert.True(final.Success, screen);
        // The scoreboard line uses two spaces around the names and the dash, unlike the " / "
        // final banner, and must show the same two numbers the banner captured.
        Assert.Contains($"서울 타이탄즈  {final.Groups[1].Value} - {final.Groups[2].Value}  서울 드래곤즈", screen);
        Assert.Contains("9회 말", screen);
    }

    [Fact]
    public void EachZoneAndKindOfBattedBallGivesItsResult()
    {
        Random.InitState(1);
        Play.From("Game");
        PlayResolver resolver = Object.FindFirstObjectByType<PlayResolver>();
        PlayerData slugger = DataLoader.Instance.GetTeamPlayers(1)[1];
        PlayerData pitcher = DataLoader.Instance.GetTeamPlayers(2).First(p => p.position == "SP");

        // 3000 balls give enough samples that every zone and hit kind checked below occurs at
        // least once.
        BattedBall[] balls = Enumerable.Range(0, 3000).Select(_ => resolver.GenerateBattedBall(slugger, pitcher)).ToArray();

        foreach (BattedBall ball in balls)
        {
            // Order matters: a ball landing in the home-run zone is judged a home run whatever its
            // kind, and only balls outside it fall to the grounder, fly and line-drive checks; for
            // the rest the target base is the result's enum value plus one, so the hit kinds must
            // keep their numeric order.
            if (resolver.zoneHomerun.OverlapPoint(ball.landingPos)) Assert.Equal((AtBatResult.HomeRun, 4), (ball.intendedResult, ball.batterTargetBase));
            else if (ball.isGrounder) Assert.Equal(AtBatResult.GroundOut, ball.intendedResult);
            else if (ball.isFlyBall) Assert.Equal(AtBatResult.FlyOut, ball.intendedResult);
            else Assert.Equal((int)ball.intendedResult + 1, ball.batterTargetBase);
        }
        // 라인드라이브는 깊을수록 큰 안타
        float Depth(AtBatResult r) => balls.Where(b => b.isLineDrive && b.intendedResult == r).Average(b => b.landingPos.y);
        // Average throws on an empty sequence, so this also fails if any of single, double or
        // triple never came from a line drive in the sample.
        Assert.True(Depth(AtBatResult.Single) < Depth(AtBatResult.Double) && Depth(AtBatResult.Double) < Depth(AtBatResult.Triple));
        // A fly ball caught in foul ground still counts as an out.
        Assert.Contains(balls, b => b.isFlyBall && resolver.zoneFoul.OverlapPoint(b.landingPos) && b.intendedResult == AtBatResult.FlyOut);
    }

    // 타구 하나를 SimulationManager가 처리하게 하고 그 사이 올라간 점수를 돌려준다
    static int RunsFrom(SimulationManager manager, AtBatResult result, int targetBase, Vector2 landing)
    {
        PlayerData batter = DataLoader.Instance.GetTeamPlayers(1)[0];
        manager.batterController.SpawnBatter(batter, Color.white);
        // The ball is built by hand rather than generated, so the result, target base and landing
        // point are fixed and only the runners' play varies.
        BattedBall ball = new BattedBall { isLineDrive = true, intendedResult = result, batterTargetBase = targetBase, landingPos = landing, hangTime = 1f };
        FieldInfo score = typeof(SimulationManager).GetField("score1", BindingFlags.NonPublic | BindingFlags.Instance);
        int before = (int)score.GetValue(manager);
        // Invoking the coroutine method only returns its IEnumerator; nothing in it runs until
        // StartCoroutine takes it.
        IEnumerator play = (IEnumerator)typeof(SimulationManager).GetMethod("ResolveBallInPlayRealtime", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(manager, new object[] { ball, batter, true });
        manager.StartCoroutine(play);
        // Ten seconds of play time let the coroutine finish before the score is read again.
        Play.Do("wait 10");
        return (int)score.GetValue(manager) - before;
    }

    [Fact]
    public void RunnersSentHomeByAWalkOrAHitScoreButATripleAloneDoesNot()
    {
        Play.From("Game");
        SimulationManager manager = Object.FindFirstObjectByType<SimulationManager>();
        RunnerController runners = manager.runnerController;
        PlayerData batter = DataLoader.Instance.GetTeamPlayers(1)[0];

        // With empty bases a triple to deep right puts the batter on third and scores no one;
        // Bases[2] is third base, index 0 is first.
        Assert.Equal(0, RunsFrom(manager, AtBatResult.Triple, 3, new Vector2(420f, 220f)));
        Assert.True(runners.Bases[2]);
        // The runner left on third then scores on a single, giving exactly one run.
        Assert.Equal(1, RunsFrom(manager, AtBatResult.Single, 1, new Vector2(0f, 0f)));

        runners.ClearAllRunners();
        int[] walks = new int[4];
        // From empty bases the first three walks load the bases and the fourth forces in one run,
        // which ProcessWalk returns.
        for (int i = 0; i < 4; i++)
        {
            manager.batterController.SpawnBatter(batter, Color.white);
            walks[i] = runners.ProcessWalk(batter, manager.batterController.TakeCurrentBatterDot());
        }
        Assert.Equal(new[] { 0, 0, 0, 1 }, walks);
    }

    [Fact]
    public void NoRunnerIsLostWhenAWalkOrAHitMovesTheRunners()
    {
        Random.InitState(3);
        Play.From("Game");
        SimulationManager manager = Object.FindFirstObjectByType<SimulationManager>();
        RunnerController runners = manager.runnerController;
        PlayerData batter = DataLoader.Instance.GetTeamPlayers(1)[0];
        GameObject Dot()
        {
            manager.batterController.SpawnBatter(batter, Color.white);
            return manager.batterController.TakeCurrentBatterDot();
        }

        // 2, 3루에서 볼넷: 밀리지 않는 주자는 제자리
        runners.RegisterBatterOnBase(Dot(), batter, 2);
        runners.RegisterBatterOnBase(Dot(), batter, 3);
        runners.ProcessWalk(batter, Dot());
        Assert.Equal(new[] { true, true, true }, runners.Bases);

        // 얕은 2루타: 1루 주자는 타자가 들어오는 2루에 멈추지 않는다
        runners.ClearAllRunners();
        runners.RegisterBatterOnBase(Dot(), batter, 1);
        // Runners advance before the batter is placed on second, so the runner from first must
        // already have moved on to third.
        runners.StartForcedRunnerAdvance(new BattedBall { intendedResult = AtBatResult.Double, landingPos = new Vector2(0f, -300f) }, 2);
        runners.RegisterBatterOnBase(Dot(), batter, 2);
        Assert.Equal(new[] { false, true, true }, runners.Bases);

        // 깊은 단타에 느린 2루 주자와 빠른 1루 주자: 한 베이스에 둘이 서지 않는다
        PlayerData slow = new PlayerData { stats = new PlayerStats { speed = 30 } };
        PlayerData fast = new PlayerData { stats = new PlayerStats { speed = 95 } };
        // The same play is repeated twenty times in a row with a slow runner on second ahead of a
        // fast one on first.
        for (int i = 0; i < 20; i++)
        {
            runners.ClearAllRunners();
            runners.RegisterBatterOnBase(Dot(), fast, 1);
            runners.RegisterBatterOnBase(Dot(), slow, 2);
            int runs = runners.StartForcedRunnerAdvance(new BattedBall { intendedResult = AtBatResult.Single, landingPos = new Vector2(0f, 280f) }, 1);
            runners.RegisterBatterOnBase(Dot(), batter, 1);
            // Bases only record whether a base is occupied, so two runners on one base would count
            // once and the total of occupied bases plus runs would fall short of the three
            // players.
            Assert.Equal(3, runners.Bases.Count(b => b) + runs);
        }
    }

    [Fact]
    public void FieldersTakeTheirIdleStepsAgainAfterAPlay()
    {
        Play.From("Game");
        FielderController fielders = Object.FindFirstObjectByType<FielderController>();
        fielders.SpawnFielders(Color.white);
        fielders.StartRealtimeDefense(new BattedBall { isFlyBall = true, intendedResult = AtBatResult.FlyOut, landingPos = new Vector2(0f, 200f) });
        // The four-second wait lets the fielders finish returning before their home spots are
        // recorded.
        fielders.StartCoroutine(fielders.ReturnAllFielders());
        Play.Do("wait 4");
        Vector2[] home = fielders.Fielders.Select(f => f.GetComponent<RectTransform>().anchoredPosition).ToArray();

        fielders.IdleStep();
        Play.Do("wait 1");

        // 포수만 제자리
        int moved = Enumerable.Range(0, 9).Count(i => !fielders.Fielders[i].GetComponent<RectTransform>().anchoredPosition.Equals(home[i]));
        // Exactly eight of the nine fielders must have moved after one idle step.
        Assert.Equal(8, moved);
    }
}
