// Stand-in for UnityEngine.UI (Button, Image) and UI Extensions' UISelectableExtension. The host
// presses and releases; hold is raised each frame in between.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }
}

namespace UnityEngine.UI.Extensions
{
    /// <summary>Press, hold and release events, raised only while the Button beside it is interactable and shown.</summary>
    public class UISelectableExtension : MonoBehaviour
    {
        public UnityEvent OnButtonPress = new UnityEvent(), OnButtonHold = new UnityEvent(), OnButtonRelease = new UnityEvent();
        bool pressed;

        bool Live
        {
            get
            {
                var button = GetComponent<Button>();
                return button != null && button.interactable && gameObject.activeInHierarchy;
            }
        }

        public void Press()
        {
            if (!Live) return;
            pressed = true;
            OnButtonPress.Invoke();
        }

        void Update()
        {
            if (pressed && Live) OnButtonHold.Invoke();
        }

        public void Release()
        {
            if (pressed && Live) OnButtonRelease.Invoke();
            pressed = false;
        }
    }
}
