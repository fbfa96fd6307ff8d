// Stand-in for Unity UI, its event system and TextMeshPro (not their code): plain values, no events.
// The host calls what the scene's UI events would call.
namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class RawImage : MonoBehaviour
    {
        public Texture texture;
    }

    public class Toggle : MonoBehaviour
    {
        public bool isOn;
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }

    public class LayoutElement : MonoBehaviour
    {
        public bool ignoreLayout;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;

        // Set by the host while the pointer is on UI.
        public bool pointerOverUI;

        public EventSystem()
        {
            current = this;
        }

        public bool IsPointerOverGameObject() => pointerOverUI;
    }

    public class PointerEventData
    {
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public class EventTrigger : MonoBehaviour, IPointerDownHandler
    {
        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }
    }
}

namespace TMPro
{
    using UnityEngine;

    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text = "";

        public void SetText(string value) => text = value;
    }

    public class TMP_InputField : MonoBehaviour
    {
        public string text = "";
    }
}
