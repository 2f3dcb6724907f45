// Stand-in for the Unity engine (UI event system: pointer state and click data): written from the game's calls.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        static EventSystem cur;
        /// <summary>Host: set while the pointer is on a UI click.</summary>
        public static bool PointerOverUI;

        public static EventSystem current
        {
            get { if (cur == null) cur = FindObjectOfType<EventSystem>(); return cur; }
            set => cur = value;
        }
        public bool IsPointerOverGameObject(int pointerId) => PointerOverUI;
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class PointerEventData
    {
        public Vector2 position;
        public RaycastResult pointerCurrentRaycast;
        public PointerEventData(EventSystem eventSystem) { }
    }
}
