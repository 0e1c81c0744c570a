// A shot fired by Ship.Fire: flies straight along its up at GameParameters.ShipBulletSpeed and is gone after GameParameters.ShipBulletLifeSpan
// or when it meets a space object other than the ship that fired it. The server decides what a shot hits; the bullet is what the players see.

using Assets.Scripts;
using UnityEngine;

public class Bullet : SpaceObject
{
    public int MyCreatorId; // SpaceObjectId of the ship that fired this bullet
    private float TimeToDie;

    void Awake()
    {
        myRB = GetComponent<Rigidbody2D>();
        destructible = false;
        myType = SpaceObjectType.Bullet;
        gameObject.tag = "Bullet"; // ships ignore collisions with bullets

        SpaceObjectAwake();
    }

    void Start()
    {
        SpaceObjectStart();
        TimeToDie = Time.fixedTime + GameParameters.ShipBulletLifeSpan;
        myRB.velocity = transform.up * GameParameters.ShipBulletSpeed;
    }

    void FixedUpdate()
    {
        if (Time.fixedTime >= TimeToDie)
        {
            Destroy(gameObject);
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        HitObject(collision.gameObject);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        HitObject(collision.gameObject);
    }

    // Gone when it meets a space object other than its creator (other bullets fly through)
    private void HitObject(GameObject other)
    {
        SpaceObject spaceObject = other.GetComponent<SpaceObject>();
        if (spaceObject != null && spaceObject.myType != SpaceObjectType.Bullet && spaceObject.SpaceObjectId != MyCreatorId)
        {
            Destroy(gameObject);
        }
    }
}
