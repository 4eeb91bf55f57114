/*
 * Test driver over the stub Player: each test restarts from MainMenu, may load another scene, then
 * sends text commands and reads the screen back as text. Parallel test runs are turned off because
 * every test shares one static world.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// 플레이어처럼 명령으로 게임을 움직인다. 테스트마다 새 세계에서 MainMenu부터.
static class Play
{
    static Play()
    {
        // Scene builders are registered once, before any test starts the player.
        Scenes.Register();
    }

    public static void From(string scene)
    {
        Player.Start("MainMenu");
        if (scene == "MainMenu") return;
        SceneManager.LoadScene(scene);
        // LoadScene only records the pending scene, so one frame is run for the switch to happen.
        Player.Frame();
    }

    public static void Do(params string[] commands)
    {
        foreach (string command in commands) Player.Command(command);
    }

    public static string Screen => Player.Screen();

    // 목록의 행들 (" | "로 나뉜 칸)
    public static List<string[]> Rows => Screen.Split('\n')
        .Where(line => line.Contains("  |  "))
        .Select(line => line.TrimEnd('\r').Split("  |  "))
        .ToList();
}
