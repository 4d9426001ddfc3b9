// Stand-in for UFPS (vp_*): the player's event handler, mobile input and damage handler.
using UnityEngine;

public class vp_PlayerEventHandler : MonoBehaviour
{
    public vp_Activity Dead { get; } = new vp_Activity();
    public vp_Activity Attack { get; } = new vp_Activity();
    public vp_Attempt<string> SetWeaponByName { get; } = new vp_Attempt<string>();
    public vp_Value<int> CurrentWeaponClipCount { get; } = new vp_Value<int>();
    public vp_Value<int> CurrentWeaponAmmoCount { get; } = new vp_Value<int>();
    public vp_AttemptArgs AddItem { get; } = new vp_AttemptArgs();

    void Awake()
    {
        Attack.StartConditions = () => !Dead.Active;
        Dead.StartCallbacks += () => Attack.Stop();
    }
}

public class vp_InputMobile
{
    public delegate float AxisCallback(string id);
    public static AxisCallback MoveAxisCallback;
    public static AxisCallback LookAxisCallback;
}

public class vp_FPInputMobile : MonoBehaviour
{
    public string MoveAxisX = "Horizontal", MoveAxisY = "Vertical", LookAxisX = "Mouse X", LookAxisY = "Mouse Y";
    public float MoveSpeed = 5, LookSpeed = 180;
    public float MouseLookSensitivity = 1;
    float m_Pitch;

    public vp_PlayerEventHandler FPPlayer { get { return GetComponent<vp_PlayerEventHandler>(); } }

    void OnEnable() { EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener<float>("ON_SENSITIVITY_VALUE_CHANGED_EVENT", SetSensitivity); }
    void OnDisable() { EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener<float>("ON_SENSITIVITY_VALUE_CHANGED_EVENT", SetSensitivity); }
    void SetSensitivity(float v) { MouseLookSensitivity = v; }

    void Update()
    {
        if (FPPlayer.Dead.Active) return;
        var move = vp_InputMobile.MoveAxisCallback;
        if (move != null)
            transform.position += (transform.right * move(MoveAxisX) + transform.forward * move(MoveAxisY)) * MoveSpeed * Time.deltaTime;
        var look = vp_InputMobile.LookAxisCallback;
        if (look == null) return;
        float k = MouseLookSensitivity * LookSpeed * Time.deltaTime;
        Vector3 e = transform.eulerAngles;
        transform.eulerAngles = new Vector3(e.x, e.y + look(LookAxisX) * k, e.z);
        Camera cam = GetComponentInChildren<Camera>();
        if (cam == null) return;
        m_Pitch = Mathf.Clamp(m_Pitch - look(LookAxisY) * k, -90, 90);
        cam.transform.localEulerAngles = new Vector3(m_Pitch, 0, 0);
    }
}

public class vp_FPPlayerDamageHandler : MonoBehaviour
{
    public float MaxHealth = 1;
    public float CurrentHealth;

    void Awake() { CurrentHealth = MaxHealth; }

    public void Damage(float damage)
    {
        var player = GetComponent<vp_PlayerEventHandler>();
        if (player.Dead.Active) return;
        CurrentHealth -= damage;
        if (CurrentHealth <= 0) { CurrentHealth = 0; player.Dead.Start(); }
    }
}
