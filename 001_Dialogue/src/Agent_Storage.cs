/*
 * Declares Agent_Storage as an empty class with no members.
 */
using UnityEngine;

public class Agent_Storage {
}
