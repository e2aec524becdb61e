/*
 * A homing projectile that re-aims at Target every physics step at twice the character's run speed
 * and removes itself after Life seconds. On hitting an object that holds an AbstractCritter, it
 * notifies the critter, removes itself and leaves an explosion for four seconds; other hits leave
 * it flying.
 */
using UnityEngine;

public class FireballProjectile : MonoBehaviour
{
    public GameObject Explosion;
    internal GameObject Target;
    internal float Life = 3f;


    void Start()
    {
        Destroy(this.gameObject, Life);
    }

    void FixedUpdate()
    {
        // Once Target is gone, the velocity stops updating and the projectile keeps its last
        // course.
        if (Target != null)
        {
            Vector3 DestinationPoint = Target.transform.position + Target.transform.up;
            this.transform.LookAt(DestinationPoint);
            this.rigidbody.velocity = this.transform.forward * Character.SharedInstance.CurrentRunSpeed * 2;
        }
    }

    void OnCollisionEnter(Collision collider)
    {
        var crit = collider.gameObject.GetComponentInChildren<AbstractCritter>();
        if (crit != null)
        {
            crit.FireballResponse();
            Destroy(this.gameObject);
            GameObject expl = (GameObject)GameObject.Instantiate(Explosion);
            expl.transform.position = this.transform.position;
            Destroy(expl, 4f);
        }
    }
}
