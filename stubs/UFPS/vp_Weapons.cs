// Stand-in for UFPS (vp_*): item types, the player's inventory, weapon handler and shooters, grenade and explosion.
using System.Collections.Generic;
using UnityEngine;

public class vp_ItemType : ScriptableObject { public string DisplayName; public Texture2D Icon; }
public class vp_UnitType : vp_ItemType { }
public class vp_UnitBankType : vp_ItemType { public vp_UnitType Unit; public int Capacity = 10; }

public class vp_PlayerInventory : MonoBehaviour
{
    readonly Dictionary<vp_ItemType, int> m_Items = new Dictionary<vp_ItemType, int>();
    readonly Dictionary<vp_ItemType, int> m_Units = new Dictionary<vp_ItemType, int>();

    void Awake() { GetComponent<vp_PlayerEventHandler>().AddItem.Callback = OnAttempt_AddItem; }

    bool OnAttempt_AddItem(object[] args)
    {
        var type = (vp_ItemType)args[0];
        int n = args.Length > 1 ? (int)args[1] : 1;
        return type is vp_UnitType u ? TryGiveUnits(u, n) : TryGiveItem(type, n);
    }

    public bool HaveItem(vp_ItemType type) { return type != null && m_Items.ContainsKey(type); }

    /// <summary>
    /// The id argument is ignored, and each item type is held at most once, while UFPS's inventory
    /// keeps separate item instances told apart by id.
    /// </summary>
    public bool TryGiveItem(vp_ItemType type, int id)
    {
        if (type == null || HaveItem(type)) return false;
        m_Items[type] = type is vp_UnitBankType b ? b.Capacity : 0;
        return true;
    }

    public bool TryRemoveItem(vp_ItemType type) { return m_Items.Remove(type); }

    public bool TryGiveUnits(vp_UnitType type, int amount)
    {
        if (type == null) return false;
        m_Units[type] = GetUnitCount(type) + amount;
        return true;
    }

    public int GetUnitCount(vp_ItemType type) { return type != null && m_Units.TryGetValue(type, out int n) ? n : 0; }
    public int GetClip(vp_ItemType type) { return m_Items.TryGetValue(type, out int n) ? n : 0; }
    public void SetClip(vp_ItemType type, int n) { m_Items[type] = n; }

    public bool TryReload(vp_UnitBankType bank)
    {
        int take = Mathf.Min(bank.Capacity - GetClip(bank), GetUnitCount(bank.Unit));
        if (take < 1) return false;
        m_Units[bank.Unit] -= take;
        m_Items[bank] += take;
        return true;
    }
}

public class vp_FPWeaponShooter : MonoBehaviour
{
    public vp_ItemType Type;
    public GameObject ProjectilePrefab;
    public float ProjectileDamage = 1;
    public float ProjectileFiringRate = 0.3f;
    [HideInInspector] public float NextAllowedFireTime;
}

public class vp_WeaponHandler : MonoBehaviour
{
    vp_FPWeaponShooter[] m_Weapons;

    public vp_PlayerEventHandler m_PlayerHandle { get { return GetComponent<vp_PlayerEventHandler>(); } }
    vp_PlayerInventory Inventory { get { return GetComponent<vp_PlayerInventory>(); } }
    public vp_FPWeaponShooter CurrentWeapon { get; private set; }

    void Awake()
    {
        m_Weapons = GetComponentsInChildren<vp_FPWeaponShooter>(true);
        var p = m_PlayerHandle;
        p.SetWeaponByName.Try = SetWeaponByName;
        p.CurrentWeaponClipCount.Get = () => CurrentWeapon == null ? 0 : Inventory.GetClip(CurrentWeapon.Type);
        p.CurrentWeaponAmmoCount.Get = () => CurrentWeapon == null ? 0 : Inventory.GetUnitCount((CurrentWeapon.Type as vp_UnitBankType)?.Unit);
    }

    void Start()
    {
        foreach (var w in m_Weapons) vp_Utility.Activate(w.gameObject, false);
        var wm = WeaponManager.Instance;
        foreach (var wi in wm.weapons)
            if (wi.owned || wi.isGrenade || wi.type.DisplayName == wm.TryWeaponName()) UpdateWeaponItemState(wi);
        if (!SetWeaponByName(wm.TryWeaponName())) EquipFirstHeld();
    }

