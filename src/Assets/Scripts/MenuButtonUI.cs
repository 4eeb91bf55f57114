/*
 * Holds a menu button's background, selection bar and label, and hands its selected or unselected
 * styling to LobbyTheme.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MenuButtonUI : MonoBehaviour
{
    [Header("UI")]
    public Image background;
    public GameObject selectedBar;
    public TextMeshProUGUI label;

    public void SetSelected(bool selected)
    {
        LobbyTheme.StyleMenuButton(this, selected);
    }
}
