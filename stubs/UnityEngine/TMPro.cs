// Unity 엔진 대역(stand-in): 실제 TextMeshPro가 아니다. 글자는 그리지 않고 값만 가진다.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    [Flags]
    public enum FontStyles { Normal = 0, Bold = 1 }

    public enum TextAlignmentOptions { TopLeft, Left, Center, MidlineLeft }

    public enum TextWrappingModes { NoWrap, Normal }

    public enum TextOverflowModes { Overflow, Ellipsis }

    public class TMP_FontAsset : UnityEngine.Object
    {
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        public string text = "";
        public TMP_FontAsset font;
        public float fontSize = 36f;
        public FontStyles fontStyle;
        public TextAlignmentOptions alignment;
        public TextWrappingModes textWrappingMode;
        public TextOverflowModes overflowMode;
        public float characterSpacing;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
        }

        public class DropdownEvent : UnityEvent<int>
        {
        }

        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        public Graphic placeholder;
        int selected;

        // 값이 바뀌면 onValueChanged를 부른다. 자리표시(placeholder)가 있으면 -1(선택 없음)도 값이 된다
        public int value
        {
            get => selected;
            set
            {
                int next = Mathf.Clamp(value, placeholder != null ? -1 : 0, Math.Max(0, options.Count - 1));
                if (next == selected) return;
                selected = next;
                onValueChanged.Invoke(selected);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            selected = placeholder != null ? -1 : 0;
        }

        public void AddOptions(List<string> optionTexts)
        {
            foreach (string optionText in optionTexts) options.Add(new OptionData { text = optionText });
        }

        /// <summary>
        /// Empty in this stub, so nothing is shown; TextMeshPro writes the chosen option's text
        /// into the dropdown's caption here.
        /// </summary>
        public void RefreshShownValue()
        {
        }
    }
}
