// Enums of the bomber mini-game.
public enum Bomb_State
{
    Idle,
    Walk,
    Dead,
    Skill
}

public enum Bomb_Direction
{
    UP,
    DOWN,
    LEFT,
    RIGHT
}

public enum bombEnemyType
{
    Normal,
    Bomb,
    Shoot,
    PassWall,
    Boss1,
    Boss2,
    Accelerate
}

public enum BombPropType
{
    /// <summary>
    /// Numbered from 2 so that addProp's Random.Range(2, 5) maps straight onto these three values.
    /// </summary>
    BombCount = 2,
    BombRange = 3,
    Speed = 4
}

public enum BombGirdType
{
    TieKuai,
    Gird
}
