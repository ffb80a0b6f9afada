/*
 * Runs one round of the ear-training game. LearnNext picks or builds the notes for the current
 * GameMode and PlaySeq plays them. user_played_note then checks each key the player presses, in
 * order, against the note-on events. Progress, wrong notes and lives are pushed back through
 * GameLogic after every press. When the round ends, learn_success scores it and asks GameLogic for
 * SeqState.LearnDone after 0.3 seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Learn script
/// </summary>
public class LearnSeq
{
    GameLogic gl;
    PlaySeq player;
    float score = 0;

    int curnote = 0;
    int wrongnotes = 0;
    /// <summary>
    /// Nothing in this class resets this count, so mistakes accumulate across rounds, and outside
    /// Songs mode reaching 9 ends the game.
    /// </summary>
    public int wrongtot = 0;
    public List<MNote> song; // required notes;
    public List<MNote> learning;
    bool ismatching = false;
    public bool game_over = false;

    /// <summary>
    /// Set by skip_song so that the next StartMatching skips playback once; the Chordseq and Fast
    /// branches of LearnNext neither read nor clear it.
    /// </summary>
    bool skip_play = false;
    int lastgap;
    public int savegap;

    /// <summary>
    /// A value of 0 or more replaces the next computed score and is then reset to -1.
    /// </summary>
    public float force_score = -1;

    public LearnSeq(GameLogic gl, PlaySeq player)
    {

        this.player = player;
        this.gl = gl;
    }

    public void replay()
    {
        play_notes(song);
    }

    public void StartMatching(List<MNote> song)
    {
        score = 0;
        game_over = false;
        this.song = song;
        if (skip_play == false)
            play_notes(song);

        skip_play = false;
        match_only(song);

        gl.lockout = false;
    }

    public float get_score()
    {
        return score;
    }

    public void show_score()
    {
        gl.show_score2(string.Format("Score {0:0}%", score * 100), 1.5f);
    }

    /// <summary>
    /// The rules are applied in order: nothing to match or nothing matched gives 0, and a full
    /// clean match gives 1. Rounds of one or two notes then lose 0.3 per wrong note from 0.7, and
    /// longer rounds lose 0.15 from 0.8. For example, 4 notes with 2 mistakes score 0.5, and
    /// skipping after 2 of 4 clean notes scores 0.8.
    /// </summary>
    public void learn_success(bool isgood)
    {
        int len = learning.Count;
        if (len == 0)
        {
            score = 0;
        }
        else 
        if (curnote == 0)
            score = 0;
        else
        if (wrongnotes == 0 && curnote == len )
            score = 1f;
        else
        if (learning.Count ==1)
            score = 0.7f - wrongnotes * 0.3f;
        else
        if (learning.Count == 2)
            score = 0.7f - wrongnotes * 0.3f;
        else
            score = 0.8f - wrongnotes * 0.15f;

        // Clamped so that many mistakes give 0; for example, 1 note with 3 wrong would be 0.7 -
        // 0.9.
        if (score < 0)
            score = 0;

        if (force_score >= 0)
        {
            score = force_score;
            force_score = -1;
        }

        My.log("Score is {0} wrongnotes is {1}, count is {2} ", score, wrongnotes, len);
        ismatching = false;
        gl.delay_seq(SeqState.LearnDone, 0.3f);
    }


    public void play_notes(List<MNote> song)
    {
        player.play_song(song);
    }

    public void play_effect(SoundClips fname, float vol)
    {

        gl.play_effect(fname, vol);  
    }


    public void update_list(List<MNote> learning)
    {
        gl.update_circles(learning);

        gl.generate_lives(9, wrongtot);
        gl.update_dropdown();

    }


    public void match_only(List<MNote> song)
    {

        gl.key_unhilight();

        ismatching = true;

        // learning keeps only note-ons with a velocity above 0, so delay entries and note-offs are
        // never matched.
        learning = Music.TrimNotes(song);


        foreach (MNote m in learning)
        {
            m.Played = false;
        }
        curnote = 0;
        wrongnotes = 0;


        update_list(learning);

        if (learning.Count == 0)
            return;

        if (gl.show_first)
        {
            gl.key_hilight(learning[0].Note, true);
        }
    }





    public void button_next()
    {
        learn_success(false);
    }


    public void skip_song(bool x)
    {
        skip_play = true;
    }

    /// <summary>
    /// Clears progress without touching wrongnotes, so earlier mistakes still count toward the
    /// score.
    /// </summary>
    public void circles_reset()
    {
        for (int i = 0; i < learning.Count; i++)
        {
            learning[i].Played = false;
        }
        curnote = 0;
    }


    // Determine matching ness

    public void user_played_note(int note)
    {
        int gap = 0;
        Debug.Log("user_played_note");

        if (ismatching == false)
        {
            return;
        }

        if (learning.Count == 0)
        {
            return;
        }

        if (gl.lockout)
        {
            gl.show_msg("Wait!", "Wait please");
            return;
        }

        update_list(learning);

        // curnote indexes the next expected note, and reaching learning.Count switches matching
        // off, so later presses return early above.
        if (note == learning[curnote].Note) 
        {
            My.log("Correct note! {0} SET TO PLAYED, gamemode {1} ", curnote, gl.get_gamemode());

            play_effect(SoundClips.Gotnote, 0.2f);

            learning[curnote].Played = true;
            curnote++;

            // Chord seq mode has 3 notes each - second note always matched
            if (gl.get_gamemode() == GameMode.Chordseq)
                curnote += 2;

            if (curnote >= learning.Count)
            {


                ismatching = false;
                learn_success(true);
            }
        }
        else // wrong notes!
        {
            gap = Mathf.Abs(note - learning[curnote].Note);

            // Pressing the first note again right after matching it is ignored rather than counted
            // as wrong.
            if (curnote == 1 && note == learning[curnote-1].Note)
            {
                return;
            }
            My.log("Wrong note! wanted {0} got {1} [ {2} ] gap {3}",
                learning[curnote].Note, note, curnote, gap);

            lastgap = gap;
            wrongnotes++;
            wrongtot += 1;
            // Game over scores the round at once, but the reset below still runs.
            if (gl.get_gamemode() != GameMode.Songs && wrongtot >= 9)
                game_over = true;

            if (game_over)
                learn_success(false);

            // sequence mode - reset the notes
            if ((gl.get_gamemode() == GameMode.Seq) ||
                (gl.get_gamemode() == GameMode.Songs))  
                {
                    // In Seq and Songs a mistake restarts the sequence from the first note, while
                    // other modes keep their progress and only count the error.
                    for (int i = 0; i <= curnote; i++)
                    {
                        learning[i].Played = false;
                    }
                    curnote = 0;
                }
        }
        update_list(learning);
    }


    public int curlen()
    {
        if (learning == null)
            return 0;
        return learning.Count;
    }

    public void stop()
    {
        My.log("Learning: stop called");
        ismatching = false;
        curnote = 0;
        score = 0;
        game_over = false;
        if (learning != null)
            learning.Clear();
        curnote = 0;
        wrongnotes = 0;

        if (learning != null)
            update_list(learning);
    }

    public  void LearnNext()
    {
        int seqnotes = 4;

        curnote = 0;
        wrongnotes = 0;
        lastgap = 0;
        score = 0;
        List<MNote> notes = new List<MNote>();

        Debug.Log("Learn next called");
        gl.songpart.gameObject.SetActive(false);

        // Chordseq and Fast bypass StartMatching, so they always play the notes, ignore skip_play
        // and leave gl.lockout unchanged.
        switch (gl.get_gamemode())
        {
            case GameMode.Single:
                notes = Music.GenerateMNotes(1, gl.get_level(gl.get_gamemode()));
                StartMatching(notes);
                break;
            case GameMode.Seq:
                Debug.Log("Learn next called - seqeuence mode");
                System.Random rr = new System.Random();
                // Next's upper bound is exclusive, so sequences have 3 or 4 notes.
                notes = Music.GenerateMNotes(rr.Next(3, seqnotes + 1), gl.get_level(gl.get_gamemode()));
                StartMatching(notes);
                break;
            case GameMode.Chord:
                notes = Music.GenerateAChordMNotes(gl.get_level(gl.get_gamemode()));
                StartMatching(notes);
                break;
            case GameMode.Chordseq:
                notes = Music.GenerateAChordMNotes2(gl.get_level(gl.get_gamemode()));
                song = notes;
                play_notes(notes);
                match_only(notes);
                break;

            case GameMode.Songs:
                notes = gl.get_part();
                StartMatching(notes);
                gl.songpart.gameObject.SetActive(true);
                break;

            case GameMode.Fast:
                notes = Music.GenerateMNotes(2, gl.get_level(gl.get_gamemode()));
                song = notes;
                play_notes(notes);
                match_only(notes);
                // GenerateMNotes(2, ...) yields two note-ons, so learning has two entries here;
                // for example, 55 and 58 give a savegap of 3.
                savegap = Mathf.Abs(learning[0].Note - learning[1].Note);
                break;
        }

    }


}
