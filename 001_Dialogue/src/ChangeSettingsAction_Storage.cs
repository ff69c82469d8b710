/*
 * Declares an empty class with no members, state or behavior.
 */
using UnityEngine;

public class ChangeSettingsAction_Storage
{
}
