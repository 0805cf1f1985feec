/*
 * Plays the assigned clip through SoundManager whenever the Button on the same GameObject is
 * clicked, using a listener added in Start.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ClickSound : MonoBehaviour {

	public AudioClip clip;

	Button button
	{
		get { return GetComponent<Button>(); }
	}
	AudioSource source
	{
		get { return GetComponent<AudioSource>(); }
	}

	void Start(){
		button.onClick.AddListener(delegate
		{
			this.playEffect();
		});
	}

	public void playEffect(){
		SoundManager.PlaySFX (clip);
	}
}
