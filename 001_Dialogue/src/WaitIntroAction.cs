using UnityEngine;
using System.Collections;

[AddComponentMenu("Intro/Wait")]
public class WaitIntroAction : IntroAction {

	/**
	 * A sample IntroAction that simply waits the specified duration before continuing
	*/
	
	public override IEnumerator Execute() {
		yield return new WaitForSeconds(duration);
	}
	
	public override string GetLabel(bool adv) {
		return "Wait";
	}
}
