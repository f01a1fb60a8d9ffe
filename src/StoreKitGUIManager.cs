/*
 * An empty component that derives from MonoBehaviourGUI and adds no members.
 */
using UnityEngine;
using Prime31;


public class StoreKitGUIManager : MonoBehaviourGUI
{
}
