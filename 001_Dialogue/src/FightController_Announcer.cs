/*
 * Declares an empty public class that has no fields, methods or behaviour.
 */
using UnityEngine;

public class FightController_Announcer
{
}
