/*
 * A MonoBehaviour with no members, so attaching it adds no behaviour.
 */
using Assets.Scripts;
using UnityEngine;

public class ServerDisable : MonoBehaviour
{
}
