/*
 * Checks the front-end flow: the title screen and its start button's look, the mode select where
 * only the league card sets a mode, and the team cards that store the chosen team and open the
 * lobby.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void AKeyOnTheTitleScreenOpensTheModeSelect()
    {
        Play.From("MainMenu");
        Assert.Contains("BASEBALL MANAGER", Play.Screen);
        // Single throws unless exactly one active button is named StartButton.
        GameObject start = Object.FindObjectsByType<Button>(FindObjectsInactive.Exclude, FindObjectsSortMode.None).Single(b => b.name == "StartButton").gameObject;
        Assert.Equal((Color)FrontOfficeSceneUI.GreenColor, start.GetComponent<Outline>().effectColor);
        // Outline derives from Shadow, so outlines are excluded to require one separate drop
        // shadow.
        Assert.Single(start.GetComponents<Shadow>(), s => !(s is Outline));

        Play.Do("key");

        Assert.Contains("모드 선택", Play.Screen);
    }

    [Fact]
    public void LeagueModeSetsTheModeAndOpensTheTeamSelectWhileTheComingSoonCardsDoNothing()
    {
        Play.From("MainMenu");
        Play.Do("click 시즌 시작", "click 준비 중", "click 준비 중 2");
        Assert.Contains("커리어 모드", Play.Screen);
        // The two coming-soon cards must leave the mode empty.
        Assert.Equal("", GameManager.Instance.selectedMode);

        Play.Do("click 시작");

        Assert.Equal("League", GameManager.Instance.selectedMode);
        Assert.Contains("구단 선택", Play.Screen);
    }

    [Fact]
    public void ATeamCardSetsTheSelectedTeamAndOpensTheLobby()
    {
        Play.From("TeamSelect");
        Assert.Contains("춘천 핑크스", Play.Screen);

        Play.Do("click 부산 브레이브스");

        // The Busan card stores team id 3, the same id DataTests looks up by that name.
        Assert.Equal(3, GameManager.Instance.selectedTeamId);
        Assert.Contains("경기 시작", Play.Screen);
    }
}
