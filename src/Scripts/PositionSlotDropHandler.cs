/*
 * Lets a position slot accept a lineup row dropped onto it and hands the assignment to the batter
 * management controller. Setup must run first to supply the controller and position code; until
 * then every drop is ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PositionSlotDropHandler : MonoBehaviour, IDropHandler
{
    TeamManagementBatterController controller;
    string positionCode;

    public void Setup(TeamManagementBatterController controller, string positionCode)
    {
        this.controller = controller;
        this.positionCode = positionCode;
    }

    public void OnDrop(PointerEventData eventData)
    {
        if (controller == null || eventData.pointerDrag == null)
        {
            return;
        }

        LineupRowDragHandler dragHandler = eventData.pointerDrag.GetComponent<LineupRowDragHandler>();

        if (dragHandler == null)
        {
            return;
        }

        // The dragged row is marked before the controller call, and the call passes its PlayerId
        // with this slot's code.
        dragHandler.MarkDroppedOnPositionSlot();

        controller.AssignPlayerToPosition(
            dragHandler.PlayerId,
            positionCode,
            false
        );
    }
}
