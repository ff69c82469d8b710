/*
 * Carries a ProcessState with a message. KeyValidator and LicenseInformation create and update it,
 * and ToString returns only the message.
 */
using UnityEngine;

public class ProcessStatus
{
	public ProcessState state;
	public string description = "";
	
	public ProcessStatus( ProcessState state, string description )
	{
		SetStatus( state, description );
	}
	
	public void SetStatus( ProcessState state, string description )
	{
		this.state = state;
		this.description = description;
	}
	
	public override string ToString()
	{
		return description;
	}
}
