// The engine's part for the in-battle extras (tutorial overlays, the developer test scenes): the scenes and prefabs, holding only the objects the game's code looks up in them.
using System;
using UnityEngine;
using static StartScenes;

public static class InBattleScenes
{
    const string Characters = "Prefabs/BattlePrefabs/Characters/";

    // The setups' fighter fields, each holding a copy of the battle's character prefab.
    static readonly (string field, string prefab)[] Fighters =
    {
        ("_ranger", "rangers/red"), ("_vivex", "vivex"), ("_fury", "fury"), ("_iceage", "iceage"), ("_duplicon", "duplicon"),
        ("_scrapper", "scrapper"), ("_sledge", "sledge"), ("_stingrage", "stingrage"), ("_megazordST", "rangers/megazord_ST"),
        ("_megazordSR", "rangers/megazord_SR"), ("_megazordPR", "rangers/megazord_PR"), ("_vivizord", "vivizord"),
    };

    public static void Register()
    {
        EngineHost.RegisterScene("MoveTestingScene", () =>
        {
            // The attacks are aimed at a fodder enemy standing opposite the actor.
            Fighter(TestingScene(typeof(MoveTestingSetup)), "target", "vivex").transform.position = new Vector3(3f, 0f, 0f);
        });
        EngineHost.RegisterScene("HitKOTestingScene", () => TestingScene(typeof(hitKOTestingSetup)));
    }

    // A developer test scene: the UI camera its buttons are touched through, the attack manager and the setup with its
    // inspector fields (every fighter, which its Start parks off screen but the chosen one, and the button prefab).
    static MonoBehaviour TestingScene(Type setupType)
    {
        Camera ui = Make("UI Camera", null, typeof(Camera), typeof(CameraInstance_UI), typeof(TouchController)).GetComponent<Camera>();
        ui.GetComponent<TouchController>()._orderedSceneCameras = new Camera[] { ui };
        Make("AttackManager", null, typeof(AttackManager));
        MonoBehaviour setup = (MonoBehaviour)Make(setupType.Name, null, setupType).GetComponent(setupType);
        foreach (var fighter in Fighters)
        {
            Fighter(setup, fighter.field, fighter.prefab);
        }
        setupType.GetField("symbolButtonPrefab").SetValue(setup, Resources.Load<GameObject>("Prefabs/BattlePrefabs/UI/SymbolButtonPrefab"));
        return setup;
    }

    // A copy of a character prefab in the scene, named as the battle names its characters, set into the setup's field.
    static GameObject Fighter(MonoBehaviour setup, string field, string prefab)
    {
        GameObject fighter = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(Characters + prefab));
        fighter.name = prefab.Substring(prefab.LastIndexOf('/') + 1);
        setup.GetType().GetField(field).SetValue(setup, fighter);
        return fighter;
    }
}
