/*
 * Tracks which of the three bases hold a runner and animates runner dots between base anchors on a
 * UI diamond. Base state lives in three parallel arrays indexed 0 to 2 for first to third, while
 * movement code treats -1 as home plate and 3 as home again after third. Methods that change
 * occupancy update the arrays at once and then start coroutines that move the dots, so a caller
 * reads the final state even while dots are still travelling. Dots in flight are listed in
 * tempRunners and the coroutines for a hit can be cancelled, which lets ClearAllRunners remove
 * everything between half innings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RunnerController : MonoBehaviour
{
    [Header("베이스 위치")]
    public RectTransform homePos;
    public RectTransform firstBasePos;
    public RectTransform secondBasePos;
    public RectTransform thirdBasePos;

    /// <summary>
    /// bases, baseRunners and baseRunnerDatas are kept in step: an occupied index holds true, its
    /// dot and its player data, and ClearBase resets all three together.
    /// </summary>
    private bool[] bases = new bool[3];
    private GameObject[] baseRunners = new GameObject[3];
    private PlayerData[] baseRunnerDatas = new PlayerData[3];
    /// <summary>
    /// Dots currently moving under RunnerMoveCoroutine; kept so ClearAllRunners can destroy dots
    /// that have already left the base arrays, such as a runner heading home.
    /// </summary>
    private List<GameObject> tempRunners = new List<GameObject>();
    /// <summary>
    /// Coroutines for runner advances on a hit, cancelled together by StopAllRunnerReactions when a
    /// new advance or home run starts.
    /// </summary>
    private List<Coroutine> runnerReactCoroutines = new List<Coroutine>();

    private Coroutine batterRunCoroutine;
    /// <summary>
    /// Returns the live array rather than a copy, so a caller holding it sees every later change.
    /// </summary>
    public bool[] Bases => bases;

    /// <summary>
    /// Stops the tracked batter and runner coroutines first, then destroys every dot on a base or
    /// in flight and empties all base state.
    /// </summary>
    public void ClearAllRunners()
    {
        StopBatterRun();
        StopAllRunnerReactions();

        for (int i = 0; i < 3; i++)
        {
            if (baseRunners[i] != null) Destroy(baseRunners[i]);
            baseRunners[i] = null;
            baseRunnerDatas[i] = null;
            bases[i] = false;
        }

        foreach (var g in tempRunners)
            if (g != null) Destroy(g);
        tempRunners.Clear();
    }

    /// <summary>
    /// Returns the runs a walk forces in, which is 1 only with the bases loaded. Runners move only
    /// when forced: with runners on first and third, the first-base runner goes to second and third
    /// stays. Pushes run from the lead base down so each target is free before it is filled, and
    /// the batter then takes first at 1.5 seconds per base.
    /// </summary>
    public int ProcessWalk(PlayerData batter, GameObject batterDot)
    {
        int runs = 0;
        if (bases[0] && bases[1] && bases[2])
        {
            runs = 1;
            StartCoroutine(RunToHomeAndDestroy(baseRunners[2], 2, false));
            ClearBase(2);
        }

        if (bases[0] && bases[1]) PushBaseRunner(1, 2);
        if (bases[0]) PushBaseRunner(0, 1);

        StartCoroutine(RunnerMoveCoroutine(batterDot, -1, 0, false, 1.5f));
        baseRunners[0] = batterDot;
        baseRunnerDatas[0] = batter;
        bases[0] = true;
        return runs;
    }

    /// <summary>
    /// Cancels any earlier batter run. A target of 4 or more runs every leg at 3.5 seconds,
    /// otherwise the runner's speed sets the per-base time. The 1-based target becomes a 0-based
    /// end index, so a single (1) ends at index 0 and a double at index 1, while 4 maps to 3, which
    /// is home.
    /// </summary>
    public void StartBatterRun(GameObject batterDot, PlayerData batter, int targetBase)
    {
        StopBatterRun();
        if (batterDot == null) return;

        float duration = targetBase >= 4 ? 3.5f : GetOneBaseTime(batter);
        int endIndex = targetBase >= 4 ? 3 : Mathf.Clamp(targetBase - 1, 0, 2);
        batterRunCoroutine = StartCoroutine(RunnerMoveCoroutine(batterDot, -1, endIndex, false, duration));
    }

    /// <summary>
    /// Moves every runner for a hit and returns how many reach home. Runners are handled from third
    /// back to first, so a lead runner's new base is recorded before a trailing runner checks it.
    /// Arrays are updated at once while the dots animate; a scoring runner is cleared from the
    /// arrays and its dot destroyed when its run ends.
    /// </summary>
    public int StartForcedRunnerAdvance(BattedBall ball, int batterTargetBase)
    {
        StopAllRunnerReactions();

        int runs = 0;

        for (int from = 2; from >= 0; from--)
        {
            if (!bases[from] || baseRunners[from] == null) continue;

            PlayerData runner = baseRunnerDatas[from];
            int basesToTake = DecideRunnerBasesToTake(from, runner, ball, batterTargetBase);
            int targetBase = from + basesToTake;
            // Example: the runner from second chose one base and now holds third; the runner from
            // first also chose third, finds it taken and stops at second.
            if (targetBase < 3 && bases[targetBase]) targetBase--;
            GameObject dot = baseRunners[from];

            ClearBase(from);

            // Scoring runners ignore this duration and use RunToHomeAndDestroy's fixed per-base
            // times.
            float duration = batterTargetBase >= 4 ? 3.5f : GetOneBaseTime(runner);
            if (targetBase >= 3)
            {
                runs++;
                var c = StartCoroutine(RunToHomeAndDestroy(dot, from, batterTargetBase >= 4));
                runnerReactCoroutines.Add(c);
            }
            else
            {
                baseRunners[targetBase] = dot;
                baseRunnerDatas[targetBase] = runner;
                bases[targetBase] = true;
                var c = StartCoroutine(RunnerMoveCoroutine(dot, from, targetBase, false, duration));
                runnerReactCoroutines.Add(c);
            }
        }
        return runs;
    }

    /// <summary>
    /// Records the batter on the base matching a 1-based target once the play settles; targets of 4
    /// or more are left to StartHomeRunAdvance. A different dot already recorded at that base is
    /// destroyed so only one dot occupies it.
    /// </summary>
    public void RegisterBatterOnBase(GameObject batterDot, PlayerData batter, int targetBase)
    {
        StopBatterRun();
        if (batterDot == null || targetBase >= 4) return;

        int baseIndex = Mathf.Clamp(targetBase - 1, 0, 2);
        if (baseRunners[baseIndex] != null && baseRunners[baseIndex] != batterDot)
            Destroy(baseRunners[baseIndex]);

        baseRunners[baseIndex] = batterDot;
        baseRunnerDatas[baseIndex] = batter;
        bases[baseIndex] = true;
    }

    /// <summary>
    /// Returns one run for the batter plus one per occupied base, e.g. 4 with the bases loaded.
    /// Every dot runs home at 3.5 seconds per base and is destroyed on arrival, and the bases end
    /// empty.
    /// </summary>
    public int StartHomeRunAdvance(GameObject batterDot, PlayerData batter)
    {
        StopBatterRun();
        StopAllRunnerReactions();

        int runs = 1;
        for (int i = 2; i >= 0; i--)
        {
            if (bases[i] && baseRunners[i] != null)
            {
                runs++;
                StartCoroutine(RunToHomeAndDestroy(baseRunners[i], i, true));
                ClearBase(i);
            }
        }

        if (batterDot != null)
            StartCoroutine(RunToHomeAndDestroy(batterDot, -1, true));

        return runs;
    }

    /// <summary>
    /// Each runner moves 18 units toward the next base, and the runner on third moves toward home
    /// since index 3 resolves to home. The moves run independently; the wait only holds the caller
    /// for their 0.7-second length.
    /// </summary>
    public IEnumerator AnimateLeadOff()
    {
        for (int i = 0; i < 3; i++)
        {
            if (!bases[i] || baseRunners[i] == null) continue;

            Vector2 from = GetBasePosition(i);
            Vector2 toNext = (GetBasePosition(i + 1) - from).normalized;
            float leadOffDistance = 18f;
            StartCoroutine(LinearMove(baseRunners[i], from, from + toNext * leadOffDistance, 0.7f));
        }
        yield return new WaitForSeconds(0.7f);
    }

    public IEnumerator ReturnRunnersToBase()
    {
        for (int i = 0; i < 3; i++)
        {
            if (!bases[i] || baseRunners[i] == null) continue;

            RectTransform rt = baseRunners[i].GetComponent<RectTransform>();
            StartCoroutine(LinearMove(baseRunners[i], rt.anchoredPosition, GetBasePosition(i), 0.55f));
        }
        yield return new WaitForSeconds(0.55f);
    }

    public IEnumerator FastReturnRunnersToBase()
    {
        for (int i = 0; i < 3; i++)
        {
            if (!bases[i] || baseRunners[i] == null) continue;

            RectTransform rt = baseRunners[i].GetComponent<RectTransform>();
            StartCoroutine(LinearMove(baseRunners[i], rt.anchoredPosition, GetBasePosition(i), 0.32f));
        }
        yield return new WaitForSeconds(0.32f);
    }

    /// <summary>
    /// Each move starts from the base anchor rather than the dot's current position, nudges 10
    /// units toward the next base in 0.4 seconds and returns after 0.75 seconds. It yields a single
    /// frame, so the caller does not wait for the return.
    /// </summary>
    public IEnumerator PrepareTagUp()
    {
        for (int i = 0; i < 3; i++)
        {
            if (!bases[i] || baseRunners[i] == null) continue;

            Vector2 from = GetBasePosition(i);
            Vector2 toNext = GetBasePosition(i + 1);
            Vector2 partial = from + (toNext - from).normalized * 10f;
            StartCoroutine(LinearMove(baseRunners[i], from, partial, 0.4f));
            StartCoroutine(ReturnAfterDelay(baseRunners[i], i, 0.75f));
        }
        yield return null;
    }

    private void StopBatterRun()
    {
        if (batterRunCoroutine != null)
        {
            StopCoroutine(batterRunCoroutine);
            batterRunCoroutine = null;
        }
    }

    private void StopAllRunnerReactions()
    {
        foreach (var c in runnerReactCoroutines)
            if (c != null) StopCoroutine(c);
        runnerReactCoroutines.Clear();
    }

    /// <summary>
    /// Moves a dot one leg at a time from startIndex up to targetIndex, each leg ending at the next
    /// base anchor; if startIndex is not below targetIndex nothing moves. The first leg starts from
    /// where the dot actually is, so a lead-off offset is kept.
    /// </summary>
    private IEnumerator RunnerMoveCoroutine(GameObject dot, int startIndex, int targetIndex, bool linearOnly, float oneBaseDuration)
    {
        if (dot == null) yield break;
        if (!tempRunners.Contains(dot)) tempRunners.Add(dot);

        Vector2 from = dot.GetComponent<RectTransform>().anchoredPosition;

        for (int seg = startIndex; seg < targetIndex; seg++)
        {
            if (dot == null) break;
            // When seg is 2 the next position is index 3, which GetBasePosition maps to home.
            Vector2 to = GetBasePosition(seg + 1);

            if (linearOnly)
            {
                yield return StartCoroutine(LinearMove(dot, from, to, oneBaseDuration));
            }
            else
            {
                Vector2 control = GetOutwardControlPoint(seg, from, to);
                yield return StartCoroutine(BezierMove(dot, from, control, to, oneBaseDuration));
            }
            from = to;
        }

        // Reached only when all legs finish; a coroutine stopped earlier leaves the dot listed for
        // ClearAllRunners to destroy.
        tempRunners.Remove(dot);
    }

    private IEnumerator RunToHomeAndDestroy(GameObject dot, int startIndex, bool isHomeRun)
    {
        if (dot == null) yield break;
        // Per-base time is 1.25 seconds on a hit and 3.5 on a home run, so scoring from second
        // covers two legs in 2.5 seconds on a hit.
        float dur = isHomeRun ? 3.5f : 1.25f;
        yield return StartCoroutine(RunnerMoveCoroutine(dot, startIndex, 3, false, dur));
        if (dot != null) Destroy(dot);
    }

    /// <summary>
    /// Used for forced moves on a walk, one base at a time, on straight legs at 5 percent slower
    /// than the runner's normal per-base time.
    /// </summary>
    private void PushBaseRunner(int fromBase, int targetBase)
    {
        GameObject dot = baseRunners[fromBase];
        PlayerData data = baseRunnerDatas[fromBase];
        ClearBase(fromBase);

        float t = GetOneBaseTime(data);
        StartCoroutine(RunnerMoveCoroutine(dot, fromBase, targetBase, true, t * 1.05f));

        baseRunners[targetBase] = dot;
        baseRunnerDatas[targetBase] = data;
        bases[targetBase] = true;
    }

    private IEnumerator ReturnAfterDelay(GameObject runner, int baseIndex, float delay)
    {
        yield return new WaitForSeconds(delay);
        if (runner == null) yield break;
        RectTransform rt = runner.GetComponent<RectTransform>();
        yield return StartCoroutine(LinearMove(runner, rt.anchoredPosition, GetBasePosition(baseIndex), 0.45f));
    }

    /// <summary>
    /// Starts from the batter's base count, drops to 1 on balls shallower than depth 0.62, may add
    /// a base on deep single-base plays (speed 80 at depth 0.9 gives a 0.216 + 0.132 = 0.348
    /// chance), and lets slow runners hold short with a 45 percent chance. The result is then
    /// clamped.
    /// </summary>
    private int DecideRunnerBasesToTake(int startBase, PlayerData runner, BattedBall ball, int batterTargetBase)
    {
        float speed = GetSpeed(runner);
        float depth = GetHitDepth01(ball.landingPos);
        int basesToTake = Mathf.Max(1, batterTargetBase);

        if (depth < 0.62f) basesToTake = 1;
        if (basesToTake == 1 && depth > 0.78f)
        {
            float chance = Mathf.Clamp01((speed - 62f) * 0.012f + (depth - 0.78f) * 1.1f);
            if (Random.value < chance) basesToTake = 2;
        }
        if (basesToTake >= 2 && depth < 0.96f && speed < 55f && Random.value < 0.45f)
            basesToTake = 1;

        // forced is the minimum advance: the batter's 1-based target minus this runner's 0-based
        // base, plus one per occupied base behind, which are still filled because the caller works
        // from third down. Example: runner on second with first occupied, single: 1 - 1 + 1 = 1.
        // The upper bound 3 - startBase means reaching home.
        int forced = batterTargetBase - startBase;
        for (int i = 0; i < startBase; i++)
            if (bases[i]) forced++;

        return Mathf.Clamp(basesToTake, Mathf.Max(1, forced), 3 - startBase);
    }

    /// <summary>
    /// Maps speed 30 to 95 linearly onto 1.6 to 1.15 seconds per base; speed 62.5 gives 1.375
    /// seconds.
    /// </summary>
    private float GetOneBaseTime(PlayerData p)
    {
        float s = GetSpeed(p);
        return Mathf.Lerp(1.6f, 1.15f, (s - 30f) / (95f - 30f));
    }

    private float GetSpeed(PlayerData p)
    {
        // Missing data counts as speed 55; other values are held to 30..95 so GetOneBaseTime never
        // extrapolates.
        if (p == null || p.stats == null) return 55f;
        return Mathf.Clamp(p.stats.speed, 30f, 95f);
    }

    /// <summary>
    /// Distance from home to the landing point divided by the larger of 360 and 2.05 times the
    /// home-to-second distance; with home to second at 200 units the divisor is 410, so a ball
    /// landing 300 away gives about 0.73. The result is not capped at 1.
    /// </summary>
    private float GetHitDepth01(Vector2 landingPos)
    {
        if (homePos == null || secondBasePos == null) return 0.5f;
        float homeToSecond = Vector2.Distance(homePos.anchoredPosition, secondBasePos.anchoredPosition);
        float max = Mathf.Max(360f, homeToSecond * 2.05f);
        return Vector2.Distance(homePos.anchoredPosition, landingPos) / max;
    }

    /// <summary>
    /// Index -1 and any index outside 0..2, including 3, resolve to home plate, which is how legs
    /// end at home.
    /// </summary>
    private Vector2 GetBasePosition(int index)
    {
        switch (index)
        {
            case -1: return homePos.anchoredPosition;
            case 0: return firstBasePos.anchoredPosition;
            case 1: return secondBasePos.anchoredPosition;
            case 2: return thirdBasePos.anchoredPosition;
            default: return homePos.anchoredPosition;
        }
    }

    /// <summary>
    /// Offsets each leg's midpoint by a fixed amount chosen by the leg's starting base, turning the
    /// leg into a curve; other start values leave the control point at the midpoint, giving a
    /// straight leg.
    /// </summary>
    private Vector2 GetOutwardControlPoint(int segmentStart, Vector2 from, Vector2 to)
    {
        Vector2 mid = (from + to) * 0.5f;
        switch (segmentStart)
        {
            case -1: return mid + new Vector2(80f, -40f);
            case 0: return mid + new Vector2(80f, 80f);
            case 1: return mid + new Vector2(-80f, 80f);
            case 2: return mid + new Vector2(-80f, -40f);
            default: return mid;
        }
    }

    private void ClearBase(int index)
    {
        if (index < 0 || index > 2) return;
        baseRunners[index] = null;
        baseRunnerDatas[index] = null;
        bases[index] = false;
    }

    /// <summary>
    /// Eases with smoothstep (3t² − 2t³) so the dot speeds up then slows; the end point is set
    /// exactly after the loop, and a duration of 0 or less sets it at once.
    /// </summary>
    private IEnumerator LinearMove(GameObject dot, Vector2 from, Vector2 to, float duration)
    {
        if (dot == null) yield break;

        RectTransform rt = dot.GetComponent<RectTransform>();
        float elapsed = 0f;

        while (elapsed < duration)
        {
            if (dot == null) yield break;
            elapsed += Time.deltaTime;
            float t = Mathf.Clamp01(elapsed / duration);
            float ease = t * t * (3f - 2f * t);
            rt.anchoredPosition = Vector2.Lerp(from, to, ease);
            yield return null;
        }

        if (dot != null) rt.anchoredPosition = to;
    }

    /// <summary>
    /// Quadratic Bezier evaluated by repeated interpolation through the control point, with the
    /// same smoothstep easing and final snap as LinearMove.
    /// </summary>
    private IEnumerator BezierMove(GameObject dot, Vector2 start, Vector2 control, Vector2 end, float duration)
    {
        if (dot == null) yield break;

        RectTransform rt = dot.GetComponent<RectTransform>();
        float elapsed = 0f;

        while (elapsed < duration)
        {
            if (dot == null) yield break;
            elapsed += Time.deltaTime;
            float t = Mathf.Clamp01(elapsed / duration);
            float ease = t * t * (3f - 2f * t);

            Vector2 lerp1 = Vector2.Lerp(start, control, ease);
            Vector2 lerp2 = Vector2.Lerp(control, end, ease);
            rt.anchoredPosition = Vector2.Lerp(lerp1, lerp2, ease);
            yield return null;
        }

        if (dot != null) rt.anchoredPosition = end;
    }
}
