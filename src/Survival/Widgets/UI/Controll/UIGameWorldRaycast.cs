/*
 * On a tap, casts a ray from the main camera through the click point, at most 3 units long,
 * against only the "Station" layer and ignoring trigger colliders.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Survival.Widgets.UI.Controll
{
    public class UIGameWorldRaycast : MonoBehaviour , IPointerClickHandler
    {
        private Camera _cam;

        private int _layerMask;

        void Awake()
        {
            // The main camera is looked up once, so a camera switched in later is not used.
            _cam = Camera.main;

            _layerMask = LayerMask.GetMask("Station");
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Same tap test as the touchpad handler: press and release must be less than about
            // 0.71 pixels apart.
            if ((eventData.pressPosition - eventData.position).sqrMagnitude < 0.5f)
            {
                Ray ray = _cam.ScreenPointToRay(eventData.position);

                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, 3f, _layerMask, QueryTriggerInteraction.Ignore))
                {
                }
            }
        }
    }
}
