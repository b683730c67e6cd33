// Stand-in for the DynamicText text-rendering component: keeps the text and camera set on it; draws nothing.
using UnityEngine;

public class DynamicText : MonoBehaviour
{
    public Camera cam;

    public string text { get; private set; }

    public void SetText(string newText)
    {
        text = newText;
    }
}
