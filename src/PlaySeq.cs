/*
 * Plays an MNote list over time through AudioManager. play_song starts at the first event, and
 * play_update must then be called repeatedly. Each call fires every consecutive zero-delay event
 * at once and stops at the next delay entry, which it waits out in milliseconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlaySeq
{
    List<MNote> song;
    int playing_at = 0;
    bool isplaying = false;
    float wait_till = 0f;
    AudioManager am;

    float time_scale = 0.001f;

    public PlaySeq( AudioManager am)
    {
        this.am = am;
    }

    public void play_song(List<MNote> song)
    {
        this.song = song;
        playing_at = 0;
        isplaying = true;
        play_update();

    }

    void play_finished()
    {
        isplaying = false;
    }

    // Process main logic loop
    public void play_update()
    {
        if (isplaying == false)
            return;

        if (Time.time < wait_till)
        {
            return;
        }
        wait_till = 0f;

        if (playing_at >= song.Count)
        {
            play_finished();
            return;
        }

        MNote m = song[playing_at];
        if (m.Delay > 0)
        {
            // A Delay of 600 waits 0.6 s, and the entry itself sounds nothing.
            wait_till = Time.time + m.Delay * time_scale;
            playing_at++;

            if (Time.time - wait_till > 2) // out of synch by 2 seconds 
                wait_till = Time.time + 2;
            return;
        }
        else
        {
            play_note(m);
            playing_at++;
            // Recursing lets all of a chord's note-ons fire in the same call.
            play_update();
        }
    }

    void play_note(MNote m)
    {
        if (m.IsOn)
        {
            am.KeyDown(m.Note, m.Velocity);
        }
        else
        {
            am.KeyUp(m.Note);
        }
    }

    public void update()
    {

    }

}
