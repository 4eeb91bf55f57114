/*
 * Defines serializable player records and derives simple ratings from them. PlayerStats holds
 * every ability score as an int. PlayerData wraps one player's profile around a PlayerStats, and
 * PlayerDataList wraps a list so a whole roster deserializes as one object. GetPotential builds on
 * GetOverallRating, which picks its stat set through IsPitcher.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;


[Serializable]
public class PlayerStats
{
    public int contact;
    public int power;
    public int bunt;
    public int eye;

    //Fielding Ability
    public int defense;
    public int catching;
    public int throwing;
    public int pickoff;

    //Pitching Ability
    public int control;
    public int stuff;
    public int breaking;

    //Mental Ability
    public int focus;
    public int judgement;
    public int clutch;
    public int competitiveness;
    public int leadership;
    public int teamwork;
    public int aggression;
    public int gameManagement;

    //Physical Ability
    public int speed;
    public int reflexes;
    public int arm;
    public int agility;
    public int stamina;
    public int flexibility;
    public int height;
    public int weight;

    //General Info
    public int reputation;
    public int professionalism;
    public int consistency;
    public int pressure;
    public int injuryFrequency;
    public int adaptability;
}

[Serializable]
public class PlayerData
{
    public int id;

    //Not Included In Data, Used To Show Custom Team Number For Specific Positions
    [NonSerialized]
    public int number;

    //General Info
    public string name;
    public int age;
    public int team_id;

    //Position
    public string position;
    public List<string> alt_positions;

    //Hand info
    public string throw_hand;
    public string bat_hand;
    public string nationality;
    public string personality;
    public int condition;
    public List<string> traits;

    //Ability
    public PlayerStats stats;

    //Return if the player is a pitcher
    public bool IsPitcher()
    {
        // Only the primary position counts, so a player with a pitching role only in alt_positions
        // returns false. The comparison is exact and case-sensitive.
        return position == "SP" || position == "RP" || position == "CP";
    }

    //Return overall rating based of position
    //ONLY BASIC CALCULATION
    public float GetOverallRating()
    {
        // Pitchers average 9 stats and everyone else 15. The int sum is divided by a float so the
        // fraction is kept, e.g. eight pitching stats of 60 and one of 61 give 541 / 9 ≈ 60.11.
        PlayerStats s = stats;

        if (this.IsPitcher())
        {
            return (
            s.control + s.stuff + s.breaking + s.pickoff + s.focus +
            s.competitiveness + s.gameManagement + s.stamina + s.arm
            ) / 9f;
        }

        return (
        s.contact + s.power + s.bunt + s.eye + s.defense +
        s.catching + s.throwing + s.focus + s.judgement + s.clutch + s.competitiveness + s.speed + s.reflexes + s.agility + s.stamina
        ) / 15f;
    }

    //Calculate the player's potential
    //ONLY BASIC CALCULATION
    public float GetPotential()
    {
        // Adds an age-based bonus to the current rating, capped at 100. Age 22 with rating 80 gets
        // +18 = 98, and age 20 with rating 80 reaches 105, capped to 100. Past 30 the rating is
        // returned unchanged.
        float current = GetOverallRating();

        if (age <= 21)
            return Mathf.Min(100, current + 25);
        if (age <= 23)
            return Mathf.Min(100, current + 18);
        if (age <= 25)
            return Mathf.Min(100, current + 12);
        if (age <= 27)
            return Mathf.Min(100, current + 7);
        if (age <= 30)
            return Mathf.Min(100, current + 3);

        return current;
    }

    //Check if the player can play certain positions
    public bool CanPlayPosition(string targetPosition)
    {
        // Returns true when the target matches the primary position or any alternate. A null
        // alt_positions list is treated as empty.
        if (position == targetPosition)
            return true;

        if (alt_positions != null && alt_positions.Contains(targetPosition))
            return true;

        return false;
    }
}

[Serializable]
public class PlayerDataList
{
    public List<PlayerData> players;
}
