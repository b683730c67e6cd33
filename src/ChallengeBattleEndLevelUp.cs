/*
 * Makes the level-up popup drift upward one world unit per second while its image fades by one
 * alpha unit per second, closing the panel when fully transparent.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeBattleEndLevelUp : UIModule 
{
    Color _col;
	void Start ()
    {
        _col = GetComponent<Image>().color;
	}
	

	void Update ()
    {
        Vector3 pos = transform.position;
        pos.y += Time.deltaTime;
        transform.position = pos;

        Image image = GetComponent<Image>();
        _col.a -= Time.deltaTime;
        _col.a = Mathf.Max(_col.a, 0);
        image.color = _col;

        if (_col.a <= 0)
            ExitPanel();

	}
}
