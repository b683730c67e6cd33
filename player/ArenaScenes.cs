// The engine's part for the arena menus, scenes and displays: the scenes and prefabs, holding only the objects the game's code looks up in them.
using UnityEngine;

public static class ArenaScenes
{
    public static void Register()
    {
    }
}
