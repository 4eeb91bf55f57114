/*
 * Builds the lobby roster list for the selected team, one prefab row per player. From the list the
 * user can sort columns, open a player's detail and reassign jersey numbers through a shared
 * dropdown. LoadRoster fetches the players into currentRoster, and each sort or number edit
 * changes that list or its PlayerData before RefreshRosterUI rebuilds every row from scratch.
 * Between OpenNumberDropdown and OnNumberSelected, the chosen player and its number label are held
 * in fields.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using UnityEngine.UI;

public class RosterUIController : MonoBehaviour
{
    [Header("선수단")]
    public Transform rosterContent;
    public GameObject playerSlotPrefab;

    [Header("등번호 드롭다운")]
    public TMP_Dropdown numberDropdown;

    [Header("로비")]
    public LobbyController lobbyController;

    /// <summary>
    /// Holds the list DataLoader returns for the team; sorting reorders it in place and number
    /// edits write into its PlayerData entries.
    /// </summary>
    List<PlayerData> currentRoster
        = new List<PlayerData>();
        

    /// <summary>
    /// Remembers the last sort column so a repeat click flips direction instead of resetting to
    /// ascending.
    /// </summary>
    string currentSortKey = "";

    bool sortAscending = true;

    PlayerData selectedNumberPlayer;

    TextMeshProUGUI selectedNumberText;

    public void LoadRoster()
    {
        int teamId
            = GameManager.Instance.selectedTeamId;

        currentRoster
            = DataLoader.Instance
            .GetTeamPlayers(teamId);

        // The dropdown is hidden on load so an open picker from an earlier roster does not stay
        // visible.
        if (numberDropdown != null)
        {
            numberDropdown.gameObject
                .SetActive(false);
        }

        RefreshRosterUI();
    }

    void RefreshRosterUI()
    {
        foreach (Transform child
            in rosterContent)
        {
            // Destroy is deferred to the end of the frame, so the old rows remain children until
            // then, with the new rows appended after them.
            Destroy(child.gameObject);
        }

        int i = 0;

        foreach (PlayerData p in currentRoster)
        {
            GameObject slot =
                Instantiate(
                    playerSlotPrefab,
                    rosterContent
                );

            LobbyTheme.StyleRosterRow(slot, i);

            // Texts come back in hierarchy order, so the prefab needs at least eight
            // TextMeshProUGUI children ordered as number, name, position, overall, condition,
            // stamina, nationality and age.
            TextMeshProUGUI[] texts
                = slot.GetComponentsInChildren<
                    TextMeshProUGUI
                >();

            texts[0].text
                = p.number.ToString();

            texts[1].text
                = p.name;

            texts[2].text
                = p.position;

            texts[3].text
                = p.GetOverallRating().ToString("F1");

            texts[4].text
                = p.condition.ToString();

            texts[5].text
                = p.stats.stamina.ToString();

            texts[6].text
                = p.nationality;

            texts[7].text
                = p.age.ToString();

            // The number button is searched from the number text upward, while the name button
            // must sit on the name text itself; either one may be absent.
            Button numberButton
                = texts[0]
                .GetComponentInParent<Button>();

            if (numberButton != null)
            {
                // Per-row copies fix the player, label and button position that this row's click
                // handler works with.
                PlayerData capturedPlayer = p;
                TextMeshProUGUI capturedText
                    = texts[0];
                Transform capturedTransform
                    = numberButton.transform;

                numberButton.onClick.RemoveAllListeners();

                numberButton.onClick.AddListener(() =>
                {
                    OpenNumberDropdown(
                        capturedPlayer,
                        capturedText,
                        capturedTransform
                    );
                });
            }

            Button nameButton
                = texts[1]
                .GetComponent<Button>();

            if (nameButton != null)
            {
                PlayerData capturedPlayer = p;

                nameButton.onClick.RemoveAllListeners();

                nameButton.onClick.AddListener(() =>
                {
                    if (lobbyController != null)
                    {
                        lobbyController
                            .ShowPlayerDetailFromRoster(
                                capturedPlayer
                            );
                    }
                });
            }

            i++;
        }
    }

    void OpenNumberDropdown(
        PlayerData player,
        TextMeshProUGUI numberText,
        Transform buttonTransform
    )
    {
        if (numberDropdown == null)
        {
            return;
        }

        selectedNumberPlayer = player;

        selectedNumberText = numberText;

        // The listener is removed before ClearOptions and the value assignment, so rebuilding the
        // options and selecting the current number do not fire OnNumberSelected. It is added back
        // only at the end.
        numberDropdown.onValueChanged
            .RemoveAllListeners();

        numberDropdown.ClearOptions();

        List<string> options
            = new List<string>();

        // Option index is number minus one, covering 1–99. Each label shows the first player found
        // wearing that number, or "-" when it is free.
        for (int number = 1; number <= 99;
            number++)
        {
            PlayerData owner
                = currentRoster.Find(
                    p => p.number == number
                );

            if (owner == null)
            {
                options.Add(
                    $"{number}  -"
                );
            }
            else
            {
                options.Add(
                    $"{number}  {owner.name}"
                );
            }
        }

        numberDropdown.AddOptions(options);

        // Number 0 maps to -1, and numbers above 99 map to index 98.
        int currentIndex
            = Mathf.Clamp(
                player.number - 1,
                -1,
                98
            );

        numberDropdown.value
            = currentIndex;

        numberDropdown.RefreshShownValue();

        // The picker is placed below and to the right of the clicked number button, offset in
        // world units.
        numberDropdown.transform.position
            = buttonTransform.position
            + new Vector3(
                26f,
                -55f,
                0f
            );

        numberDropdown.gameObject
            .SetActive(true);

        numberDropdown.onValueChanged
            .AddListener(OnNumberSelected);
    }

    void OnNumberSelected(int index)
    {
        if (selectedNumberPlayer == null)
        {
            return;
        }

        // Any other player holding the chosen number is set to 0, so no two players share it;
        // picking the player's own number leaves others unchanged.
        int newNumber = index + 1;

        PlayerData previousOwner
            = currentRoster.Find(
                p =>
                    p.number == newNumber &&
                    p.id != selectedNumberPlayer.id
            );

        if (previousOwner != null)
        {
            previousOwner.number = 0;
        }

        selectedNumberPlayer.number
            = newNumber;

        if (selectedNumberText != null)
        {
            selectedNumberText.text
                = newNumber.ToString();
        }

        if (numberDropdown != null)
        {
            numberDropdown.gameObject
                .SetActive(false);
        }

        // The rebuild redraws every row, including the cleared previous owner, in the current list
        // order without re-sorting.
        RefreshRosterUI();
    }

    // =====================================================
    // 로스터 정렬 함수들
    // =====================================================

    public void SortByNumber()
    {
        // Each public SortBy wrapper passes a key that must match a case in SortRoster; an
        // unmatched key compares every pair as equal.
        SortRoster("number");
    }

    public void SortByName()
    {
        SortRoster("name");
    }

    public void SortByPosition()
    {
        SortRoster("position");
    }

    public void SortByOVR()
    {
        SortRoster("ovr");
    }

    public void SortByCondition()
    {
        SortRoster("condition");
    }

    public void SortByStamina()
    {
        SortRoster("stamina");
    }

    public void SortByNationality()
    {
        SortRoster("nationality");
    }

    public void SortByAge()
    {
        SortRoster("age");
    }

    void SortRoster(string key)
    {
        // Clicking the same column again switches to descending, and a new column starts
        // ascending.
        if (currentSortKey == key)
        {
            sortAscending = !sortAscending;
        }
        else
        {
            currentSortKey = key;
            sortAscending = true;
        }

        currentRoster.Sort((a, b) =>
        {
            int result = 0;

            switch (key)
            {
                case "number":
                    result = a.number
                        .CompareTo(b.number);
                    break;

                case "name":
                    // string.Compare uses culture-sensitive ordering and puts null before any
                    // string.
                    result = string.Compare(
                        a.name,
                        b.name
                    );
                    break;

                case "position":
                    result = string.Compare(
                        a.position,
                        b.position
                    );
                    break;

                case "ovr":
                    result = a
                        .GetOverallRating()
                        .CompareTo(
                            b
                            .GetOverallRating()
                        );
                    break;

                case "condition":
                    result = a.condition
                        .CompareTo(
                            b.condition
                        );
                    break;

                case "stamina":
                    result = a.stats.stamina
                        .CompareTo(
                            b.stats.stamina
                        );
                    break;

                case "nationality":
                    result = string.Compare(
                        a.nationality,
                        b.nationality
                    );
                    break;

                case "age":
                    result = a.age
                        .CompareTo(
                            b.age
                        );
                    break;
            }

            // Descending order negates the comparison. List.Sort is not stable, so players with
            // equal keys can change places between sorts.
            return sortAscending
                ? result
                : -result;
        });

        RefreshRosterUI();
    }
}
