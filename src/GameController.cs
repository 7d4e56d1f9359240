/// <summary>
/// Shared static counters: the score and the enemy count of a wave.
/// </summary>
public static class GameController
{
    public static int Score;
    public static int NumberOfEnermyOfWave;
}
