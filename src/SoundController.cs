/*
 * Plays UI sounds through a static entry point backed by the instance registered in Start.
 * PlaySound does nothing while sound is switched off, and of the SoundGame cases only btnClick
 * plays a clip. Calls made before Start runs find no instance.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{

    public AudioClip soundBtnClick;
    static AudioSource audioS;
    bool isTurnOffSound;
    public static SoundController instance;
	// Use this for initialization
	void Start ()
    {
        instance = this;
    }
    public static void PlaySound(SoundGame currentSound)
    {
        if (instance.isTurnOffSound == false)
        {
            switch (currentSound)
            {
                case SoundGame.hit:
                    break;
                case SoundGame.point:
                    break;
                case SoundGame.fly:
                    break;
                case SoundGame.btnClick:
                    instance.GetComponent<AudioSource>().PlayOneShot(instance.soundBtnClick);
                    break;
                default:
                    break;
            }
        }
    }
    public void TurnOnAndOffSound()
    {
        if (instance.isTurnOffSound == true)
        {
            instance.isTurnOffSound = false;
        }
        else
        {
            instance.isTurnOffSound = true;
        }
        // The click plays only when this toggle has just turned sound back on, because PlaySound
        // checks the new state.
        PlaySound(SoundGame.btnClick);
    }
    public void SetVolumeMusic()
    {
    }

   
}
