/*
 * Declares touch input contracts: active touches from IInputService, gesture events with TouchInfo
 * payloads, gesture thresholds and time in IInputGestureSettings, and raycast events that carry
 * GameObjects. Every event is exposed only as an IEventRegister, so consumers can subscribe to it
 * but cannot raise it.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.EventSystems;
using PriveTec.Events;

namespace PriveTec
{
    namespace Inputs
    {
        /// <summary>
        /// Declared inside PriveTec.Inputs, so inside this namespace it takes precedence over
        /// UnityEngine.TouchPhase, even though UnityEngine is imported.
        /// </summary>
        public enum TouchPhase
        {
            Began,
            Stationary,
            Moved,
            Released,
            Ended
        }

        /// <summary>
        /// Each register pairs with an On method of the same name, such as Pressed with OnPressed
        /// and Drag with OnDrag; only Drag carries a TouchInfo, and the other three carry a
        /// GameObject.
        /// </summary>
        public interface IRaycastTarget
        {
            IEventRegister<GameObject> Pressed { get; }
            IEventRegister<GameObject> Released { get; }
            IEventRegister<GameObject> Tapped { get; }
            IEventRegister<TouchInfo> Drag { get; }

            void OnPressed();
            void OnReleased();
            void OnTapped();
            void OnDrag(TouchInfo touchInfo);
        }

        public interface IInputGestureService : IUpdatable
        {
            /// <summary>
            /// UpdateGestures is declared alongside the Update method inherited from IUpdatable, so
            /// implementers must provide both.
            /// </summary>
            void UpdateGestures();

            IEventRegister<TouchInfo> Pressed { get; }
            IEventRegister<TouchInfo> Released { get; }
            IEventRegister<TouchInfo> Tapped { get; }
            IEventRegister<TouchInfo> LongPressed { get; }
            IEventRegister<TouchInfo> DragBegan { get; }
            /// <summary>
            /// Only PinchBegan carries an array of TouchInfo; OnPinchEnded is a non-generic
            /// register, so its listeners receive no arguments.
            /// </summary>
            IEventRegister<TouchInfo[]> PinchBegan { get; }
            IEventRegister OnPinchEnded { get; }

            float GetPinchValue();
        }

        /// <summary>
        /// Every member is a float, so the screen size and the current time are read through the
        /// same object as the thresholds.
        /// </summary>
        public interface IInputGestureSettings
        {
            float TapTimeThreshold { get; }
            float HoldTimeThreshold { get; }
            float LongHoldTimeThreshold { get; }
            float DragBeginThreshold { get; }
            float ScreenHeight { get; }
            float ScreenWidth { get; }
            float CurrentTime { get; }
        }

        public interface IInputService : IUpdatable
        {
            TouchInfo[] ActiveTouches { get; }

            TouchInfo GetTouch(int uniqueIndex);
        }

        public interface IInputRaycastService
        {
            IEventRegister<GameObject> RaycastPressed { get; }
            IEventRegister<GameObject> RaycastReleased { get; }
            IEventRegister<GameObject> RaycastTapped { get; }
            IEventRegister<GameObject> RaycastLongPressed { get; }
            /// <summary>
            /// Only the drag-began raycast also passes the TouchInfo along with the GameObject it
            /// hit.
            /// </summary>
            IEventRegister<GameObject, TouchInfo> RaycastDragBegan { get; }

            /// <summary>
            /// GetRayFromScreenPosition takes a Vector3 screen position and returns a UnityEngine
            /// Ray.
            /// </summary>
            void SetCamera(Camera camera);
            Ray GetRayFromScreenPosition(Vector3 screenPosition);
        }
    }
}
