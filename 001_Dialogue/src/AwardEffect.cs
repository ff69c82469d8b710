/*
 * Subscribes to the game controller's signal event while enabled, and starts the Play coroutine
 * whenever a received signal equals the configured signal name.
 */
using UnityEngine;
using System.Collections;

public class AwardEffect : MonoBehaviour
{
    public ParticleEmitter effect;
    public string signal = "ShowAwardEffect";
	void OnEnable ()
	{
	    GameController.get.signalEvent += Signal;
	}

    private void OnDisable()
    {
        // Unsubscribes only while the controller exists, so disabling never reaches for an absent
        // controller.
        if (GameController.exist)
            GameController.get.signalEvent -= Signal;
    }

    private void Signal(string signal)
    {
        if (signal == this.signal)
        {
            StartCoroutine("Play");
        }
    }

    private IEnumerator Play()
    {
        Vector3 origo = this.transform.position;
        yield return null;

    }
}
