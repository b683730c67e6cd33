/*
 * Persistent singleton that calls Update on each registered object once per frame, in registration
 * order; an object added twice is updated twice.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PriveTec.Core
{
	public class ServiceUpdater : Singleton<ServiceUpdater>
	{
		private List<IUpdatable> updatables = new List<IUpdatable>();

		public void Add(IUpdatable updatable)
		{
			updatables.Add(updatable);
		}

		public void Remove(IUpdatable updatable)
		{
			updatables.Remove(updatable);
		}

		private void Update()
		{
			for (int i = 0; i < updatables.Count; i++)
				updatables[i].Update();
		}
	}
}
