using UnityEngine;

/// <summary>
/// 타구 판정 결과표
/// </summary>
public class PlayResult
{
    public BattedBall ball;
    public AtBatResult resultType;
    public int batterTargetBase; // 타자가 뛰어야 할 최우선 목적지 베이스
    /// <summary>
    /// isOut is stored apart from resultType, and nothing here derives one from the other.
    /// </summary>
    public bool isOut;
}
