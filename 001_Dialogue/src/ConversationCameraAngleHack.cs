/*
 * Declares a MonoBehaviour component type that adds no fields or behaviour.
 */
using UnityEngine;

public class ConversationCameraAngleHack : MonoBehaviour {
}
