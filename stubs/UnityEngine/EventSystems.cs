// Stand-in for Unity's UnityEngine.EventSystems: the pointer handler interfaces, PointerEventData and UIBehaviour.
// There is no event system here: the host (stubs/Player) builds a PointerEventData and calls the handlers itself.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

    public class PointerEventData
    {
        public GameObject pointerDrag { get; set; }
        public GameObject pointerEnter { get; set; }
        public Vector2 position { get; set; }
        /// <summary>
        /// Settable in this stub and holds whatever the caller assigns, unlike Unity, where
        /// pressEventCamera is read-only and comes from the press raycast's event camera.
        /// </summary>
        public Camera pressEventCamera { get; set; }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }

        public virtual bool IsActive() { return isActiveAndEnabled; }
    }
}
