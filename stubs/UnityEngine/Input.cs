// Unity 엔진 대역(stand-in): 실제 Input System이 아니다. 플레이어 명령이 누른 키, 마우스, 터치가
// 그 한 프레임 동안만 눌린 것으로 보인다.
namespace UnityEngine.InputSystem.Controls
{
    public class ButtonControl
    {
        internal int pressedFrame = -1;

        public bool wasPressedThisFrame => pressedFrame == Time.frameCount;
    }

    public class TouchControl
    {
        public ButtonControl press { get; } = new ButtonControl();
    }
}

namespace UnityEngine.InputSystem
{
    using UnityEngine.InputSystem.Controls;

    public class Keyboard
    {
        public static Keyboard current { get; } = new Keyboard();

        public ButtonControl anyKey { get; } = new ButtonControl();
    }

    public class Mouse
    {
        public static Mouse current { get; } = new Mouse();

        public ButtonControl leftButton { get; } = new ButtonControl();
    }

    public class Touchscreen
    {
        public static Touchscreen current { get; } = new Touchscreen();

        public TouchControl primaryTouch { get; } = new TouchControl();
    }
}
