/*
 * Writes one lineup row's order, name, position and ability into whichever of its four text fields
 * are assigned; a null field is skipped.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LineupRowUI : MonoBehaviour
{
    public TextMeshProUGUI orderText;
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI positionText;
    public TextMeshProUGUI abilityText;

    public void SetData(int order, PlayerData player, string position, float ability)
    {
        if (orderText != null)
        {
            orderText.text = order.ToString();
        }

        if (nameText != null)
        {
            // A null player shows "-"; otherwise the text is "#", the player's number, a space and
            // the name.
            nameText.text = player != null ? "#" + player.number + " " + player.name : "-";
            nameText.textWrappingMode = TextWrappingModes.NoWrap;
            nameText.overflowMode = TextOverflowModes.Ellipsis;
        }

        if (positionText != null)
        {
            positionText.text = position;
        }

        if (abilityText != null)
        {
            // The "0" format rounds to a whole number, so 72.6 becomes "73".
            abilityText.text = ability.ToString("0");
        }
    }
}
