/*
 * Declares an empty MonoBehaviour component that holds no fields and defines no behaviour.
 */
using UnityEngine.Networking;
using Newtonsoft.Json;
using UnityEngine;
using PlayFab;
using System.Runtime.Serialization.Json;

public class GameLift : MonoBehaviour
{
}
