/*
 * Lets a lineup row either be dragged by the pointer or hand the gesture to the enclosing
 * ScrollRect. OnBeginDrag records the row's parent, sibling index, press point and whether the
 * press landed in the left order column. OnDrag makes no choice until the pointer has moved a few
 * pixels, then either forwards every later event to the ScrollRect or moves the row. OnEndDrag
 * restores bench rows, asks the controller to refresh or reorder starters, and resets the visuals.
 * Setup must run before any drag, and MarkDroppedOnPositionSlot must run before OnEndDrag for a
 * slot drop to count.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LineupRowDragHandler : MonoBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
{
    /// <summary>
    /// May be null; every call through it is guarded, so a row without a controller still drags but
    /// changes nothing.
    /// </summary>
    private TeamManagementBatterController controller;

    private CanvasGroup canvasGroup;
    private LayoutElement layoutElement;
    private ScrollRect scrollRect;
    private RectTransform rectTransform;

    /// <summary>
    /// Parent and sibling index are saved so a bench row can be put back exactly where it was in
    /// its list.
    /// </summary>
    private Transform originalParent;
    private int originalSiblingIndex;
    private Vector2 dragStartPosition;

    /// <summary>
    /// Taken from the press point at OnBeginDrag, so a drag that starts in the column and then
    /// wanders out of it still counts as a reorder.
    /// </summary>
    private bool startedFromOrderColumn;
    private bool isDraggingRow;
    private bool isScrollingList;
    private bool droppedOnPositionSlot;

    /// <summary>
    /// Minimum pointer travel in screen pixels before a mode is chosen; a delta of (3, 4) has
    /// magnitude 5, so the decision waits.
    /// </summary>
    private const float dragDecisionThreshold = 8f;

    public int PlayerId { get; private set; }
    public bool IsStarter { get; private set; }

    /// <summary>
    /// Adds CanvasGroup and LayoutElement when they are missing, because DecideDragMode and
    /// ResetDragState use them without null checks; scrollRect is looked up among the ancestors and
    /// may be null.
    /// </summary>
    public void Setup(TeamManagementBatterController controller, int playerId, bool isStarter)
    {
        this.controller = controller;
        PlayerId = playerId;
        IsStarter = isStarter;

        canvasGroup = GetComponent<CanvasGroup>();
        if (canvasGroup == null)
        {
            canvasGroup = gameObject.AddComponent<CanvasGroup>();
        }

        layoutElement = GetComponent<LayoutElement>();
        if (layoutElement == null)
        {
            layoutElement = gameObject.AddComponent<LayoutElement>();
        }

        rectTransform = GetComponent<RectTransform>();
        scrollRect = GetComponentInParent<ScrollRect>();
    }

    /// <summary>
    /// Forwarded so the ScrollRect gets its usual setup even though this row is the object
    /// receiving the pointer.
    /// </summary>
    public void OnInitializePotentialDrag(PointerEventData eventData)
    {
        scrollRect?.OnInitializePotentialDrag(eventData);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        originalParent = transform.parent;
        originalSiblingIndex = transform.GetSiblingIndex();
        dragStartPosition = eventData.position;

        startedFromOrderColumn = IsPointerInOrderColumn(eventData);
        // All flags are cleared here, so each gesture starts undecided.
        isDraggingRow = false;
        isScrollingList = false;
        droppedOnPositionSlot = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // The mode is chosen only once per gesture; until the threshold is passed neither flag is
        // set, and the row stays put.
        if (!isDraggingRow && !isScrollingList)
        {
            DecideDragMode(eventData);
        }

        if (isScrollingList)
        {
            scrollRect?.OnDrag(eventData);
            return;
        }

        if (!isDraggingRow)
        {
            return;
        }

        transform.position = eventData.position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (isScrollingList)
        {
            scrollRect?.OnEndDrag(eventData);
            ResetDragState();
            return;
        }

        // The pointer never passed the threshold, so nothing was moved and only the visuals are
        // reset.
        if (!isDraggingRow)
        {
            ResetDragState();
            return;
        }

        // Set by MarkDroppedOnPositionSlot; a bench row goes back to its list slot before the
        // controller refreshes.
        if (droppedOnPositionSlot)
        {
            if (!IsStarter && originalParent != null)
            {
                transform.SetParent(originalParent, true);
                transform.SetSiblingIndex(originalSiblingIndex);
            }

            controller?.RefreshAfterPositionDrop();
            ResetDragState();
            return;
        }

        // 드롭 실패 시 원래 위치로 복귀
        if (!IsStarter && originalParent != null)
        {
            transform.SetParent(originalParent, true);
            transform.SetSiblingIndex(originalSiblingIndex);
        }

        // 선발 타순은 위치 갱신
        if (IsStarter && controller != null)
        {
            // Starter rows are never reparented here; their dragged position is what the
            // controller reads, and this runs before ResetDragState turns layout back on.
            controller.ReorderStarterRowsByCurrentPosition();
        }

        ResetDragState();
    }

    /// <summary>
    /// Passing wheel events on lets the list scroll while the pointer is over a row.
    /// </summary>
    public void OnScroll(PointerEventData eventData)
    {
        scrollRect?.OnScroll(eventData);
    }

    public void MarkDroppedOnPositionSlot()
    {
        droppedOnPositionSlot = true;
    }

    private void DecideDragMode(PointerEventData eventData)
    {
        Vector2 delta = eventData.position - dragStartPosition;

        if (delta.magnitude < dragDecisionThreshold)
        {
            return;
        }

        // 순번 영역에서 세로 방향 드래그하면 선발 순번 재정렬
        // 이외 영역에서 세로 방향 드래그하면 리스트 스크롤
        if (Mathf.Abs(delta.y) > Mathf.Abs(delta.x) && !startedFromOrderColumn)
        {
            // A mostly vertical move that starts outside the order column scrolls the list: a
            // delta of (2, 10) scrolls, while (10, 2), or any move starting in the column, drags
            // the row.
            isScrollingList = true;
            scrollRect?.OnBeginDrag(eventData);
            return;
        }

        // 그 외에는 선수 행 드래그
        isDraggingRow = true;
        canvasGroup.alpha = 0.75f;
        // Turning off raycasts lets drop targets under the row receive the pointer, and
        // ignoreLayout stops the layout group from snapping the row back while it moves.
        canvasGroup.blocksRaycasts = false;
        layoutElement.ignoreLayout = true;
    }

    private bool IsPointerInOrderColumn(PointerEventData eventData)
    {
        if (rectTransform == null)
        {
            return false;
        }

        bool ok = RectTransformUtility.ScreenPointToLocalPointInRectangle(
            rectTransform,
            eventData.position,
            eventData.pressEventCamera,
            out Vector2 localPoint);

        if (!ok)
        {
            return false;
        }

        // Worked example: with width 400 and pivot x 0.5, leftEdge is -200; a local x of -150
        // gives xFromLeft 50, and the column width is max(80, 88) = 88, so the point is inside the
        // column.
        float leftEdge = -rectTransform.rect.width * rectTransform.pivot.x;
        float xFromLeft = localPoint.x - leftEdge;
        float orderColumnWidth = Mathf.Max(80f, rectTransform.rect.width * 0.22f);

        return xFromLeft <= orderColumnWidth;
    }

    private void ResetDragState()
    {
        // Runs on every OnEndDrag path, so the row always returns to full opacity, receives
        // raycasts again and rejoins the layout.
        canvasGroup.alpha = 1f;
        canvasGroup.blocksRaycasts = true;
        layoutElement.ignoreLayout = false;

        isDraggingRow = false;
        isScrollingList = false;
        droppedOnPositionSlot = false;
    }
}
