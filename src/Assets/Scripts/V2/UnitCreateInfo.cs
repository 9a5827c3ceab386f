/*
 * Holds one pending unit creation: owner account, a unit type cast from an int, map index, health
 * and attack. A health or attack of -1 leaves that stat unchanged in UnitSafeCreateManager.
 */
using UnityEngine;

public class UnitCreateInfo
{
    private int account = 0;
    private Identifier.Type type = Identifier.Type.None;
    private int mapIndex = -1;
    private int health = -1;
    private int attack = -1;
    private float lapse = 0.0f;

    public UnitCreateInfo(int theAccount, int theType, int theMapIndex, int theHealth, int theAttack)
    {
        account = theAccount;
        type = (Identifier.Type)theType;
        mapIndex = theMapIndex;
        health = theHealth;
        attack = theAttack;

        // Captures Time.time at construction; UnitSafeCreateManager waits Length (10) seconds from
        // this before acting on the request.
        lapse = Time.time;
    }

    public int Account
    {
        get { return account; }
    }

    public Identifier.Type Type
    {
        get { return type; }
    }

    public int MapIndex
    {
        get { return mapIndex; }
    }

    public int Health
    {
        get { return health; }
    }

    public int Attack
    {
        get { return attack; }
    }

    public float Lapse
    {
        get { return lapse; }
    }
}
