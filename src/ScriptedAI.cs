/*
 * Declares a Ship subclass that adds no members of its own.
 */
using Assets.Scripts;
using UnityEngine;

public class ScriptedAI : Ship
{
}
