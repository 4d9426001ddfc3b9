// One weapon's description in each language, as WeaponDescription/WeaponDescription holds it.
public class WeaponMessage
{
    public string weaponName;
    public string chinese_Des;
    public string english_Des;
    public string chinese_Des_Tra;
    public string japanese_Des;
    public string portuguese_Des;
}
