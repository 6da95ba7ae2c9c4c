using UnityEngine;

public class PlayroomController : MonoBehaviour
{
    public static PlayroomController I;
    public UIButton Button;
    public bool MusicState;

    public bool end = false;

    public ParticleSystem particleSys;

    public void SwitchMusic()
    {
        // end and MusicState flip together, so both are true exactly while music plays.
        end = !end;
        MusicState = !MusicState;
        BearBehaviour.I.Action(MusicState);

        if (MusicState)
        {
            NeedsController.I.Satisfaction(0);
            NeedsController.I.Needs[0].noMoney = false;
            particleSys.Play(true);
            // Range is max-exclusive, so 0 or 1 picks one of two dance loops.
            int dance = UnityEngine.Random.Range(0, 2);
            if (dance == 0)
            {
                AudioManager.I.PlayLoopSound(AudioClips.I.sounds[3]);
            }
            else
            {
                AudioManager.I.PlayLoopSound(AudioClips.I.sounds[4]);
            }
        }
        else
        {
            AudioManager.I.StopLoopSound();
            particleSys.Stop(true);
        }
    }

    void Update()
    {
        // While music plays, need 0 is refilled only in the playroom; the refills are flagged
        // noMoney, so they arm no reward of their own.
        if (!NeedsController.I.Needs[0].isSatisfaction && end)
        {
            NeedsController.I.Needs[0].noMoney = true;
            NeedsController.I.Satisfaction(0, false);
        }
        if (!end)
        {
            // With music off, any satisfaction of need 0 is ended every frame.
            NeedsController.I.Satisfaction(0, true);
        }
    }
}
