/*
 * Serializable lineup for one team: a list of slots, each tying a player id and position to a
 * batting order. SetBatter keeps one slot per order by overwriting a matching slot in place. New
 * slots are appended, so list order follows insertion, not batting order.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class BatterLineupSlot
{
    public int playerId;
    public string position;
    public int battingOrder;
}

[Serializable]
public class TeamLineupData
{
    public int teamId;
    public List<BatterLineupSlot> batters = new List<BatterLineupSlot>();

    public TeamLineupData(int teamId)
    {
        this.teamId = teamId;
    }

    // 해당 타순의 슬롯을 채운다 (없으면 새로 추가)
    public void SetBatter(int order, int playerId, string position)
    {
        BatterLineupSlot slot = batters.Find(x => x.battingOrder == order);

        if (slot == null)
        {
            slot = new BatterLineupSlot { battingOrder = order };
            batters.Add(slot);
        }

        slot.playerId = playerId;
        slot.position = position;
    }
}