    void EquipFirstHeld()
    {
        foreach (var wi in WeaponManager.Instance.weapons) if (SetWeaponByName(wi.type.DisplayName)) return;
    }

    bool SetWeaponByName(string name)
    {
        foreach (var w in m_Weapons)
        {
            if (w.Type.DisplayName != name) continue;
            if (!Inventory.HaveItem(w.Type)) return false;
            if (CurrentWeapon != null) vp_Utility.Activate(CurrentWeapon.gameObject, false);
            CurrentWeapon = w;
            vp_Utility.Activate(w.gameObject, true);
            return true;
        }
        return false;
    }

    public void UpdateWeaponItemState(WeaponItem wi)
    {
        if (wi.isGrenade) { DealGrenadeState(); return; }
        Inventory.TryGiveItem(wi.type, 0);
        var unit = wi._bulletType as vp_UnitType;
        int need = wi.bulletNum - Inventory.GetClip(wi.type) - Inventory.GetUnitCount(unit);
        if (need > 0) Inventory.TryGiveUnits(unit, need);
    }

    public void DealGrenadeState()
    {
        var g = WeaponManager.Instance.weapons.Find(w => w.isGrenade);
        int n = ArchiveData.GetInstance().GetGrenadeNum();
        if (n > 0) { Inventory.TryGiveItem(g.type, 0); Inventory.SetClip(g.type, n); return; }
        Inventory.TryRemoveItem(g.type);
        if (CurrentWeapon == null || CurrentWeapon.Type != g.type) return;
        vp_Utility.Activate(CurrentWeapon.gameObject, false);
        CurrentWeapon = null;
        EquipFirstHeld();
    }

    void Update()
    {
        var p = m_PlayerHandle;
        if (!p.Attack.Active || CurrentWeapon == null || Time.time < CurrentWeapon.NextAllowedFireTime) return;
        var w = CurrentWeapon;
        if (Inventory.GetClip(w.Type) < 1 && !(w.Type is vp_UnitBankType b && Inventory.TryReload(b))) { p.Attack.Stop(); return; }
        Inventory.SetClip(w.Type, Inventory.GetClip(w.Type) - 1);
        w.NextAllowedFireTime = Time.time + w.ProjectileFiringRate;
        GameManager.Instance.CreateShootBullet(w.ProjectilePrefab.transform, w.transform.position, w.transform.rotation, w.ProjectileDamage);
        if (WeaponManager.Instance.weapons.Find(i => i.type == w.Type)?.isGrenade == true) DealGrenadeState();
    }
}

public class vp_Grenade : MonoBehaviour
{
    public float LifeTime = 3, RigidbodyForce = 10;
    public vp_Explosion ExplosionPrefab;
    Vector3 m_Velocity;
    float m_Timer;
    bool m_Thrown;

    public void AddFoeceToGrenade()
    {
        // The grenade moves by its own integration in Update and stops dead at the first linecast
        // hit, instead of being pushed through a Rigidbody by RigidbodyForce as in UFPS.
        m_Velocity = transform.forward * RigidbodyForce;
        m_Timer = LifeTime;
        m_Thrown = true;
    }

    void Update()
    {
        if (!m_Thrown) return;
        float dt = Time.deltaTime;
        m_Velocity += Physics.gravity * dt;
        Vector3 next = transform.position + m_Velocity * dt;
        RaycastHit hit;
        if (Physics.Linecast(transform.position, next, out hit)) { transform.position = hit.point; m_Velocity = Vector3.zero; }
        else transform.position = next;
        m_Timer -= dt;
        if (m_Timer > 0) return;
        m_Thrown = false;
        Instantiate(ExplosionPrefab).transform.position = transform.position;
        GameManager.Instance.SpawnPool_DesSPawn(transform);
    }
}

public class vp_Explosion : MonoBehaviour
{
    public float Radius = 15, Damage = 10;
    bool m_Exploded;

    void Update()
    {
        if (m_Exploded) return;
        m_Exploded = true;
        // Damage is the only effect and falls linearly to zero at Radius, so a collider 7.5 from
        // the centre with the defaults takes 0.5 × 10 = 5. UFPS's explosion also pushes
        // rigidbodies with a force.
        foreach (var c in Physics.OverlapSphere(transform.position, Radius))
            Health.DamageTarget(c.gameObject, Mathf.Max(0, 1 - Vector3.Distance(transform.position, c.transform.position) / Radius) * Damage);
        Destroy(gameObject);
    }
}
