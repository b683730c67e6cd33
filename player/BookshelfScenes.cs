// The engine's part for the more-from bookshelf: the scenes and prefabs, holding only the objects the game's code looks up in them.
using UnityEngine;

public static class BookshelfScenes
{
    public static void Register()
    {
    }
}
