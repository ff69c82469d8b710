/*
 * An editor timeline step that creates a runtime WaitForSignalAction and estimates how long it
 * will wait. When dirty, GetExecutionTime simulates every timeline that has the same state. Each
 * simulated timeline walks forward, summing action durations and recording when it sends non-state
 * signals, until it reaches a wait step. The method then keeps picking the waiting timeline whose
 * matching signal from another timeline arrives earliest, writes that delay into its wait
 * component and resumes that timeline's walk. Waits that are never satisfied keep zero time and
 * the error flag.
 */
using System.Collections;

using UnityEngine;

[AddComponentMenu("Agents/Actions/Wait For Signal")]
public class WaitForSignalActionComponent : AgentActionComponent {
	public string signal = "";

	public override AgentAction GetAction()
	{
		return new WaitForSignalAction(signal);
	}

	public override float GetExecutionTime (ref UnityEngine.Vector3 position)
	{
		CheckForErrors(false);
		
		if(isDirty)
		{
			ArrayList timelineInfoArray = GetTimelineInfoArray();
			ArrayList usedTimelineInfoArray = new ArrayList();
			ArrayList signalInfoArray = new ArrayList();
			foreach(TimelineInfo timelineInfo in timelineInfoArray)
			{
				// Starts at 1 because entry 0 is the timeline's init component, which supplies the
				// start position. Every wait in the state is reset to 0 and flagged before
				// simulating, so waits that are never matched stay flagged.
				for(int i = 1; i < timelineInfo.timeline.GetState(state).actions.Length; i++)
				{
					WaitForSignalActionComponent action = timelineInfo.timeline.GetState(state).actions[i] as WaitForSignalActionComponent;
					if(action)
					{
						action.SetExecutionTime(0.0f);
						action.error = true;
					}
				}
			
				if(Progress(timelineInfo, timelineInfoArray, signalInfoArray))
				{
					usedTimelineInfoArray.Add(timelineInfo);
				}
			}
			
			timelineInfoArray = usedTimelineInfoArray;
			WaitForSignalActionComponent nextAction;
			
			while(timelineInfoArray.Count > 0)
			{
				TimelineInfo bestTimelineInfo = null;
				float bestStartTime = Mathf.Infinity;
				
				foreach(TimelineInfo timelineInfo in timelineInfoArray)
				{
					WaitForSignalActionComponent action = (WaitForSignalActionComponent)timelineInfo.timeline.GetState(state).actions[timelineInfo.index];
					
					foreach(SignalInfo signalInfo in signalInfoArray)
					{
						// A signal counts only if it has the wanted name, came from another
						// timeline and was sent strictly after this timeline began waiting. The
						// earliest such signal across all timelines wins. For example, waiting
						// from 2.0 with signals at 1.5 and 3.0 gives a wait of 1.0.
						if(signalInfo.signal == action.signal && signalInfo.sender != timelineInfo.timeline && signalInfo.time > timelineInfo.time && signalInfo.time < bestStartTime)
						{
							bestStartTime = signalInfo.time;
							bestTimelineInfo = timelineInfo;
						}
					}
				}
				
				if(bestTimelineInfo != null)
				{
					nextAction = (WaitForSignalActionComponent)bestTimelineInfo.timeline.GetState(state).actions[bestTimelineInfo.index];
					nextAction.SetExecutionTime(bestStartTime - bestTimelineInfo.time);
					bestTimelineInfo.time = bestStartTime;
					bestTimelineInfo.index++;
					
					// A timeline with no further wait step drops out. The loop ends once no
					// remaining wait can be satisfied.
					if(!Progress(bestTimelineInfo, timelineInfoArray, signalInfoArray))
					{
						timelineInfoArray.Remove(bestTimelineInfo);
					}
				}
				else
				{
					break;
				}
			}
		}
		
		return lastExecutionTime;
	}

	public override string GetLabel (bool adv)
	{
		return "Wait For " + (adv ? ("\"" + signal + "\"") : "Signal");
	}

	private class TimelineInfo
	{
		public Timeline timeline;
		public int index;
		public float time;
		public Vector3 position;
		
		public TimelineInfo(Timeline timeline, string state)
		{
			this.timeline = timeline;
			position = ((TimelineInitComponent)timeline.GetState(state).actions[0]).position;
			index = 1;
			time = 0.0f;
		}
	}

	private class SignalInfo
	{
		public string signal;
		public Timeline sender;
		public float time;
	
		public SignalInfo(string signal, Timeline sender, float time)
		{
			this.signal = signal;
			this.sender = sender;
			this.time = time;
		}
	}

	protected override void OnValidate()
	{
		base.OnValidate();
		
		// Strips every leading s_ so the wait uses the plain signal name; for example, s_s_Open
		// becomes Open.
		while(signal.StartsWith("s_")) {
			signal = signal.Remove(0, 2);
		}
	}

	protected void SetExecutionTime(float time)
	{
		lastExecutionTime = time;
		isDirty = false;
		error = false;
	}

	private bool Progress(TimelineInfo timelineInfo, ArrayList timelineInfoList, ArrayList signalList)
	{
		TimelineComponent[] actionList = timelineInfo.timeline.GetState(state).actions;

		while(timelineInfo.index < actionList.Length)
		{
			// Only signals sent without activateState are recorded. Each is stamped with the
			// timeline's current simulated time and adds no time itself.
			if(actionList[timelineInfo.index].GetType() == typeof(SendSignalActionComponent) && !((SendSignalActionComponent)actionList[timelineInfo.index]).activateState)
			{
				SendSignalActionComponent action = (SendSignalActionComponent)actionList[timelineInfo.index];
				signalList.Add(new SignalInfo(action.signal, timelineInfo.timeline, timelineInfo.time));
				timelineInfo.index++;
			}
			else if(actionList[timelineInfo.index].GetType().IsAssignableFrom(typeof(WaitForSignalActionComponent)))
			{	
				return true;
			}
			else
			{
				// Other steps add their own time estimate and can move the tracked position
				// through the ref argument.
				timelineInfo.time += actionList[timelineInfo.index].GetExecutionTime(ref timelineInfo.position);
				timelineInfo.index++;
			}
		}
		
		return false;
	}
	
	private ArrayList GetTimelineInfoArray()
	{
		Timeline[] timelines = Timeline.timelines;
		ArrayList timelineInfoArray = new ArrayList();
		foreach(Timeline timeline in timelines)
		{
			if(timeline.HasState(state))
			{
				timelineInfoArray.Add(new TimelineInfo(timeline, state));
			}
		}
		
		return timelineInfoArray;
	}
	
	private Timeline GetTimeline()
	{
		return (Timeline)gameObject.GetComponent(typeof(Timeline));
	}
}
