/*
 * Turns gesture events into events about scene objects. A press casts a ray from the camera
 * through the touch point and remembers the object it hits. Release, tap and drag-start are then
 * reported for that remembered object, and objects with an IRaycastTarget component also receive
 * direct calls. Gesture listeners are attached in the constructor and can be detached with
 * RemoveGestureListeners.
 */
using PriveTec.Events;
using UnityEngine;

namespace PriveTec.Inputs
{
    public class InputRaycastService : IInputRaycastService
    {
        #region class members
        private IInputGestureService inputGestureService;
        /// <summary>
        /// Stays null until SetCamera runs or the first press finds a main camera.
        /// </summary>
        private Camera camera;
        /// <summary>
        /// Taken from the camera's culling mask, so only layers that camera renders can be hit.
        /// </summary>
        private LayerMask hittableLayers;
        private bool showDebugRay = false;
        /// <summary>
        /// The object hit by the latest press; a release or a missed press clears it.
        /// </summary>
        private GameObject currentObject = null;

        /// <summary>
        /// The debug ray is drawn 25 units long for one second, while the real cast reaches 500
        /// units.
        /// </summary>
        private float debugRayLength = 25;
        private float debugRayDuration = 1;
        private float rayLength = 500;

        private Ray ray = new Ray();

        private EventSlot<GameObject> onRaycastPressed = new EventSlot<GameObject>();
        private EventSlot<GameObject> onRaycastReleased = new EventSlot<GameObject>();
        private EventSlot<GameObject> onRaycastTapped = new EventSlot<GameObject>();
        private EventSlot<GameObject> onRaycastLongPressed = new EventSlot<GameObject>();
        private EventSlot<GameObject, TouchInfo> onRaycastDragBegan = new EventSlot<GameObject, TouchInfo>();
        #endregion

        public IEventRegister<GameObject> RaycastPressed { get { return onRaycastPressed; } }

        public IEventRegister<GameObject> RaycastReleased { get { return onRaycastReleased; } }

        public IEventRegister<GameObject> RaycastTapped { get { return onRaycastTapped; } }

        public IEventRegister<GameObject> RaycastLongPressed { get { return onRaycastLongPressed; } }

        public IEventRegister<GameObject, TouchInfo> RaycastDragBegan { get { return onRaycastDragBegan; } }

        public InputRaycastService(IInputGestureService inputGestureService)
        {
            this.inputGestureService = inputGestureService;
            AddGestureListeners();
        }

        /// <summary>
        /// Subscribes all five handlers; RemoveGestureListeners undoes exactly this set.
        /// </summary>
        internal void AddGestureListeners()
        {
            inputGestureService.Pressed.AddListener(OnPressed);
            inputGestureService.Released.AddListener(OnReleased);
            inputGestureService.Tapped.AddListener(OnTapped);
            inputGestureService.LongPressed.AddListener(OnLongPressed);
            inputGestureService.DragBegan.AddListener(OnDragBegan);
        }

        internal void RemoveGestureListeners()
        {
            inputGestureService.Pressed.RemoveListener(OnPressed);
            inputGestureService.Released.RemoveListener(OnReleased);
            inputGestureService.Tapped.RemoveListener(OnTapped);
            inputGestureService.LongPressed.RemoveListener(OnLongPressed);
            inputGestureService.DragBegan.RemoveListener(OnDragBegan);
        }

        private void OnPressed(TouchInfo touchInfo)
        {
            Raycast(touchInfo);
        }

        private void OnReleased(TouchInfo touchInfo)
        {
            // The shared release event fires before the target's own OnReleased, and the
            // remembered object is cleared even when nothing was hit.
            if (null != currentObject) 
            {
                onRaycastReleased.Trigger(currentObject);

                IRaycastTarget target = GetRaycastTarget(currentObject.gameObject);
                if (target != null) target.OnReleased();
            }
            currentObject = null;
        }

        private void OnTapped(TouchInfo touchInfo)
        {
            // Stays silent when the latest press missed or a release has already cleared the
            // remembered object.
            if (null != currentObject) 
            {
                onRaycastTapped.Trigger(currentObject);

                IRaycastTarget target = GetRaycastTarget(currentObject.gameObject);
                if (target != null) target.OnTapped();
            }
        }

        private void OnLongPressed(TouchInfo touchInfo)
        {
            // This handler has no null check, unlike the others, so listeners can receive null
            // after a missed press.
            onRaycastLongPressed.Trigger(currentObject);
        }

        private void OnDragBegan(TouchInfo touchInfo)
        {
            if (null != currentObject)
            {
                onRaycastDragBegan.Trigger(currentObject, touchInfo);
            }
        }

        /// <summary>
        /// Runs on each press and sets or clears the remembered object; with no camera available it
        /// returns without changing anything.
        /// </summary>
        internal void Raycast(TouchInfo touchInfo)
        {
            Vector3 currentPosition = (Vector3)touchInfo.currentPosition;

            if (null == camera) SetCamera(Camera.main);
            if (null == camera) return; //still not defined

            ray = camera.ScreenPointToRay(currentPosition);

            if (showDebugRay)
            {
                Debug.DrawRay(ray.origin, ray.direction * debugRayLength, Color.blue, debugRayDuration);
            }

            RaycastHit hit;
            // Hits only colliders on the hittable layers within rayLength; Physics.Raycast reports
            // the nearest one.
            if (Physics.Raycast(ray, out hit, rayLength, hittableLayers))
            {
                GameObject targetGameObject = hit.collider.gameObject;
                if (null != targetGameObject)
                {
                    targetGameObject = hit.collider.gameObject;
                    // Order for each hit: the shared press event, then the target's OnPressed,
                    // then OnDrag with the same touch.
                    onRaycastPressed.Trigger(targetGameObject);

                    IRaycastTarget target = GetRaycastTarget(targetGameObject.gameObject);
                    if (target != null) 
                    {
                        target.OnPressed();
                        target.OnDrag(touchInfo);
                    }

                    if(currentObject != targetGameObject)
                    {
                        currentObject = targetGameObject;
                    }
                }
            }
            else
            {
                currentObject = null;
            }
        }

        /// <summary>
        /// GetComponent with an interface type returns a component implementing it, or null.
        /// </summary>
        private IRaycastTarget GetRaycastTarget(GameObject targetGameObject)
        {
            IRaycastTarget target = null;
            target = targetGameObject.GetComponent<IRaycastTarget>(); 
            return target;
        }

        public void SetCamera(Camera camera)
        {
            // A null camera is ignored, which keeps the previous camera and layers.
            if (null != camera)
            {
                this.camera = camera;
                hittableLayers = this.camera.cullingMask;
            }
        }

        /// <summary>
        /// Uses the stored camera without the Camera.main fallback, so SetCamera or an earlier
        /// press must have set it.
        /// </summary>
        public Ray GetRayFromScreenPosition(Vector3 screenPosition)
        {
            Ray ray = camera.ScreenPointToRay(screenPosition);

            return ray;
        }
    }
}
