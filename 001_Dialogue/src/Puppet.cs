/*
 * Component that attaches an Agent reference to a game object.
 */
using UnityEngine;

public class Puppet : MonoBehaviour
{
	public Agent agent;
}
