/// <summary>
/// Makes the obstacles; GlobalSpeed is the upward speed, in units per second, of obstacles and their
/// effects.
/// </summary>
public static class ObstacleFactory {

    public static float GlobalSpeed = 5f;
}
