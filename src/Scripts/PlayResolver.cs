/*
 * Turns a batter-versus-pitcher matchup into a BattedBall. Batting and pitching ratings set the
 * odds of a grounder, fly ball or line drive, and that type picks one of the scene's 2D collider
 * zones. A landing point is then sampled inside the zone, and the result comes from the zone and
 * from how far the point lies past second base. The base RectTransforms supply world positions for
 * the direction and distance checks, and homePos also locates the Canvas whose local space
 * receives the landing point.
 */
using UnityEngine;

/// <summary>
/// 타구 좌표 계산
/// </summary>
public class PlayResolver : MonoBehaviour
{
    /// <summary>
    /// Only the world position of each base is read; homePos is the origin for direction and
    /// distance, and firstBase, secondBase and homePos set the hit-length scale.
    /// </summary>
    [Header("기준 위치")]
    public RectTransform homePos;
    public RectTransform firstBasePos;
    public RectTransform secondBasePos;
    public RectTransform thirdBasePos;

    /// <summary>
    /// Zones are queried in world space through bounds and OverlapPoint, so each collider must
    /// cover the matching area of the field art.
    /// </summary>
    [Header("타구 구역")]
    public Collider2D zoneInfield;
    public Collider2D zoneOutfield;
    public Collider2D zoneHomerun;
    public Collider2D zoneFoul;

