using UnityEngine;

public class Boss1Lazer : MonoBehaviour
{
    public float Length = 20;
    private LineRenderer _line;

    private void Awake()
    {
        _line = GetComponent<LineRenderer>();
    }

    // Angle in degrees: 0 points straight down, and larger angles turn counter-clockwise.
    public void UpdateLine(float angle)
    {
        float radians = angle * MathF.PI / 180;
        _line.SetPosition(0, transform.position);
        _line.SetPosition(1, transform.position + new Vector3(MathF.Sin(radians), -MathF.Cos(radians)) * Length);
    }
}
