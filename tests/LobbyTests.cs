/*
 * Enters the lobby through team select and checks its sections: the roster list with its order,
 * age sorting, number swaps and player detail, the lineup and its drag edits, the pitching staff
 * split, and which panel and menu button are active. Tables are read off the screen text with
 * Play.Rows; roster rows have eight cells and lineup rows four. Expected values come from
 * DataLoader for the chosen team, so the tests depend on the seed data's team ids and player
 * order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LobbyTests
{
    // 팀 선택에서 로비로
    static void EnterLobby(string team)
    {
        Play.From("TeamSelect");
        Play.Do("click " + team);
    }

    /// <summary>
    /// Skip(1) drops the header row; cell 0 holds the number, cell 1 the name and cell 7 the age.
    /// </summary>
    static List<string[]> RosterRows => Play.Rows.Where(r => r.Length == 8).Skip(1).ToList();

    [Fact]
    public void TheRosterListsTheSelectedTeamAndSortsBothWays()
    {
        EnterLobby("부산 브레이브스");
        Play.Do("click 선수단");

        List<string> names = DataLoader.Instance.GetTeamPlayers(3).Select(p => p.name).ToList();
        // Before any sort the roster shows team 3's players in the loader's order.
        Assert.Equal(names, RosterRows.Select(r => r[1]));

        // The first click on the age header sorts ascending and the second click sorts descending.
        Play.Do("click 나이");
        List<int> ages = RosterRows.Select(r => int.Parse(r[7])).ToList();
        Assert.Equal(ages.OrderBy(a => a), ages);

        Play.Do("click 나이");
        ages = RosterRows.Select(r => int.Parse(r[7])).ToList();
        Assert.Equal(ages.OrderByDescending(a => a), ages);
    }

    [Fact]
    public void TakingATeammatesNumberSendsHisBackToZero()
    {
        EnterLobby("서울 타이탄즈");
        Play.Do("click 선수단", "click 0 2", "pick 7");
        Assert.Equal("7", RosterRows[1][0]);

        // The first player takes the 7 the second player already wears, so the second player's
        // number drops to 0 on screen and in the loader's data as well.
        Play.Do("click 0 1", "pick 7");

        Assert.Equal("7", RosterRows[0][0]);
        Assert.Equal("0", RosterRows[1][0]);
        Assert.Equal(0, DataLoader.Instance.GetTeamPlayers(1)[1].number);
    }

    [Fact]
    public void ANameInTheRosterOpensThePlayersDetail()
    {
        EnterLobby("서울 타이탄즈");
        PlayerData catcher = DataLoader.Instance.GetTeamPlayers(1)[0];
        Play.Do("click 선수단", "click " + catcher.name);

        string screen = Play.Screen;
        Assert.Contains("포지션  |  포수", screen);
        Assert.Contains("소속  |  서울 타이탄즈", screen);
        Assert.Contains("컨택  |  " + catcher.stats.contact, screen);
        Assert.Contains("몸무게  |  " + catcher.stats.weight + "kg", screen);
    }

    [Fact]
    public void TheLineupStartsWithTheBestAtEachPositionAndTakesDrags()
    {
        EnterLobby("서울 타이탄즈");
        Play.Do("click 팀 관리");

        List<string[]> rows = Play.Rows.Where(r => r.Length == 4).ToList();
        // The first nine lineup rows hold one starter per position in this order; row 9, the first
        // bench row, shows "-" in the batting-order cell.
        Assert.Equal(new[] { "C", "1B", "2B", "3B", "SS", "LF", "CF", "RF", "DH" }, rows.Take(9).Select(r => r[2]));
        Assert.Equal(new[] { "-", "#0 오도현", "2B" }, rows[9].Take(3));

        // 벤치 타자를 2루 슬롯에: 원래 2루수는 벤치로
        Play.Do("drag 오도현 2B");
        rows = Play.Rows.Where(r => r.Length == 4).ToList();
        // The bench player takes the 2B slot with its batting order 3, and the former second
        // baseman becomes the first bench row.
        Assert.Equal(new[] { "3", "#0 오도현", "2B" }, rows[2].Take(3));
        Assert.Equal(new[] { "-", "#0 권광현" }, rows[9].Take(2));
        Assert.Contains("2B  |  오도현", Play.Screen);

        // 9번 타자의 행을 2번 자리로 끌어 올리면 타순이 앞당겨진다
        Play.Do("drag 한재원 \"#0 윤연우\"");
        rows = Play.Rows.Where(r => r.Length == 4).ToList();
        // The dragged hitter lands at row 2 with order 3 and the hitters in between shift down,
        // leaving 황기현 ninth.
        Assert.Equal(new[] { "3", "#0 한재원", "DH" }, rows[2].Take(3));
        Assert.Equal(new[] { "9", "#0 황기현" }, rows[8].Take(2));
    }

    [Fact]
    public void ThePitchingStaffHasFiveStartersAndTheRestInTheBullpen()
    {
        EnterLobby("서울 타이탄즈");
        Play.Do("click 팀 관리", "click 투수");

        // TrimEnd drops carriage returns so the two headings match exactly with IndexOf.
        List<string> lines = Play.Screen.Split('\n').Select(l => l.TrimEnd('\r')).ToList();
        int rotation = lines.IndexOf("선발 로테이션");
        int bullpen = lines.IndexOf("불펜");
        List<PlayerData> pitchers = DataLoader.Instance.GetTeamPlayers(1).Where(p => p.IsPitcher()).ToList();

        // The lines between the rotation and bullpen headings are the starters.
        List<string> starters = lines.Skip(rotation + 1).Take(bullpen - rotation - 1).ToList();
        Assert.Equal(5, starters.Count);
        // Single throws unless exactly one pitcher matches the ". name  |" text, so each starter
        // line must name one distinct pitcher whose position is SP.
        Assert.All(starters, s => Assert.Equal("SP", pitchers.Single(p => s.Contains(". " + p.name + "  |")).position));
        // The third cell of each bullpen row is the position; sorted, they must be exactly one CP
        // and two RP.
        List<string> relievers = lines.Skip(bullpen + 1).Where(l => l.Contains("  |  ")).Select(l => l.Split("  |  ")[2]).ToList();
        Assert.Equal(new[] { "CP", "RP", "RP" }, relievers.OrderBy(p => p));
    }

    [Fact]
    public void OneSectionIsShownAtATimeWithItsButtonSelected()
    {
        EnterLobby("서울 타이탄즈");
        LobbyController lobby = Object.FindFirstObjectByType<LobbyController>();
        Play.Do("click 선수단", "click 팀 관리");

        Assert.False(lobby.rosterPanel.activeSelf);
        Assert.True(lobby.teamManagementPanel.activeSelf);
        Assert.True(lobby.mainPanel.activeSelf);
        Assert.True(lobby.teamManagementMenuButton.selectedBar.activeSelf);
        Assert.False(lobby.rosterMenuButton.selectedBar.activeSelf);

        // Opening a player's detail and then settings must hide the detail view along with the
        // other sections.
        Play.Do("click 선수단", "click 류상훈", "click 설정");

        Assert.True(lobby.settingsPanel.activeSelf);
        Assert.False(lobby.rosterPanel.activeSelf);
        Assert.False(lobby.teamManagementPanel.activeSelf);
        Assert.False(lobby.playerDetailUIController.gameObject.activeSelf);
        Assert.True(lobby.settingsMenuButton.selectedBar.activeSelf);

        // 선택된 버튼은 강조 테두리를 지키고 그림자는 따로 붙는다
        GameObject selected = lobby.settingsMenuButton.gameObject;
        Assert.Equal((Color)new Color32(120, 203, 255, 220), selected.GetComponent<Outline>().effectColor);
        // Outline derives from Shadow in Unity UI, so outlines are filtered out to require exactly
        // one plain shadow.
        Assert.Single(selected.GetComponents<Shadow>(), s => !(s is Outline));
    }
}
