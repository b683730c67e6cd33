// The engine's part for the services' prefabs (swipe gate, URL gate, marketing message): the scenes and prefabs, holding only the objects the game's code looks up in them.
using UnityEngine;

public static class ServicesScenes
{
    public static void Register()
    {
    }
}
