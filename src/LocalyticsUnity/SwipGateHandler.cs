using PriveTec.Core;
using UnityEngine;

namespace LocalyticsUnity
{
	public static class SwipGateHandlerFactory
	{
		public static void ConstructService(string objectName)
		{
			ServiceContainer.AddService<ISwipeGateService>(Singleton<SwipGateHandler>.Instance);
		}
	}

	/// <summary>
	/// Puts the parent gate up for a deep link: passing it calls onGatePassed, closing it any other
	/// way calls onGateCancelled. Returns false when the gate could not be shown.
	/// </summary>
	public class SwipGateHandler : Singleton<SwipGateHandler>, ISwipeGateService
	{
		public SwipeGateProperties Properties { get; set; }

		public bool ShowSwipeGate(OnGatePassed onGatePassed, OnGateCancelled onGateCancelled)
		{
			GameObject module = UIManager.Instance.InstantiateUIModule("Prefabs/CanvasUI/ParentCenter/ParentGate");
			ParentGate gate = module == null ? null : module.GetComponent<ParentGate>();
			if (gate == null)
			{
				return false;
			}

			bool passed = false;
			gate._onGatePassed = () => { passed = true; onGatePassed(string.Empty); };
			gate.SetOnExitDelegate(() => { if (!passed) { onGateCancelled(string.Empty); } });
			return true;
		}
	}
}
