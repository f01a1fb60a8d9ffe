/*
 * An empty MonoBehaviour component that declares no members.
 */
using UnityEngine;
using Prime31;


public class StoreKitEventListener : MonoBehaviour
{
}
