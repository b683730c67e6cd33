/*
 * Holds the parts of one challenge entry in the scrolling menu and hides the entry's content child
 * while it is scrolled well out of view. Update does nothing until its fifth frame and until the
 * menu has set wasInited. After that it checks each frame whether the entry's top or bottom edge
 * falls inside the visible window, plus a margin, measured in the content rect's space.
 */
using UnityEngine;
using UnityEngine.UI;

public class amChallengeButton : MonoBehaviour
{
    public Button button;

    public Text Title;

    public RectTransform MultiBattleEnemyPortrait_1Row;
    public RectTransform MultiBattleEnemyPortrait_2Row;

    public Image VivexPortrait;

    public Image EnemyPortrat2;
    public Image EnemyPortrat3;

    public Image BackgroundLeft;
    public Image rangerPortrait;
    public Image BackgroundRight;

    public Image enemyPortrait;
    public Image Lock;
    public Text Score;

    public Image Star1;
    public Image Star2;
    public Image Star3;

    public Transform childTransform;

    /// <summary>
    /// Set by the menu only after scrollRect is assigned; Update reads scrollRect, so it must wait
    /// for this flag.
    /// </summary>
    public bool wasInited = false;
    public RectTransform scrollRect;
    private int frames;

    // Update is called once per frame
    void Update()
    {
        frames++;
        if (frames < 5)
        {
            return;
        }
        if (!wasInited)
        {
            return;
        }

        // find the scroll px height
        float frac = scrollRect.transform.parent.GetComponent<ScrollRect>().verticalNormalizedPosition;
        // A normalized position of 1 means scrolled to the top, so it is flipped to measure
        // distance down from the top.
        frac = 1 - frac;
        float self_height = scrollRect.rect.height;
        float frame_height = ((RectTransform)scrollRect.transform.parent).rect.height;
        float pos_range = (self_height - frame_height);

        // With 3000-high content, a 1000-high frame and normalized position 0.75, frac is 0.25 and
        // the range is 2000, so the band runs 500 to 1500. The 20% margin widens it to 300 to
        // 1700.
        float safety_zone = 0.2f * frame_height;

        float pos_center_frac = frac * pos_range;

        float pos_bottom = pos_center_frac;
        float pos_top = pos_center_frac + frame_height;

        pos_bottom -= safety_zone;
        pos_top += safety_zone;

        //inline transform with position of scroll
        Vector3 pos = scrollRect.InverseTransformPoint(this.transform.position);

        // The absolute y is taken as the entry's distance down from the content pivot, matching
        // the band measured from the top.
        float pos_center = Mathf.Abs(pos.y);
        float button_height = ((RectTransform)this.transform).rect.height;

        float pos_current_bottom = pos_center + button_height;

        bool show = false;

        if ((pos_current_bottom > pos_bottom) &&
            (pos_current_bottom < pos_top))
        {
            show = true;
        }

        if ((pos_center > pos_bottom) &&
          (pos_center < pos_top))
        {
            show = true;
        }

        // SetActive is called only when the visibility actually changes.
        if (show != childTransform.gameObject.activeSelf)
        {
            this.childTransform.gameObject.SetActive(show);
        }
    }
}
