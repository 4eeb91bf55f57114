/*
 * Places nine colored dots on a UI canvas as baseball fielders and animates them during a play.
 * SpawnFielders creates the dots at positions derived from the base anchors. StartRealtimeDefense
 * picks the fielder responsible for a batted ball, sends that fielder to the landing spot and
 * sends the first baseman to cover. The throw coroutines then move the ball through
 * BallController, ReturnAllFielders sends everyone home, and IdleStep adds small jitter between
 * plays. All methods share two arrays indexed by fielder number: the dots, and the running
 * directed-move coroutine for each dot.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FielderController : MonoBehaviour
{
    [Header("필수 연결")]
    public Canvas gameCanvas;

    [Header("프리팹")]
    public GameObject defenderPrefab;

    [Header("내야 위치")]
    public RectTransform pitcherPos;
    public RectTransform catcherPos;
    public RectTransform firstBasePos;
    public RectTransform secondBasePos;
    public RectTransform thirdBasePos;

    [Header("외야 기준 위치")]
    public RectTransform outfieldCenterPos;

    /// <summary>
    /// Index i is the fielder number used throughout: 0 pitcher, 1 catcher, 2 first base, 3 second
    /// base, 4 third base, 5 shortstop, and 6 to 8 left, center and right field.
    /// </summary>
    private GameObject[] fielderDots = new GameObject[9];
    /// <summary>
    /// A non-null entry marks a fielder as being under a directed move. Entries stay set after the
    /// move finishes, until ReturnAllFielders or ClearFielders resets them, and this keeps IdleStep
    /// from jittering that fielder in the meantime.
    /// </summary>
    private Coroutine[] fielderCoroutines = new Coroutine[9];

    /// <summary>
    /// Exposes the live array itself, so callers see slots become null after ClearFielders.
    /// </summary>
    public GameObject[] Fielders => fielderDots;

    public void SpawnFielders(Color teamColor)
    {
        // Clearing first stops any running moves and destroys the previous dots, so calling this
        // again replaces the set rather than stacking a second one.
        ClearFielders();

        for (int i = 0; i < fielderDots.Length; i++)
        {
            GameObject dotObj = Instantiate(defenderPrefab, gameCanvas.transform);
            RectTransform rt = dotObj.GetComponent<RectTransform>();

            rt.anchoredPosition = GetDefaultPosition(i);

            // The color is applied only when the prefab has an Image; otherwise the dot keeps its
            // prefab color.
            Image img = dotObj.GetComponent<Image>();
            if (img != null)
            {
                img.color = teamColor;
            }

            fielderDots[i] = dotObj;
        }
    }

    public void ClearFielders()
    {
        for (int i = 0; i < fielderDots.Length; i++)
        {
            if (fielderDots[i] != null)
            {
                // Nulling the coroutine slot together with the dot resets the idle-gating state
                // for that index.
                if (fielderCoroutines[i] != null)
                {
                    StopCoroutine(fielderCoroutines[i]);
                    fielderCoroutines[i] = null;
                }

                Destroy(fielderDots[i]);
                fielderDots[i] = null;
            }
        }
    }

    /// <summary>
    /// Returns the chosen fielder index, or -1 when no fielder exists, in which case no chase
    /// starts. Callers pass this index on to the throw coroutines.
    /// </summary>
    public int StartRealtimeDefense(BattedBall ball)
    {
        int fielderIndex = GetResponsibleFielder(ball);

        if (IsValidFielder(fielderIndex))
        {
            // Stopping the running move first keeps two coroutines from writing the same dot's
            // position each frame.
            if (fielderCoroutines[fielderIndex] != null)
            {
                StopCoroutine(fielderCoroutines[fielderIndex]);
            }

            fielderCoroutines[fielderIndex] = StartCoroutine(ChaseBallCoroutine(fielderIndex, ball));
        }

        // 홈런 타구는 1루수가 베이스커버하지 않도록 함
        if (ball.intendedResult != AtBatResult.HomeRun)
        {
            // firstBasePos is the bag itself, not the first baseman's default spot (which is
            // offset by (-55, 65)), so this moves him onto the base in 0.8 s. The move is skipped
            // when he is the chaser himself.
            int firstBaseIndex = 2;

            if (fielderIndex != firstBaseIndex && IsValidFielder(firstBaseIndex))
            {
                if (fielderCoroutines[firstBaseIndex] != null)
                {
                    StopCoroutine(fielderCoroutines[firstBaseIndex]);
                }

                fielderCoroutines[firstBaseIndex] = StartCoroutine(
                    LinearMove(
                        fielderDots[firstBaseIndex],
                        fielderDots[firstBaseIndex].GetComponent<RectTransform>().anchoredPosition,
                        firstBasePos.anchoredPosition,
                        0.8f
                    )
                );
            }
        }

        return fielderIndex;
    }

    /// <summary>
    /// Moves the chosen fielder from its current spot toward the ball's landing position, at a
    /// speed taken from GetChaseSpeed.
    /// </summary>
    private IEnumerator ChaseBallCoroutine(int fielderIndex, BattedBall ball)
    {
        GameObject obj = fielderDots[fielderIndex];
        RectTransform rt = obj.GetComponent<RectTransform>();

        Vector2 from = rt.anchoredPosition;
        Vector2 to = ball.landingPos;

        // 홈런은 수비수가 공보다 머리 위로 달려가는 부자연스러움 방지
        if (ball.intendedResult == AtBatResult.HomeRun)
        {
            Vector2 dir = (to - from).normalized;
            // Home runs cut the run to 35% of the distance, capped at 95 units: a 400-unit gap
            // becomes min(95, 140) = 95, and a 200-unit gap becomes 70.
            float chaseDistance = Mathf.Min(95.0f, Vector2.Distance(from, to) * 0.35f);
            to = from + dir * chaseDistance;
        }

        float speed = GetChaseSpeed(fielderIndex, ball);
        // Duration is distance divided by speed, kept within 0.5 to 3.5 s. For example, 420 units
        // at 210 gives 2.0 s, while 60 units at 235 would be 0.26 s and is raised to 0.5 s.
        float duration = Mathf.Clamp(Vector2.Distance(from, to) / speed, 0.5f, 3.5f);

        yield return StartCoroutine(LinearMove(obj, from, to, duration));

        // 안타일 때는 도착 후 0.22초 정지
        if (IsHit(ball))
        {
            yield return new WaitForSeconds(0.22f);
        }
    }

    /// <summary>
    /// Throws from the fielder's current position to where the first baseman stands now (after any
    /// base-cover move), not to the bag. Flight time uses 550 units per second, kept within 0.25 to
    /// 0.95 s: 330 units takes 0.6 s, and 700 units is capped at 0.95 s. The caller must run this
    /// as a coroutine; it ends when MoveBall finishes.
    /// </summary>
    public IEnumerator ThrowToFirstBaseman(int fielderIndex, BallController ballController)
    {
        if (!IsValidFielder(fielderIndex)) yield break;

        Vector2 from = fielderDots[fielderIndex].GetComponent<RectTransform>().anchoredPosition;
        int firstBaseIndex = 2;

        if (!IsValidFielder(firstBaseIndex)) yield break;

        Vector2 to = fielderDots[firstBaseIndex].GetComponent<RectTransform>().anchoredPosition;
        float distance = Vector2.Distance(from, to);
        float duration = Mathf.Clamp(distance / 550.0f, 0.25f, 0.95f);

        yield return StartCoroutine(ballController.MoveBall(from, to, duration));
    }


    /// <summary>
    /// Runs only for hits. It relays the ball from the fielder to a cutoff man chosen by
    /// GetCutoffReceiverIndex, then to the second baseman, timing each leg like
    /// ThrowToFirstBaseman.
    /// </summary>
    public IEnumerator ThrowAfterHit(int fielderIndex, BattedBall ball, BallController ballController)
    {
        if (!IsValidFielder(fielderIndex)) yield break;
        if (!IsHit(ball)) yield break;

        Vector2 from = fielderDots[fielderIndex].GetComponent<RectTransform>().anchoredPosition;
        int receiverIndex = GetCutoffReceiverIndex(fielderIndex, ball);

        if (!IsValidFielder(receiverIndex)) yield break;

        Vector2 middleTo = fielderDots[receiverIndex].GetComponent<RectTransform>().anchoredPosition;
        float firstDuration = Mathf.Clamp(Vector2.Distance(from, middleTo) / 550.0f, 0.25f, 0.95f);

        yield return StartCoroutine(ballController.MoveBall(from, middleTo, firstDuration));

        // 중계 후 2루수에게 한 번 더 송구함
        int secondBaseIndex = 3;

        // When the cutoff man is the second baseman himself (throws from center field), this leg
        // has zero length and takes the 0.25 s minimum.
        if (IsValidFielder(secondBaseIndex))
        {
            Vector2 secondBaseTo = fielderDots[secondBaseIndex].GetComponent<RectTransform>().anchoredPosition;
            float secondDuration = Mathf.Clamp(Vector2.Distance(middleTo, secondBaseTo) / 550.0f, 0.25f, 0.95f);

            yield return StartCoroutine(ballController.MoveBall(middleTo, secondBaseTo, secondDuration));
        }
    }

    /// <summary>
    /// Starts a 1.05 s return for every fielder in parallel, then waits that same time before
    /// clearing all coroutine slots, which lets IdleStep move everyone again. Idle jitter moves are
    /// not stored in the slots, so they are not stopped here.
    /// </summary>
    public IEnumerator ReturnAllFielders()
    {
        for (int i = 0; i < fielderDots.Length; i++)
        {
            if (IsValidFielder(i))
            {
                if (fielderCoroutines[i] != null)
                {
                    StopCoroutine(fielderCoroutines[i]);
                }

                RectTransform rt = fielderDots[i].GetComponent<RectTransform>();

                fielderCoroutines[i] = StartCoroutine(
                    LinearMove(
                        fielderDots[i],
                        rt.anchoredPosition,
                        GetDefaultPosition(i),
                        1.05f
                    )
                );
            }
        }

        yield return new WaitForSeconds(1.05f);
        // Clearing only after the wait keeps IdleStep from starting jitter moves that would fight
        // the return moves.
        System.Array.Clear(fielderCoroutines, 0, fielderCoroutines.Length);
    }

    /// <summary>
    /// Nudges each idle fielder toward a random point within 4 units of its default position over
    /// 0.35 s. It skips the catcher and any fielder whose slot is set. The jitter coroutines are
    /// not stored, so they never mark a fielder as busy.
    /// </summary>
    public void IdleStep()
    {
        for (int i = 0; i < fielderDots.Length; i++)
        {
            if (!IsValidFielder(i)) continue;

            // 포수(1번)는 제자리 유지
            if (i == 1) continue;

            // 이동 코루틴이 지정된 야수는 대기 애니메이션에서 움직이지 않음
            if (fielderCoroutines[i] != null) continue;

            Vector2 baseTarget = GetDefaultPosition(i);
            Vector2 jitter = Random.insideUnitCircle * 4.0f;

            RectTransform rt = fielderDots[i].GetComponent<RectTransform>();

            StartCoroutine(
                LinearMove(
                    fielderDots[i],
                    rt.anchoredPosition,
                    baseTarget + jitter,
                    0.35f
                )
            );
        }
    }

    /// <summary>
    /// Picks the fielder by the intended result. Home runs, doubles, triples and non-grounder
    /// singles go to the nearest outfielder. Ground outs and bunts go to the nearest of pitcher,
    /// first, second, third and shortstop, never the catcher. Everything else, including grounder
    /// singles and fly outs, goes to the nearest of all nine. Distances use the current dot
    /// positions, not the defaults.
    /// </summary>
    public int GetResponsibleFielder(BattedBall ball)
    {
        AtBatResult r = ball.intendedResult;

        // 홈런성 타구는 좌익수/중견수/우익수 중 가장 가까운 수비수가 낙하 지점까지 뛰어감
        if (r == AtBatResult.HomeRun)
        {
            return GetClosestFielderFromCandidates(
                ball.landingPos,
                new int[] { 6, 7, 8 }
            );
        }

        // 큰 타구는 외야수 중 가장 가까운 수비수가 처리
        if (r == AtBatResult.Double || r == AtBatResult.Triple)
        {
            return GetClosestFielderFromCandidates(
                ball.landingPos,
                new int[] { 6, 7, 8 }
            );
        }

        // 땅볼이 아닌 단타는 외야수 중 가장 가까운 수비수가 처리
        if (r == AtBatResult.Single && !ball.isGrounder)
        {
            return GetClosestFielderFromCandidates(
                ball.landingPos,
                new int[] { 6, 7, 8 }
            );
        }

        if (r == AtBatResult.GroundOut || r == AtBatResult.Bunt)
        {
            return GetClosestFielderFromCandidates(
                ball.landingPos,
                new int[] { 0, 2, 3, 4, 5 }
            );
        }

        // 나머지는 전체 수비수 중 가장 가까운 선수
        return GetClosestFielder(ball.landingPos);
    }

    /// <summary>
    /// Ties keep the lower index because the comparison is strict. Returns -1 if no fielder exists.
    /// </summary>
    public int GetClosestFielder(Vector2 pos)
    {
        int closestIndex = -1;
        float closestDistance = float.MaxValue;

        for (int i = 0; i < fielderDots.Length; i++)
        {
            if (!IsValidFielder(i)) continue;

            RectTransform rt = fielderDots[i].GetComponent<RectTransform>();
            float distance = Vector2.Distance(rt.anchoredPosition, pos);

            if (distance < closestDistance)
            {
                closestDistance = distance;
                closestIndex = i;
            }
        }

        return closestIndex;
    }

    /// <summary>
    /// Maps indices 0 to 8 to position labels, with a generic label for any other index, including
    /// -1.
    /// </summary>
    public string GetFielderName(int index)
    {
        switch (index)
        {
            case 0: return "투수";
            case 1: return "포수";
            case 2: return "1루수";
            case 3: return "2루수";
            case 4: return "3루수";
            case 5: return "유격수";
            case 6: return "좌익수";
            case 7: return "중견수";
            case 8: return "우익수";
            default: return "야수";
        }
    }

    /// <summary>
    /// Any fielder other than 6, 7 or 8 relays to the first baseman. For the corner outfielders,
    /// doubles and triples move the relay man toward second base.
    /// </summary>
    private int GetCutoffReceiverIndex(int fielderIndex, BattedBall ball)
    {
        if (fielderIndex == 6) // 좌익수: 유격수 또는 3루수
        {
            if (ball.intendedResult == AtBatResult.Double || ball.intendedResult == AtBatResult.Triple)
                return 5;

            return 4;
        }

        if (fielderIndex == 7) // 중견수: 2루수
        {
            return 3;
        }

        if (fielderIndex == 8) // 우익수: 2루수 또는 1루수
        {
            if (ball.intendedResult == AtBatResult.Double || ball.intendedResult == AtBatResult.Triple)
                return 3;

            return 2;
        }

        return 2;
    }

    private bool IsHit(BattedBall ball)
    {
        return ball.intendedResult == AtBatResult.Single ||
               ball.intendedResult == AtBatResult.Double ||
               ball.intendedResult == AtBatResult.Triple;
    }

    /// <summary>
    /// Same scan as GetClosestFielder, limited to the given indices. If none of them exists it
    /// falls back to all fielders, so it returns -1 only when no fielder exists at all.
    /// </summary>
    private int GetClosestFielderFromCandidates(Vector2 pos, int[] candidates)
    {
        int closestIndex = -1;
        float closestDistance = float.MaxValue;

        foreach (int i in candidates)
        {
            if (!IsValidFielder(i)) continue;

            RectTransform rt = fielderDots[i].GetComponent<RectTransform>();
            float distance = Vector2.Distance(rt.anchoredPosition, pos);

            if (distance < closestDistance)
            {
                closestDistance = distance;
                closestIndex = i;
            }
        }

        // 후보 수비수를 찾지 못하면 전체에서 찾음
        if (closestIndex == -1)
        {
            return GetClosestFielder(pos);
        }

        return closestIndex;
    }

    /// <summary>
    /// Positions are read from the scene anchors on each call, so moving an anchor moves the home
    /// spot. The second baseman and shortstop mirror each other at ±145 x from second base. The
    /// corner outfielders sit ±420 from the outfield center, with center field 100 units deeper
    /// (135 vs 35). An out-of-range index gives the canvas origin.
    /// </summary>
    private Vector2 GetDefaultPosition(int index)
    {
        Vector2 outfieldCenter = outfieldCenterPos.anchoredPosition;

        switch (index)
        {
            case 0: // 투수
                return pitcherPos.anchoredPosition;

            case 1: // 포수
                return catcherPos.anchoredPosition;

            case 2: // 1루수
                return firstBasePos.anchoredPosition + new Vector2(-55.0f, 65.0f);

            case 3: // 2루수
                return secondBasePos.anchoredPosition + new Vector2(145.0f, 15.0f);

            case 4: // 3루수
                return thirdBasePos.anchoredPosition + new Vector2(55.0f, 65.0f);

            case 5: // 유격수
                return secondBasePos.anchoredPosition + new Vector2(-145.0f, 15.0f);

            case 6: // 좌익수
                return outfieldCenter + new Vector2(-420.0f, 35.0f);

            case 7: // 중견수
                return outfieldCenter + new Vector2(0.0f, 135.0f);

            case 8: // 우익수
                return outfieldCenter + new Vector2(420.0f, 35.0f);

            default:
                return Vector2.zero;
        }
    }

    /// <summary>
    /// Index 6 and up are outfielders. They run faster on hits (210 vs 190) and on fly outs (255 vs
    /// 230); ground outs use 235 for everyone, and other results use 220.
    /// </summary>
    private float GetChaseSpeed(int index, BattedBall ball)
    {
        if (IsHit(ball))
        {
            return index >= 6 ? 210.0f : 190.0f;
        }

        if (ball.intendedResult == AtBatResult.FlyOut)
        {
            return index >= 6 ? 255.0f : 230.0f;
        }

        if (ball.intendedResult == AtBatResult.GroundOut)
        {
            return 235.0f;
        }

        return 220.0f;
    }

    private bool IsValidFielder(int index)
    {
        return index >= 0 && index < fielderDots.Length && fielderDots[index] != null;
    }

    /// <summary>
    /// Eases the dot between two points with smoothstep and snaps to the exact target at the end. A
    /// zero or negative duration skips the loop and jumps straight to the target.
    /// </summary>
    private IEnumerator LinearMove(GameObject obj, Vector2 from, Vector2 to, float duration)
    {
        if (obj == null) yield break;

        RectTransform rt = obj.GetComponent<RectTransform>();
        float elapsed = 0.0f;

        while (elapsed < duration)
        {
            // 이동 중 오브젝트가 제거되면 코루틴을 중단함
            if (obj == null) yield break;

            elapsed += Time.deltaTime;
            float t = Mathf.Clamp01(elapsed / duration);

            // 부드러운 가속/감속
            float smooth = t * t * (3.0f - 2.0f * t);
            rt.anchoredPosition = Vector2.Lerp(from, to, smooth);

            yield return null;
        }

        if (obj != null)
        {
            rt.anchoredPosition = to;
        }
    }
}
