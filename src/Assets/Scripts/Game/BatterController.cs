/*
 * Stands one batter dot beside home plate in the batting team's colour and can run it to first
 * base as a coroutine. SpawnBatter replaces any earlier dot. TakeCurrentBatterDot hands the dot
 * off, so later RemoveBatter or Clear calls no longer destroy it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BatterController : MonoBehaviour
{
    [Header("필수 연결")]
    public Canvas gameCanvas;

    [Header("프리팹")]
    public GameObject batterPrefab;

    [Header("베이스 위치")]
    public RectTransform homePos;
    public RectTransform firstBasePos;

    private GameObject currentBatterDot;

    public GameObject CurrentBatterDot => currentBatterDot;

    // 홈플레이트 옆 타석에 공격팀 색의 타자 점을 세운다
    public void SpawnBatter(PlayerData player, Color color)
    {
        RemoveBatter();

        currentBatterDot = Instantiate(batterPrefab, gameCanvas.transform);
        currentBatterDot.GetComponent<RectTransform>().anchoredPosition = homePos.anchoredPosition + new Vector2(-28f, 0f);

        Image img = currentBatterDot.GetComponent<Image>();
        if (img != null) img.color = color;
    }

    // 타자 점을 주자 쪽(RunnerController)에 넘기고 잊는다
    public GameObject TakeCurrentBatterDot()
    {
        GameObject dot = currentBatterDot;
        currentBatterDot = null;
        return dot;
    }

    public void RemoveBatter()
    {
        if (currentBatterDot != null) Destroy(currentBatterDot);
        currentBatterDot = null;
    }

    public void Clear()
    {
        RemoveBatter();
    }

    // 1루로 뛴다: 빠른 선수일수록 빨리 도착
    public void StartRunToFirst(PlayerData player)
    {
        if (currentBatterDot == null) return;

        // Speed is clamped to 30..95, with 55 used when the player or stats are missing. For
        // example, speed 55 gives t = 25/65 ≈ 0.385 and a run of 1.6 - 0.45 × 0.385 ≈ 1.43 s,
        // while speed 95 gives 1.15 s.
        float speed = player != null && player.stats != null ? Mathf.Clamp(player.stats.speed, 30f, 95f) : 55f;
        float duration = Mathf.Lerp(1.6f, 1.15f, (speed - 30f) / (95f - 30f));
        // The coroutine holds its own dot reference, so the run continues after the dot is handed
        // off.
        StartCoroutine(RunToFirst(currentBatterDot, duration));
    }

    private IEnumerator RunToFirst(GameObject dot, float duration)
    {
        RectTransform rt = dot.GetComponent<RectTransform>();
        Vector2 from = rt.anchoredPosition;
        float elapsed = 0f;

        while (elapsed < duration)
        {
            if (dot == null) yield break;
            elapsed += Time.deltaTime;
            // On the last step elapsed is at least duration, so the clamp gives 1 and the dot ends
            // exactly on first base.
            rt.anchoredPosition = Vector2.Lerp(from, firstBasePos.anchoredPosition, Mathf.Clamp01(elapsed / duration));
            yield return null;
        }
    }
}