    // ==============================================================================
    // 타구 시작 준비 (방망이와 공이 만난 지점에서 날아갈 궤적과 도착지 산정)
    // ==============================================================================
    public BattedBall GenerateBattedBall(PlayerData batter, PlayerData pitcher)
    {
        BattedBall ball = new BattedBall();
        
        float power = batter.stats.power;
        float contact = batter.stats.contact;
        float stuff = pitcher.stats.stuff;

        bool isPull = batter.traits.Contains("Pull_Hitter");
        bool isPush = batter.traits.Contains("Push_Hitter");
        bool isLeftHanded = batter.bat_hand == "L";

        Vector3 homeWorldPos = homePos.position;

        // One roll falls into three bands: below groundoutThreshold is a grounder, up to
        // groundoutThreshold plus homerunThreshold is a fly ball, and the rest is a line drive.
        // With power 60, contact 50 and stuff 50 the bands are 0.40 and 0.35, so 40% grounders,
        // 35% fly balls and 25% line drives. At both clamp maxima the bands add up to 1.03,
        // leaving no line drives.
        float homerunThreshold = Mathf.Clamp(0.25f + (power / 300f) - (stuff / 500f), 0.18f, 0.48f);
        float groundoutThreshold = Mathf.Clamp(0.45f - (power / 400f) + (contact / 500f), 0.25f, 0.55f);

        float rand = Random.value;
        
        Collider2D chosenZone = zoneOutfield;

        if (rand < groundoutThreshold)
        {
            ball.isGrounder = true;
            ball.hangTime = Random.Range(0.6f, 1.1f);
            chosenZone = zoneInfield;
        }
        else if (rand < groundoutThreshold + homerunThreshold)
        {
            ball.isFlyBall = true;
            ball.hangTime = Random.Range(2.2f, 3.8f);

            // Only fly balls can reach the home-run zone; power 60 against stuff 50 gives
            // 0.071-0.042≈0.029, kept within 1%–15%. A fly ball that is not a home run lands in
            // the foul zone 15% of the time.
            float hrProbability = Mathf.Clamp((power / 850f) - (stuff / 1200f), 0.01f, 0.15f);
            
            if (Random.value < hrProbability)
            {
                chosenZone = zoneHomerun;
            }
            else
            {
                if (Random.value < 0.15f)
                {
                    chosenZone = zoneFoul;
                }
                else
                {
                    chosenZone = zoneOutfield;
                }
            }
        }
        else
        {
            // Line drives always target the outfield zone, so only they reach the distance tiers
            // below.
            ball.isLineDrive = true;
            ball.hangTime = Random.Range(0.6f, 1.2f);
            chosenZone = zoneOutfield;
        }

        // 만약 타입에 맞는 구역이 씬에 없어도 게임이 뻗지 않도록 Outfield로 대체
        if (chosenZone == null)
        {
            chosenZone = zoneOutfield;
        }

        // 구역 가로세로 사각형 범위
        Bounds zoneBounds = chosenZone.bounds;
        Vector3 targetWorldPos = zoneBounds.center;

        // landingPos is expressed in the local space of the Canvas above homePos, so it lines up
        // with UI elements placed under that canvas.
        RectTransform canvasRect = homePos.GetComponentInParent<Canvas>().GetComponent<RectTransform>();

        // 타구 지역 안에 들어갈 때까지 랜덤 좌표 샘플링 (Directional Bias 및 원뿔형 보정)
        for (int attempts = 0; attempts < 100; attempts++)
        {
            // Rejection sampling draws a point from the zone's axis-aligned box and keeps it only
            // if it is inside the collider shape and, for outfield non-grounders, on the batter's
            // favored side. After 100 misses targetWorldPos stays at the box center, which can lie
            // outside an irregular collider.
            Vector2 randomPoint = new Vector2(
                Random.Range(zoneBounds.min.x, zoneBounds.max.x),
                Random.Range(zoneBounds.min.y, zoneBounds.max.y)
            );

            if (chosenZone.OverlapPoint(randomPoint))
            {
                if (chosenZone == zoneOutfield && !ball.isGrounder)
                {
                    Vector2 direction = (randomPoint - (Vector2)homeWorldPos).normalized;
                    // SignedAngle from straight up is positive counterclockwise, which is left of
                    // home when y points up. Pull keeps the left side for right-handers and the
                    // right side for left-handers, and push is the mirror. Pull wins when both
                    // traits are present; with neither trait, any direction passes.
                    float signedAngle = Vector2.SignedAngle(Vector2.up, direction);
                    bool isDesiredDirection = true;

                    if (isPull)
                    {
                        if (isLeftHanded)
                        {
                            if (signedAngle > 0f) isDesiredDirection = false;
                        }
                        else
                        {
                            if (signedAngle < 0f) isDesiredDirection = false;
                        }
                    }
                    else if (isPush)
                    {
                        if (isLeftHanded)
                        {
                            if (signedAngle < 0f) isDesiredDirection = false;
                        }
                        else
                        {
                            if (signedAngle > 0f) isDesiredDirection = false;
                        }
                    }

                    if (!isDesiredDirection)
                    {
                        // 타자 성향에 맞지 않는 방향일 경우 재추첨
                        continue;
                    }
                }

                targetWorldPos = randomPoint;
                break;
            }
        }

        // 최종 착지 좌표를 캔버스 로컬 좌표로 안전하게 변환하여 타구 오브젝트에 전달
        ball.landingPos = canvasRect.InverseTransformPoint(targetWorldPos);

        // 결과 판정: 홈런 구역은 홈런, 땅볼은 땅볼아웃, 그 밖의 뜬공(외야/파울)은 플라이아웃,
        // 라인드라이브는 2루 베이스 너머로 얼마나 깊이 떨어졌는지(베이스 간 거리 기준)에 따라 단타/2루타/3루타
        float baseLength = Vector2.Distance(firstBasePos.position, secondBasePos.position);
        // beyondSecond is landing distance minus second base's distance from home, judged against
        // baseLength. With baseLength 100 and second base 141 away, a landing 300 away gives 159 >
        // 150, a triple. A landing 260 away gives 119, a double. Anything up to 241 is a single,
        // including landings short of second (negative values).
        float beyondSecond = Vector2.Distance(homeWorldPos, targetWorldPos) - Vector2.Distance(homeWorldPos, secondBasePos.position);

        // The zone check runs first so a home run wins. Grounders and fly balls, foul ones
        // included, become outs and leave batterTargetBase unassigned here.
        if (chosenZone == zoneHomerun)
        {
            ball.intendedResult = AtBatResult.HomeRun;
            ball.batterTargetBase = 4;
        }
        else if (ball.isGrounder)
        {
            ball.intendedResult = AtBatResult.GroundOut;
        }
        else if (ball.isFlyBall)
        {
            ball.intendedResult = AtBatResult.FlyOut;
        }
        else if (beyondSecond > baseLength * 1.5f)
        {
            ball.intendedResult = AtBatResult.Triple;
            ball.batterTargetBase = 3;
        }
        else if (beyondSecond > baseLength)
        {
            ball.intendedResult = AtBatResult.Double;
            ball.batterTargetBase = 2;
        }
        else
        {
            ball.intendedResult = AtBatResult.Single;
            ball.batterTargetBase = 1;
        }

        return ball;
    }
}
