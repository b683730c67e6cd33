/*
 * Draws an XP bar under a ranger. On each frame it reads the ranger's XP fraction from GameData,
 * places the bar in the UI camera's view at the ranger's horizontal screen position, and stretches
 * the "current" child over the "background" child. SetAssociatedRanger must be called before Start
 * runs, because positioning reads the ranger's transform.
 */
using UnityEngine;

public class XpBar : MonoBehaviour
{
	private GameObject	_ranger;
	private float		_currentXP;

	// Use this for initialization
	void Start ()
	{
		UpdateColor ();
		UpdatePosition ();
	}

	public void SetAssociatedRanger (GameObject ranger)
	{
		_ranger = ranger;
		UpdatePosition ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		_currentXP = GameData.Instance.data.rangerLevels.GetXpT (_ranger);

		// update
		UpdateColor ();
		UpdatePosition ();
	}

	void UpdateColor ()
	{
		Transform current = transform.Find ("current");
		current.gameObject.GetComponent<Renderer>().material.color = Color.blue;
	}

	void UpdatePosition ()
	{
		Vector3 worldTopLeft = CameraInstance_UI.Instance.GetCamera().ViewportToWorldPoint(new Vector3(0.0f, 0.0f, 1.0f));
		Vector3 worldBotRight = CameraInstance_UI.Instance.GetCamera().ViewportToWorldPoint(new Vector3(1.0f, 1.0f, 1.0f));

		// The bar's height is 1% of the UI view's world width, and its width is ten times that.
		float height = 0.01f * (worldBotRight.x - worldTopLeft.x);
		float width = 10.0f * height;

		// position
		Vector3 viewportPos = CameraInstance_Main.Instance.GetCamera ().WorldToViewportPoint (_ranger.transform.position);
		// The bar stays at 17.5% up the viewport; only x follows the ranger.
		viewportPos.y = 0.175f;
		Vector3 worldPosition = CameraInstance_UI.Instance.GetCamera().ViewportToWorldPoint(new Vector3(viewportPos.x, viewportPos.y, 5.0f));

		transform.position = worldPosition;

		// background
		Transform background = transform.Find ("background");
		background.localScale = new Vector3 (width, height, 1.0f);
		background.transform.position = transform.position;

		// current xp
		Transform current = transform.Find ("current");
		float currentWidth = _currentXP * width;
		// Keeps the fill left-aligned. For example, width 1 and XP 0.4 give a fill of 0.4 shifted
		// left by 0.3, so both bars start at the same left edge.
		float diff = 0.5f * (width - currentWidth);
		current.localScale = new Vector3 (currentWidth, height, 1.0f);
		current.transform.position = transform.position + new Vector3(-diff, 0.0f, -0.1f);
	}
}
