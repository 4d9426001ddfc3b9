// Stand-in for the engine's player, level part: the touch controls, physics contacts and enemy hits that
// a player's device and the engine would give a level, as typed commands.
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public partial class Host
{
    static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    partial void LevelCommand(string verb, string[] args, ref bool known)
    {
        known = true;
        switch (verb)
        {
            case "axis": ETCInput.SetAxis(string.Join(" ", args[..^1]), Num(args[^1])); break;
            case "damage": Health.DamageTarget(Find(args[0]), Num(args[1])); break;
            // Only the first object gets OnTriggerEnter, with the second's collider and no overlap
            // check, whereas Unity's physics raises it on both objects of a trigger contact.
            case "touch": Find(args[0]).SendMessage("OnTriggerEnter", Find(args[1]).GetComponent<Collider>()); break;
            case "fire":
                vp_PlayerEventHandler player = Find("Player").GetComponent<vp_PlayerEventHandler>();
                if (!player.Attack.TryStart()) { EngineLoop.Log("fire: the weapon cannot fire now"); break; }
                Wait(args[0].Length > 0 ? Num(args[0]) : EngineLoop.FrameStep);
                player.Attack.Stop();
                break;
            case "pick":
                WeaponChooseItemInGame item = Object.FindObjectsOfType<WeaponChooseItemInGame>()
                    .FirstOrDefault(i => GameUtility.FindDeepChild<UnityEngine.UI.Text>(i.gameObject, "Text_WeaponName").text == args[0]);
                if (item == null) throw new System.ArgumentException($"no weapon {args[0]} in the picker");
                EventSystem.Click(GameUtility.FindDeepChild(item.gameObject, "Button_Buy").gameObject);
                break;
            case "status": EngineLoop.Log(Status()); break;
            default: known = false; break;
        }
    }

    // What a player sees of the round: level, clock, enemies, own health, weapon and counts.
    static string Status()
    {
        GameObject go = GameObject.FindGameObjectWithTag("Player");
        string counts = $"grenades {ArchiveData.GetInstance().GetGrenadeNum()}, coins {ArchiveData.GetInstance().GetPlayerMoney()}";
        if (go == null) return "status: no level, " + counts;
        var p = go.GetComponent<vp_PlayerEventHandler>();
        var w = go.GetComponent<vp_WeaponHandler>().CurrentWeapon;
        string enemies = string.Join(", ", Object.FindObjectsOfType<Health>().Select(h => $"{h.name} at {h.transform.position} HP {h.health:0.#}/{h.maxHealth}"));
        string pickups = string.Join(", ", Object.FindObjectsOfType<PickUpWeaponItem>().Select(i => $"{i.name} at {i.transform.position}"));
        return $"status: level {vp_GlobalEventReturn<int>.Send("GetCurrentLevel")}, time left {vp_GlobalEventReturn<int>.Send("GetTimeLeft")} s, enemies left {vp_GlobalEventReturn<string>.Send("GetEnemyInfo")}" +
            $"{(enemies.Length > 0 ? " [" + enemies + "]" : "")}{(pickups.Length > 0 ? ", pickups [" + pickups + "]" : "")}, player at {go.transform.position} turned {go.transform.eulerAngles.y:0.#}, health {go.GetComponent<vp_FPPlayerDamageHandler>().CurrentHealth}{(p.Dead.Active ? " (dead)" : "")}, " +
            $"weapon {(w == null ? "none" : w.Type.DisplayName)} clip {p.CurrentWeaponClipCount.Get()} ammo {p.CurrentWeaponAmmoCount.Get()}, " +
            $"look sensitivity {go.GetComponent<vp_FPInputMobile>().MouseLookSensitivity:0.###}, " + counts;
    }
}
