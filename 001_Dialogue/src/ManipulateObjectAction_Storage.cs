/*
 * Declares a public class with no fields, methods or state of its own.
 */
using UnityEngine;

public class ManipulateObjectAction_Storage
{
}
