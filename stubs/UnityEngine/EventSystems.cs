// Stand-in for Unity's UnityEngine.EventSystems: the pointer event data and handler interfaces
// that the scripts implement; the host or a test calls the handlers.
namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public int pointerId;
		public Vector2 position;
		public Camera pressEventCamera;
	}

	public class EventTrigger : MonoBehaviour
	{
	}

	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
}
