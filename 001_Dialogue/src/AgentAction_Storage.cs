/*
 * Declares AgentAction_Storage as an empty class with no members.
 */
using UnityEngine;

public class AgentAction_Storage
{


}
