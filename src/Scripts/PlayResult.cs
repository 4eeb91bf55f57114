using UnityEngine;

/// <summary>
/// 10.7.9 [PlayResult.cs 파일 신설] 물리엔진 엔진에서 뽑아낸 타구 수학 배틀 결과표
/// </summary>
public class PlayResult
{
    public BattedBall ball;
    public AtBatResult resultType;
    public int batterTargetBase; // 타자가 뛰어야 할 최우선 목적지 베이스
    public bool isOut;
}
