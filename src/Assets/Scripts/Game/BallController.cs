/*
 * Keeps at most one ball dot on the game canvas, cloned from ballPrefab on the first move and
 * reused by later moves until ClearBall destroys it. MoveBall is a coroutine that interpolates the
 * dot's anchoredPosition over the given time. MoveBattedBall runs it from a start point to the
 * batted ball's landing spot over its hang time.
 */
using System.Collections;
using UnityEngine;

public class BallController : MonoBehaviour
{
    [Header("필수 연결")]
    public Canvas gameCanvas;

    [Header("프리팹")]
    public GameObject ballPrefab;

    private GameObject ballDot;

    public void ClearBall()
    {
        if (ballDot != null) Destroy(ballDot);
        ballDot = null;
    }

    // 공 점을 보이게 하고 from에서 to까지 duration초 동안 옮긴다
    public IEnumerator MoveBall(Vector2 from, Vector2 to, float duration)
    {
        if (ballDot == null) ballDot = Instantiate(ballPrefab, gameCanvas.transform);

        // The local copy lets a run that outlives ClearBall see its own dot as destroyed and stop,
        // rather than moving a newer one.
        GameObject dot = ballDot;
        RectTransform rt = dot.GetComponent<RectTransform>();
        float elapsed = 0f;

        while (elapsed < duration)
        {
            if (dot == null) yield break;
            elapsed += Time.deltaTime;
            rt.anchoredPosition = Vector2.Lerp(from, to, Mathf.Clamp01(elapsed / duration));
            yield return null;
        }

        if (dot != null) rt.anchoredPosition = to;
    }

    // 타자 위치에서 낙구 지점까지 체공 시간 동안 날아간다
    public IEnumerator MoveBattedBall(BattedBall ball, Vector2 from)
    {
        return MoveBall(from, ball.landingPos, ball.hangTime);
    }
}
