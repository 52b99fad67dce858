using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityStandardAssets.CrossPlatformInput
{
    /// <summary>
    /// Keeps the stick image within MovementRange of its rest position and sends the offset,
    /// divided by MovementRange, to the player.
    /// </summary>
    public class Joystick_back : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
        public enum AxisOption
        {
            // Options for which axes to use
            Both, // Use both
            OnlyHorizontal, // Only horizontal
            OnlyVertical // Only vertical
        }

        public int MovementRange;
        public AxisOption axesToUse = AxisOption.Both; // The options for the axes that the still will use
        public string horizontalAxisName = "P1_Horizontal"; // The name given to the horizontal axis for the cross platform input
        public string verticalAxisName = "P1_Vertical"; // The name given to the vertical axis for the cross platform input
        public Player player;
        public Image joystickImg;   // Stick 이미지
        Vector3 m_StartPos;
        bool m_UseX; // Toggle for using the x axis
        bool m_UseY; // Toggle for using the Y axis

        void OnEnable()
        {
        }

        void Start()
        {
            // The rest position is read only once, here. Every later offset is measured from it.
            m_StartPos = joystickImg.transform.position;
            CreateVirtualAxes();
            
        }


        void UpdateVirtualAxes(Vector3 value)
        {
            Vector3 delta = value - m_StartPos;
            // MovementRange must not be zero. Example: with a range of 100 and the stick 50 to the
            // right, the player gets (0.5, 0, 0). The magnitude is never above 1 because of the
            // clamp.
            delta /= MovementRange;
            player.OnJoysticMove(delta);
        }

        void CreateVirtualAxes()
        {
            // set axes to use
            m_UseX = (axesToUse == AxisOption.Both || axesToUse == AxisOption.OnlyHorizontal);
            m_UseY = (axesToUse == AxisOption.Both || axesToUse == AxisOption.OnlyVertical);
        }

        // 조이스틱 Stick 이미지가 움지길 때 구현
        public void OnDrag(PointerEventData data)
        {
            Vector3 newPos = Vector3.zero;

            if (m_UseX)
            {
                float delta = data.position.x - m_StartPos.x;
                newPos.x = delta;
            }

            if (m_UseY)
            {
                float delta = data.position.y - m_StartPos.y;
                newPos.y = delta;
            }
            // Clamping the whole vector keeps the stick inside a circle rather than a square.
            joystickImg.transform.position = Vector3.ClampMagnitude(new Vector3(newPos.x, newPos.y, newPos.z), MovementRange) + m_StartPos;
            UpdateVirtualAxes(joystickImg.transform.position);
        }


        // 조이스틱 Stick 이미지 위에서 마우스 버튼을 땔 때 구현
        public void OnPointerUp(PointerEventData data)
        {
            joystickImg.transform.position = m_StartPos;
            // Releasing sends a zero offset, which leaves the player with no input.
            UpdateVirtualAxes(m_StartPos);
        }


        // 조이스틱 Stick 이미지 위에서 마우스 버튼을 눌렀을 때 구현
        public void OnPointerDown(PointerEventData data)
        {
            // As in OnDrag, a press moves the stick only on the axes that axesToUse allows.
            Vector3 newPos = Vector3.zero;

            if (m_UseX)
                newPos.x = data.position.x - m_StartPos.x;
            if (m_UseY)
                newPos.y = data.position.y - m_StartPos.y;

            joystickImg.transform.position = Vector3.ClampMagnitude(new Vector3(newPos.x, newPos.y, newPos.z), MovementRange) + m_StartPos;

            UpdateVirtualAxes(joystickImg.transform.position);
        }
    }
}
