using UnityEngine;

/// <summary>
/// 타구 한 개의 성질과 착지 지점, 그리고 그 타구가 무엇이 될지
/// </summary>
public class BattedBall
{
    public bool isGrounder;
    public bool isFlyBall;
    public bool isLineDrive;
    public float hangTime;
    public Vector2 landingPos; // 캔버스 로컬 좌표
    public AtBatResult intendedResult;
    public int batterTargetBase; // 타자가 뛰어야 할 최우선 목적지 베이스 (4 = 홈)
}

public enum AtBatResult
{
    Single,
    Double,
    Triple,
    HomeRun,
    GroundOut,
    FlyOut,
    Bunt
}
