/*
 * Serializable team record, plus a list wrapper so all teams load as one object.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TeamData
{
    public int id;
    public string name;
    public string city;
    public string mascot;
}

[Serializable]
public class TeamDataList
{
    public List<TeamData> teams;
}
