// Units shown after amounts.
public class Units
{
    public const string Coins = " Coins";
}
