// Tags of the tank mini-game's objects.
public class TankConstDefine
{
    public const string playerTag = "Player";
    public const string enemyTag = "Enemy";
    public const string baseTag = "Base";
}
