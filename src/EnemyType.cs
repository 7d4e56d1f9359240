/// <summary>
/// Enemy kinds; values 0 to 4 index their templates and appear effects.
/// </summary>
public enum EnemyType
{
    Enemy0,
    Enemy1,
    Enemy2,
    Enemy3,
    Enemy4
}
