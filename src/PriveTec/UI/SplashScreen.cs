/*
 * Shows CanvasGroups one at a time, fading each out after durationInterval seconds, or at once on
 * any key or new touch, and then loads the next scene in build order. Start shows only the first
 * group and starts the NextSplash coroutine. Each finished fade hides the current group, advances
 * pointer, shows the next group and starts another coroutine. Coroutines share nextSplashID: each
 * new one increments it, and an older coroutine that sees a different id stops without touching
 * any group.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PriveTec.UI
{
    [AddComponentMenu("PriveTec/UI/Splash Screen")]
    public class SplashScreen : MonoBehaviour 
    {
        #region Public Fields
        public CanvasGroup[] splashGroups;
        public float durationInterval = 4.0f;
        #endregion

        #region Private Vars
        /// <summary>
        /// Index of the visible group; reaching splashGroups.Length triggers the scene load.
        /// </summary>
        private int pointer;
        int nextSplashID;
        #endregion

        #region Unity Virtual

        void Awake()
        {
        }

		void Start()
        {
	        if (IsValid())
	        {
		        for (var i = 0; i < splashGroups.Length; ++i)
		        {
			        if (i > 0)
			        {
				        splashGroups[i].alpha = 0.0f;
				        splashGroups[i].gameObject.SetActive(false);
			        }
			        else 
			        {
				        splashGroups[i].alpha = 1.0f;
				        splashGroups[i].gameObject.SetActive(true);
			        }
		        }
		        StartCoroutine(NextSplash(durationInterval)); 
	        }
        }

		void Update()
        {
			if( IsValid() )
			{
				var touchDown = Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began;
				if( Input.anyKeyDown || touchDown )
				{
					// A press starts a fade with no wait, and its new id makes the pending
					// coroutine give up.
					StartCoroutine( NextSplash( 0.0f ) );
				}
			}
        }
        #endregion

        #region Private Methods
        bool IsValid()
	    {
		    return splashGroups != null && splashGroups.Length > 0;
	    }
	
	    IEnumerator NextSplash(float waitTime)
        {			
            nextSplashID++;
            var internalID = nextSplashID;
			if(waitTime > 0) 
			{
				yield return new WaitForSeconds(waitTime);
			}
		
			var time = 0.0f; 
			var startAlpha = splashGroups[pointer].alpha;
			// Fade time scales with the current alpha: full alpha takes 1.5 s, and a fade
			// restarted at alpha 0.4 takes 0.6 s.
			var duration = Mathf.Abs(startAlpha) * 1.5f;
			while(time < duration && internalID == nextSplashID)
			{	
				// Because the target is -0.2, the value crosses zero at about 83% of the duration
				// (1/1.2) instead of only at the end.
				splashGroups[pointer].alpha = Mathf.Lerp(startAlpha, -0.2f, time / duration);
				time += Time.deltaTime;

				yield return null;
			}

			// Only the most recent coroutine completes the transition.
			if( internalID == nextSplashID ) 
			{
				splashGroups[pointer].alpha = 0.0f;
				splashGroups[pointer].gameObject.SetActive(false);

				pointer++;
				if ( pointer < splashGroups.Length )
				{
					splashGroups[pointer].alpha = 1.0f;
                    splashGroups[pointer].gameObject.SetActive(true);
					StartCoroutine( NextSplash( durationInterval ) );
				}
				else 
				{
					// After the last group, loads the scene whose build index follows the current
					// one.
					SceneManager.LoadScene( SceneManager.GetActiveScene().buildIndex + 1 ); 
				}
			}
	    }
        #endregion
    }
}
