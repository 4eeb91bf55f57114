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

        for (int i = 0; i < 2000 && !Play.Screen.Contains("경기 종료!"); i++) Play.Do("click", "wait 3");

        string screen = Play.Screen;
        Match final = Regex.Match(screen, @"경기 종료! / 서울 타이탄즈 (\d+) - (\d+) 서울 드래곤즈");
        Assert.True(final.Success, screen);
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

        BattedBall[] balls = Enumerable.Range(0, 3000).Select(_ => resolver.GenerateBattedBall(slugger, pitcher)).ToArray();

        foreach (BattedBall ball in balls)
        {
            if (resolver.zoneHomerun.OverlapPoint(ball.landingPos)) Assert.Equal((AtBatResult.HomeRun, 4), (ball.intendedResult, ball.batterTargetBase));
            else if (ball.isGrounder) Assert.Equal(AtBatResult.GroundOut, ball.intendedResult);
            else if (ball.isFlyBall) Assert.Equal(AtBatResult.FlyOut, ball.intendedResult);
            else Assert.Equal((int)ball.intendedResult + 1, ball.batterTargetBase);
        }
        // 라인드라이브는 깊을수록 큰 안타
        float Depth(AtBatResult r) => balls.Where(b => b.isLineDrive && b.intendedResult == r).Average(b => b.landingPos.y);
        Assert.True(Depth(AtBatResult.Single) < Depth(AtBatResult.Double) && Depth(AtBatResult.Double) < Depth(AtBatResult.Triple));
        Assert.Contains(balls, b => b.isFlyBall && resolver.zoneFoul.OverlapPoint(b.landingPos) && b.intendedResult == AtBatResult.FlyOut);
    }

    // 타구 하나를 SimulationManager가 처리하게 하고 그 사이 올라간 점수를 돌려준다
    static int RunsFrom(SimulationManager manager, AtBatResult result, int targetBase, Vector2 landing)
    {
        PlayerData batter = DataLoader.Instance.GetTeamPlayers(1)[0];
        manager.batterController.SpawnBatter(batter, Color.white);
        BattedBall ball = new BattedBall { isLineDrive = true, intendedResult = result, batterTargetBase = targetBase, landingPos = landing, hangTime = 1f };
        FieldInfo score = typeof(SimulationManager).GetField("score1", BindingFlags.NonPublic | BindingFlags.Instance);
        int before = (int)score.GetValue(manager);
        IEnumerator play = (IEnumerator)typeof(SimulationManager).GetMethod("ResolveBallInPlayRealtime", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(manager, new object[] { ball, batter, true });
        manager.StartCoroutine(play);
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

        Assert.Equal(0, RunsFrom(manager, AtBatResult.Triple, 3, new Vector2(420f, 220f)));
        Assert.True(runners.Bases[2]);
        Assert.Equal(1, RunsFrom(manager, AtBatResult.Single, 1, new Vector2(0f, 0f)));

        runners.ClearAllRunners();
        int[] walks = new int[4];
        for (int i = 0; i < 4; i++)
        {
            manager.batterController.SpawnBatter(batter, Color.white);
            walks[i] = runners.ProcessWalk(batter, manager.batterController.TakeCurrentBatterDot());
        }
        Assert.Equal(new[] { 0, 0, 0, 1 }, walks);
    }
}
