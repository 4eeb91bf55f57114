/*
 * Displays one field position with its player name and a row of fractionally filled ability dots,
 * set by SetData and reset by Clear.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PositionSlotUI : MonoBehaviour
{
    [Header("포지션 코드")]
    public string positionCode;

    [Header("텍스트")]
    public TextMeshProUGUI positionText;
    public TextMeshProUGUI nameText;

    [Header("수행능력 동그라미")]
    public Image[] abilityDots;

    readonly Color filledColor = new Color32(70, 211, 105, 255);
    readonly Color emptyColor = new Color32(25, 25, 25, 255);

    public void SetData(string position, string playerName, float ability)
    {
        // SetData overwrites the inspector positionCode, so the slot's code follows the position
        // last shown.
        positionCode = position;

        if (positionText != null)
        {
            positionText.text = position;
        }

        if (nameText != null)
        {
            // A null or empty name shows "-", and wrapping is turned off with an ellipsis so long
            // names stay on one line.
            nameText.text = string.IsNullOrEmpty(playerName)
                ? "-"
                : playerName;

            nameText.textWrappingMode
                = TextWrappingModes.NoWrap;

            nameText.overflowMode
                = TextOverflowModes.Ellipsis;
        }

        SetAbilityDots(ability);
    }

    public void Clear()
    {
        if (nameText != null)
        {
            nameText.text = "-";
        }

        SetAbilityDots(0f);
    }

    void SetAbilityDots(float ability)
    {
        if (abilityDots == null)
        {
            return;
        }

        for (int i = 0; i < abilityDots.Length; i++)
        {
            // Dot i gets the part of ability above i, clamped to 0–1. Ability 3.4 over five dots
            // fills 1, 1, 1, 0.4, 0, and any dot with some fill takes the single filled color.
            float fill = Mathf.Clamp01(ability - i);

            abilityDots[i].fillAmount = fill;

            abilityDots[i].color = fill > 0f
                ? filledColor
                : emptyColor;
        }
    }
}
