/*
 * Checks that DataLoader, after MainMenu runs, returns only the given team's eleven players and
 * null for an unknown team id.
 */
using Xunit;

public class DataTests
{
    [Fact]
    public void TheLoaderGivesOnlyThatTeamsPlayersAndNoTeamForAnUnknownId()
    {
        Play.From("MainMenu");

        Assert.All(DataLoader.Instance.GetTeamPlayers(3), p => Assert.Equal(3, p.team_id));
        Assert.Equal(11, DataLoader.Instance.GetTeamPlayers(3).Count);
        Assert.Equal("부산 브레이브스", DataLoader.Instance.GetTeamById(3).name);
        Assert.Null(DataLoader.Instance.GetTeamById(11));
    }
}
