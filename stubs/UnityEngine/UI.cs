// Unity 엔진 대역(stand-in): 실제 Unity(uGUI)가 아니다. 스크립트가 쓰는 UI 컴포넌트와 이벤트만 담았다.
// 색, 크기, 레이아웃 설정 같은 데이터 컴포넌트는 값만 가진다.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase Copy();
    }

    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToList()) call();
        }

        internal override UnityEventBase Copy()
        {
            UnityEvent copy = (UnityEvent)MemberwiseClone();
            copy.listeners = new List<UnityAction>(listeners);
            return copy;
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToList()) call(arg0);
        }

        internal override UnityEventBase Copy()
        {
            UnityEvent<T0> copy = (UnityEvent<T0>)MemberwiseClone();
            copy.listeners = new List<UnityAction<T0>>(listeners);
            return copy;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public class PointerEventData
    {
        public Vector2 position;
        public Vector2 scrollDelta;
        public GameObject pointerDrag;
        public Camera pressEventCamera;
    }

    public interface IEventSystemHandler
    {
    }

    public interface IInitializePotentialDragHandler : IEventSystemHandler
    {
        void OnInitializePotentialDrag(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface IDropHandler : IEventSystemHandler
    {
        void OnDrop(PointerEventData eventData);
    }

    public interface IScrollHandler : IEventSystemHandler
    {
        void OnScroll(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;

        public RectTransform rectTransform => (RectTransform)transform;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Filled }

        public enum FillMethod { Horizontal, Radial360 }

        public Sprite sprite;
        public bool preserveAspect;
        public Type type;
        public FillMethod fillMethod;
        /// <summary>
        /// fillAmount is a plain field in this stub and keeps any value given, while Unity's Image
        /// property clamps it to the range 0 to 1.
        /// </summary>
        public float fillAmount = 1f;
        public int fillOrigin;
        public bool fillClockwise = true;
    }

    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color pressedColor;
        public Color selectedColor;
    }

    public class Selectable : UIBehaviour
    {
        public enum Transition { None, ColorTint }

        public Transition transition = Transition.ColorTint;
        public ColorBlock colors;
        public bool interactable = true;

        public Image image => GetComponent<Image>();
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        /// <summary>
        /// This stub Button handles no pointer or submit events, so onClick runs only when code
        /// calls Invoke; Unity's Button invokes it on click.
        /// </summary>
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize }

        public enum ScreenMatchMode { MatchWidthOrHeight }

        public ScaleMode uiScaleMode;
        public Vector2 referenceResolution;
        public ScreenMatchMode screenMatchMode;
        public float matchWidthOrHeight;
    }

    public class GraphicRaycaster : UIBehaviour
    {
    }

    public class Mask : UIBehaviour
    {
        public bool showMaskGraphic = true;
    }

    public class Shadow : UIBehaviour
    {
        public Color effectColor;
        public Vector2 effectDistance;
    }

    public class Outline : Shadow
    {
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset(0, 0, 0, 0);
        public TextAnchor childAlignment;
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
        public bool childControlWidth;
        public bool childControlHeight;
        public bool childForceExpandWidth = true;
        public bool childForceExpandHeight = true;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        // 프레임 끝에 활성 자식들(ignoreLayout 제외)을 순서대로 위에서 아래로 쌓는다
        internal void Arrange()
        {
            // Unlike Unity, whose layout honours childAlignment, padding on every side and the
            // child-control and force-expand flags, this stub only sets each child's y. It stacks
            // children downward from padding.top, using preferredHeight or else sizeDelta.y. For
            // example, with top 10, spacing 5 and heights 20 and 30, the centres land at -20 and
            // -55.
            float offset = padding.top;
            foreach (Transform child in transform.children)
            {
                if (!child.gameObject.activeSelf) continue;
                LayoutElement element = child.GetComponent<LayoutElement>();
                if (element != null && element.ignoreLayout) continue;

                float height = element != null && element.preferredHeight > 0f
                    ? element.preferredHeight
                    : (child as RectTransform)?.sizeDelta.y ?? 0f;
                child.localPosition = new Vector3(child.localPosition.x, -offset - height * 0.5f, child.localPosition.z);
                offset += height + spacing;
            }
        }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible, FixedColumnCount }

        public Vector2 cellSize;
        public Vector2 spacing;
        public Constraint constraint;
        public int constraintCount;
    }

    public class LayoutElement : UIBehaviour
    {
        public bool ignoreLayout;
        public float minHeight;
        public float preferredWidth;
        public float preferredHeight;
        public float flexibleHeight;
    }

    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, PreferredSize }

        public FitMode horizontalFit;
        public FitMode verticalFit;
    }

    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public float scrollSensitivity = 1f;

        Vector2 pointerStart;
        Vector2 contentStart;

        public void OnInitializePotentialDrag(PointerEventData eventData)
        {
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            pointerStart = eventData.position;
            contentStart = content != null ? content.anchoredPosition : Vector2.zero;
        }

        // 끌어당긴 만큼 내용을 옮긴다 (켜진 방향만)
        public void OnDrag(PointerEventData eventData)
        {
            if (content == null) return;
            Vector2 delta = eventData.position - pointerStart;
            // This stub moves content straight by the pointer delta, without the movement type,
            // bounds clamping, elasticity and inertia of Unity's ScrollRect.
            content.anchoredPosition = contentStart + new Vector2(horizontal ? delta.x : 0f, vertical ? delta.y : 0f);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
        }

        public void OnScroll(PointerEventData eventData)
        {
            if (content == null || !vertical) return;
            content.anchoredPosition = content.anchoredPosition - new Vector2(0f, eventData.scrollDelta.y * scrollSensitivity);
        }
    }
}
