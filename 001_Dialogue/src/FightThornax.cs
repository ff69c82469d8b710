/*
 * A thrown projectile. Awake makes it a kinematic trigger. Update moves it forward by hand,
 * credits the defender with one dodge once it flies past the fighters, and destroys it after 10
 * seconds. When it touches a fighter's puppet, it either explodes and is destroyed, or turns into
 * physics debris that bounces along the ground. In both cases FightController.Hit is called with
 * the shooter, so shooter must be assigned for dodges and hits to be attributed.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
[RequireComponent(typeof(Rigidbody))]
public class FightThornax : MonoBehaviour
{
    public float speed = 10.0f;
    public float fastSpeed = 25.0f;

    public bool explodeOnImpact = true;
    public float explosionDuration = 5.0f;
    public bool firedFromShortRange = false;
    public Transform explodingThornax;

    [HideInInspector]
    public Glatorian shooter;
    private Transform cachedTransform;
    private float timeOfBirth;
    private bool isBehindDefender = false;

    void Awake()
    {
        // A trigger lets OnTriggerEnter fire without a physical collision, and kinematic means
        // Update moves the projectile instead of physics.
        collider.isTrigger = true;
        rigidbody.isKinematic = true;
        cachedTransform = transform;
        timeOfBirth = Time.time;
    }

    void Update()
    {
        // After a non-exploding hit the body stops being kinematic, and from then on physics moves
        // it instead of this translation.
        if (rigidbody.isKinematic)
        {
            cachedTransform.Translate(Vector3.forward * speed * Time.deltaTime);
        }

        if (!isBehindDefender && shooter != null)
        {
            // A dodge is counted when the projectile is more than the fighters' distance plus 1
            // away from the shooter. For example, with a distance of 4, a projectile 5.5 away
            // counts; isBehindDefender limits this to one dodge per projectile.
            if (FightController.get.distanceBetweenGlatorians + 1f < (cachedTransform.position - shooter.position).magnitude)
            {
                // The defender is whichever player is not the shooter.
                Glatorian defender = (shooter == FightController.get.player1) ? FightController.get.player2 : FightController.get.player1;
                defender.fightStats.dodges++;
                isBehindDefender = true;
            }
        }

        // The 10-second lifetime is counted from Awake, whether or not the projectile hit
        // anything.
        if (Time.time - timeOfBirth > 10)
        {
            Destroy(gameObject);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Only colliders carrying a Puppet whose agent is a Glatorian count as hits.
        Puppet p = other.GetComponent(typeof(Puppet)) as Puppet;
        if (p)
        {
            Glatorian g = p.agent as Glatorian;
            if (g)
            {
                if (explodeOnImpact)
                {
                    EffectController.get.PlayEffectWithoutParenting("ThornaxExplosion", cachedTransform);
                    AudioController.get.PlaySound("Thornax Explode");
                    Destroy(gameObject);
                }
                else
                {
                    // The trigger is switched off 0.1 seconds later, so the now non-kinematic body
                    // collides solidly and OnCollisionEnter can fire on the ground.
                    Invoke("DisableTrigger", 0.1f);
                    rigidbody.isKinematic = false;
                    rigidbody.useGravity = true;
                    Vector3 v;
                    v = Random.onUnitSphere;
                    // Forcing z negative and y positive makes the local push go backward and
                    // upward before it is converted to world space and applied as a force of 400.
                    v.z = Mathf.Abs(v.z) * -1;
                    v.y = Mathf.Abs(v.y);
                    v = rigidbody.transform.TransformDirection(v);
                    rigidbody.AddForce(v * 400, ForceMode.Force);
                    rigidbody.angularVelocity = Random.onUnitSphere * Random.Range(1f, 10f);
                }

                // Runs in both branches. Destroy takes effect only after the current frame, so the
                // hit is still reported after an explosion.
                FightController.get.Hit(shooter, firedFromShortRange ? FightController.AttackType.THORNAX_CLOSE : FightController.AttackType.THORNAX);
            }
        }
    }

    void DisableTrigger()
    {
        collider.isTrigger = false;
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.layer == Globals.GroundLayer)
        {
            Vector3 v = Random.onUnitSphere;
            // Picks a random bounce direction with an upward component of at least 0.5 before
            // normalising, while keeping the current speed. For example, y = -0.2 becomes 0.7.
            v.y = Mathf.Abs(v.y) + 0.5f;
            rigidbody.velocity = v.normalized * rigidbody.velocity.magnitude;
        }
    }
}
