/*
 * Plays createAudio through the shared UI manager while enabled and stops that audio source when
 * disabled.
 */
using UnityEngine;
public class CreateMoResult : MonoBehaviour
{
	public UIUtilManager UM;

	public AudioClip createAudio;
	public static string currentUserMosId;
    void OnEnable()
    {
		UM.playAudio(createAudio);
    }
	private void OnDisable()
	{
		UM.audioSource.Stop ();
	}
}
