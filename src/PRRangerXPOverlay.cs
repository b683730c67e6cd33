/*
 * Shows a full-screen summary of each ranger's level and XP, then fades away on a tap. Start fits
 * the object to the UI camera and gathers names from GlobalVariables.rangerNameToID. It fills a
 * child portrait per name, each looked up by that name. A chain of coroutines then fades in over
 * _fadeTime, waits for a Fire1 release, fades out and destroys the object. Each step starts the
 * next by name, so the order holds only while those method names match. All fading goes through
 * UpdateAlpha, where the dim background rises ahead of the portraits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PRRangerXPOverlay : MonoBehaviour
{
    private Camera _camera;
    private GameObject _backgroundOverlay;
    private List<string> _new_rangerNames = new List<string>();

    private float _fadeTime = 0.3f;

    private void Start()
    {
        _camera = CameraInstance_UI.Instance.GetComponent<Camera>();

        Vector3 topLeft = _camera.ViewportToWorldPoint(new Vector3( 0, 0, 2));
        Vector3 bottomRight = _camera.ViewportToWorldPoint(new Vector3( 1, 1, 2));

        // Visible height at depth 2. It sets all three scale axes (y at 90%), so the overlay's
        // size follows height, not width.
        float dist = Mathf.Abs(bottomRight.y - topLeft.y);

        transform.position = (topLeft + bottomRight) * 0.5f;
        transform.localScale = new Vector3( dist, 0.9f * dist, dist);

        Transform rangerXPBack = transform.Find("RangerXPBackground");
        Vector3 rangerXPScale = Vector3.one;
        // The negative x scale mirrors the background horizontally.
        rangerXPScale.x *= -1;
        rangerXPBack.localScale = rangerXPScale;

        _backgroundOverlay = transform.Find("BackgroundOverlay").gameObject;
        // The dim backdrop is 20 times the overlay's scale.
        _backgroundOverlay.transform.localScale = 20f * transform.localScale;

        // Portrait index follows the order the dictionary yields its keys, and the index < 5 test
        // below relies on that order.
        foreach(string key in GlobalVariables.rangerNameToID.Keys)
        {
            _new_rangerNames.Add(key);
        }

        InitRangerPortraits();

        // Sets alpha to 0 before the fade-in coroutine starts.
        UpdateAlpha(0);

        StartCoroutine("FSM_FadeUp_Coroutine");

        PR_Analytics.Instance.NavigationEvent("Ranger_LevelsSummary");
    }

    private void InitRangerPortraits()
    {
        for(int i = 0; i < _new_rangerNames.Count; ++i)
        {
            Transform rangerPortrait = transform.Find(_new_rangerNames[i]);

            Transform levelBar = rangerPortrait.Find("LevelBar");
            DynamicText txt = rangerPortrait.Find("LevelText").GetComponent<DynamicText>();
            txt.cam = CameraInstance_UI.Instance.GetCamera();

            int currentLevel = GameData.Instance.data.rangerLevels.GetLevel(_new_rangerNames[i]);
            float originalXP = GameData.Instance.data.rangerLevels.GetXpT(_new_rangerNames[i]);
            // The bar is resized before the unplayed check, so hidden bars are still scaled.
            SetXPBar(i, originalXP);

            // A ranger at level 1 with 0 XP counts as unplayed. The first five get the
            // unknown-ranger material and the rest the unknown-megazord one, with the bar hidden
            // and the text blank.
            if (currentLevel == 1 && originalXP == 0)
            {
                Renderer rend = rangerPortrait.GetComponent<Renderer>();
                if (i < 5)
                {
                    rend.material = st.Utils.LoadMaterial("Materials/NewUI/EndScreen/unknownRanger");
                }
                else
                {
                    rend.material = st.Utils.LoadMaterial("Materials/NewUI/EndScreen/unknownMegazord");
                }

                levelBar.gameObject.SetActive(false);
                txt.SetText(string.Empty);
            }
            else
            {
                txt.SetText("Level " + currentLevel);
            }
        }
    }

    private void SetXPBar( int index, float experienceT)
    {
        Transform portrait = transform.Find(_new_rangerNames[index]);
        Transform levelBar = portrait.Find("LevelBar");

        // Shrinks the bar while keeping its left edge fixed. For example, scale 2, position 0 and
        // T 0.25 give width 0.5 and x = 0 - 1 + 0.25 = -0.75, so the left edge stays at -1. It
        // works from the current scale, so a second call would shrink it again.
        float w = levelBar.localScale.x * experienceT;
        float x = levelBar.localPosition.x - 0.5f * levelBar.localScale.x + 0.5f * w;

        Vector3 barScale = levelBar.localScale;
        barScale.x = w;
        Vector3 barPosition = levelBar.localPosition;
        barPosition.x = x;
        levelBar.localScale = barScale;
        levelBar.localPosition = barPosition;
    }

    private void UpdateAlpha( float alpha)
    {
        // Portraits stay hidden until alpha passes 0.5, then reach 1 at alpha 1. The backdrop is
        // 1.5 * alpha, capped at 0.6, which it reaches at alpha 0.4. At alpha 0.3, portraits are 0
        // and the backdrop is 0.45.
        float childAlpha = Mathf.Clamp( (alpha - 0.5f) * 2, 0, 1);
        st.Utils.SetAlpha(gameObject, childAlpha, true);

        // background faster
        float backgroundAlpha = Mathf.Clamp( (alpha*1.5f), 0, 0.6f);
        st.Utils.SetAlpha(_backgroundOverlay, backgroundAlpha, false);
    }

    private IEnumerator FSM_FadeUp_Coroutine()
    {
        float time = 0;
        while( time < _fadeTime )
        {
            time += Time.deltaTime;
            // Time can overshoot _fadeTime on the last frame, giving alpha above 1, which
            // UpdateAlpha clamps.
            float alpha = time / _fadeTime;

            UpdateAlpha(alpha);

            yield return null;
        }

        StartCoroutine("FSM_WaitForTap_Coroutine");
    }

    private IEnumerator FSM_WaitForTap_Coroutine()
    {
        bool tapped = false;
        while( !tapped )
        {
            // GetButtonUp is true only on the frame of release, so a button already held when the
            // fade ends counts once it is let go.
            tapped = Input.GetButtonUp("Fire1");
            yield return null;
        }

        StartCoroutine("FSM_FadeOut_Coroutine");
    }

    private IEnumerator FSM_FadeOut_Coroutine()
    {
        // Logs a navigation event back to the last recorded location as the fade-out begins.
        PR_Analytics.Instance.NavigationEvent(PR_Analytics.Instance.GetLastNavLocation());

        float time = 0;
        while( time < _fadeTime )
        {
            time += Time.deltaTime;
            // The last step can go slightly below 0, which the clamps in UpdateAlpha absorb.
            float alpha = 1f - (time / _fadeTime);

            UpdateAlpha(alpha);

            yield return null;
        }

        DestroyObject(gameObject);
    }
}
