// The engine's part for the in-battle extras (tutorial overlays, the developer test scenes): the scenes and prefabs, holding only the objects the game's code looks up in them.
using UnityEngine;

public static class InBattleScenes
{
    public static void Register()
    {
    }
}
