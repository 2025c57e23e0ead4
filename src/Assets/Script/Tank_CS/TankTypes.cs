// Enums of the tank mini-game.
public enum GameStates
{
    Ready,
    /// <summary>
    /// Bullet.Update and BaseHurt act only in this state; StartGame sets it, GameOver replaces it
    /// with Stop.
    /// </summary>
    Playing,
    Stop
}

public enum BulletType
{
    Shot,
    Penetrate,
    Multiple
}

public enum PropType
{
    PenetrateBullet,
    ShotBullet,
    MultipleBullet,
    StoneProp,
    LeafProp,
    HpProp,
    SpeedProp,
    BaseHpProp
}

public enum ImageType
{
    New
}
