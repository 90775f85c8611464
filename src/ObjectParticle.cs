using UnityEngine;

/// <summary>
/// Flies its object as a simple particle: speed, gravity and spin, bouncing off the ground
/// (world height 0) when asked, and destroys the object after <see cref="Life"/> seconds.
/// </summary>
public class ObjectParticle : MonoBehaviour
{
    public bool UseBounce;
    public float Life = 1;
    public Vector3 AngleSpeed;
    public Vector3 Speed;
    public Vector3 Gravity;

    /// <summary>
    /// Share of the vertical speed kept by a bounce.
    /// </summary>
    const float Bounciness = 0.5f;

    void Update()
    {
        float dt = Time.deltaTime;
        Speed += Gravity * dt;
        Vector3 position = transform.position + Speed * dt;
        if (UseBounce && position.y < 0 && Speed.y < 0)
        {
            position.y = -position.y;
            Speed.y = -Speed.y * Bounciness;
        }
        transform.position = position;
        transform.Rotate(AngleSpeed.x * dt, AngleSpeed.y * dt, AngleSpeed.z * dt);

        Life -= dt;
        if (Life <= 0)
        {
            Destroy(gameObject);
        }
    }
}
