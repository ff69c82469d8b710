/*
 * Declares FightFlow_GUI as an empty plain class with no base type, fields or methods.
 */
using UnityEngine;

public class FightFlow_GUI
{
}
