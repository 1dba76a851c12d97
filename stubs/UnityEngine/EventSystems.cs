// Stand-in for the Unity engine's event system (UnityEngine.EventSystems): the selection and the handler interfaces.
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
	}

	public class PointerEventData : BaseEventData
	{
	}

	public interface IEventSystemHandler
	{
	}

	public interface IPointerEnterHandler : IEventSystemHandler
	{
		void OnPointerEnter(PointerEventData eventData);
	}

	public interface ISelectHandler : IEventSystemHandler
	{
		void OnSelect(BaseEventData eventData);
	}

	public interface ICancelHandler : IEventSystemHandler
	{
		void OnCancel(BaseEventData eventData);
	}

	public class EventSystem : MonoBehaviour
	{
		public GameObject currentSelectedGameObject { get; private set; }

		public void SetSelectedGameObject(GameObject selected)
		{
			if (selected == currentSelectedGameObject)
			{
				return;
			}
			// Unlike Unity, the previous selection gets no OnDeselect call before the new one is
			// selected.
			currentSelectedGameObject = selected;
			if (selected == null)
			{
				return;
			}
			foreach (Component c in selected.components.ToArray())
			{
				if (c is Behaviour { isActiveAndEnabled: true } && c is ISelectHandler handler)
				{
					handler.OnSelect(new BaseEventData());
				}
			}
		}
	}
}
