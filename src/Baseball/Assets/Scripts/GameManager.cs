/*
 * Keeps one persistent instance across scene loads, destroying later copies, and holds the chosen
 * team id and mode.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public int selectedTeamId = 1;
    public string selectedMode = "";
}
