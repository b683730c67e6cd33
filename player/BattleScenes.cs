// The engine's part for the battle scene and its prefabs (story battles): the scenes and prefabs, holding only the objects the game's code looks up in them.
using UnityEngine;

public static class BattleScenes
{
    public static void Register()
    {
    }
}
