// A buff floating in space that a ship can pick up and carry. The nine buffs of a match live at GameParameters.BuffStartIndex + BuffType
// in GameController.AllSpaceGameObjects; who carries which buff is kept in Buffs, which the server's sync commands replace.

using Assets.Scripts;
using UnityEngine;

public class Buff : SpaceObject
{
    // Same order as the buff sprites and the buff values in GameParameters:
    // Speed, ShieldCap, ShieldRecharge, Weapons, EnergyCapacity, DoubleDamage, RadarShow, ZoneProtector, StatReduce
    public enum BuffType { BuffThrustSpeed, BuffShieldIncrease, BuffShieldRegen, BuffFireRate, BuffEnergyCapacity, BuffBulletDamage, BuffRadarCloaking, BuffZoneProtector, BuffStatReduce, none }

    public const int CarrierNone = -1; // carrierSpaceObjectId of a buff that is nowhere yet (-2: floating in space, else the carrier's SpaceObjectId)

    public static ObjectControlCommand.BuffStatusClass[] Buffs = new ObjectControlCommand.BuffStatusClass[GameParameters.MaxBuffs]; // status of every buff, indexed by BuffType

    public BuffType buffType;

    void Awake()
    {
        myRB = GetComponent<Rigidbody2D>();
        destructible = false;
        shield = 0f;
        myType = SpaceObjectType.Buff;

        SpaceObjectAwake();
    }

    void Start()
    {
        SpaceObjectStart();
    }

    void Update()
    {
        SpaceObjectUpdate();
    }

    // Makes the nine buff objects (hidden until a sync puts them in space) and a fresh status for each
    public static void CreateAllBuffs()
    {
        Debug.Log($"{Time.fixedTime} CreateAllBuffs");

        Buffs = new ObjectControlCommand.BuffStatusClass[GameParameters.MaxBuffs];

        for (int i = 0; i < GameParameters.MaxBuffs; i++)
        {
            BuffType type = (BuffType)i;
            int id = GameParameters.BuffStartIndex + i;

            Buff buff = GetBuff(type);
            if (buff == null)
            {
                buff = Instantiate(GameController.instance.BuffPrefab, Vector3.zero, Quaternion.identity);
                buff.SpaceObjectId = id;
                buff.buffType = type;
                buff.name = type.ToString();
                GameController.instance.AllSpaceGameObjects[id] = buff;
            }
            buff.gameObject.SetActive(false);

            Buffs[i] = new ObjectControlCommand.BuffStatusClass(type, Vector2.zero, CarrierNone);
        }
    }

    public static bool IsBuffCarriedBySO(int spaceObjectId, BuffType type)
    {
        return Buffs[(int)type] != null && Buffs[(int)type].carrierSpaceObjectId == spaceObjectId;
    }

    // The first buff the space object carries, none if it carries no buff
    public static BuffType WhatBuffCarriedBySO(int spaceObjectId)
    {
        for (int i = 0; i < GameParameters.MaxBuffs; i++)
        {
            if (IsBuffCarriedBySO(spaceObjectId, (BuffType)i))
            {
                return (BuffType)i;
            }
        }
        return BuffType.none;
    }

    public static bool IsBuffInSpace(BuffType type)
    {
        Buff buff = GetBuff(type);
        return buff != null && buff.gameObject.activeSelf;
    }

    // Takes the buff out of space, e.g. when a ship picked it up
    public static void RemoveBuffFromSpace(BuffType type)
    {
        Buff buff = GetBuff(type);
        if (buff == null)
        {
            Debug.LogError($"{Time.fixedTime} RemoveBuffFromSpace no buff object for {type}");
            return;
        }
        Debug.Log($"{Time.fixedTime} Buff {type} removed from space");
        buff.gameObject.SetActive(false);
    }

    // Puts the buff in space at the position, e.g. when its carrier died
    public static void SetBuffActiveInSpace(BuffType type, Vector2 position)
    {
        Buff buff = GetBuff(type);
        if (buff == null)
        {
            Debug.LogError($"{Time.fixedTime} SetBuffActiveInSpace no buff object for {type}");
            return;
        }
        Debug.Log($"{Time.fixedTime} Buff {type} placed in space at {position}");
        buff.SetPosition(position);
        buff.gameObject.SetActive(true);
        buff.HasBeenActive = true;
    }

    private static Buff GetBuff(BuffType type)
    {
        return GameController.instance.AllSpaceGameObjects[GameParameters.BuffStartIndex + (int)type] as Buff;
    }
}
