using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// 포지션/수행능력 슬롯 표시 스크립트
/// </summary>
public class PositionAbilitySlotUI : MonoBehaviour
{
    public TextMeshProUGUI positionNameText;

    public Image[] abilityDots;

    Color green = new Color32(70, 211, 105, 255);
    Color yellow = new Color32(240, 210, 80, 255);
    Color empty = new Color32(25, 25, 25, 255);

    public void SetSlot(string positionName, float rating)
    {
        positionNameText.text = positionName;

        // The number of dots sets the scale. Any rating above abilityDots.Length fills every dot.
        for (int i = 0; i < abilityDots.Length; i++)
        {
            // 0.0~1.0 범위의 구간별 채우기 비율 계산 (예: 4.9등급이면 4개 초록색, 0.9만큼 채워진 5번째 비율 반환)
            float fill = Mathf.Clamp01(rating - i);
            abilityDots[i].fillAmount = fill;
            
            // 비율이 0보다 크면 등급에 따른 초록/노랑, 0이면 빈칸 색상 반환
            abilityDots[i].color = fill > 0f ? GetColor(rating) : empty;
        }
    }

    /// <summary>
    /// The color uses the whole rating, so all filled dots share one color: green at 4.5 or above,
    /// yellow below.
    /// </summary>
    Color GetColor(float rating)
    {
        if (rating >= 4.5f) return green;
        return yellow;
    }
}
