using UnityEngine;

namespace Utopia
{
	public class LoggingComponent : MonoBehaviour
	{
		// Use this for initialization
		void Start ()
		{
#if DEBUG
			Info("LoggingInterface::Start()");
#endif
		}
		
		private static void Info (string msg)
		{
#if DEBUG
			Debug.Log (msg);
#endif
		}
		
		private static void Wrn (string msg)
		{
#if DEBUG
			Debug.Log (msg);
#endif
		}
		
		private static void Err (string msg)
		{
#if DEBUG
			Debug.Log (msg);
#endif
		}
	}
}
