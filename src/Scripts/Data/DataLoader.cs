/*
 * Loads all teams and players once from the teams and players JSON text assets in Resources and
 * serves lookups from them. The first instance becomes the static Instance and survives scene
 * loads; any later one destroys its whole GameObject. If either asset is missing, both lists stay
 * empty, so lookups give an empty list or null.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataLoader : MonoBehaviour
{
    public static DataLoader Instance;

    public List<TeamData> allTeams = new List<TeamData>();
    List<PlayerData> allPlayers = new List<PlayerData>();

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            LoadData();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void LoadData()
    {
        TextAsset teamsJson = Resources.Load<TextAsset>("teams");
        TextAsset playersJson = Resources.Load<TextAsset>("players");

        if (teamsJson == null || playersJson == null)
        {
            Debug.LogError("teams.json or players.json is missing in Resources.");
            return;
        }

        allTeams = JsonUtility.FromJson<TeamDataList>(teamsJson.text).teams;
        allPlayers = JsonUtility.FromJson<PlayerDataList>(playersJson.text).players;
    }

    public List<PlayerData> GetTeamPlayers(int teamId)
    {
        return allPlayers.FindAll(p => p.team_id == teamId);
    }

    public TeamData GetTeamById(int id)
    {
        return allTeams.Find(t => t.id == id);
    }
}
