// The engine's part for the parent gate, parent centre, upsell, IAP gate and message boxes: the scenes and prefabs, holding only the objects the game's code looks up in them.
using UnityEngine;

public static class ParentsScenes
{
    public static void Register()
    {
    }
}
