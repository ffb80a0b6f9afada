using Xunit;

// One test a job, played from the player as a user does.
public class JobTests
{
    [Fact]
    public void Launch_copies_the_songs_builds_the_keyboard_and_shows_the_menu()
    {
        var game = new Game();
        string screen = game.Do("show");
        // On a new save, each of the four level buttons, blevel0 to blevel3, reads level 0 at 0%.
        Assert.Equal(4, Game.Count(screen, "Lvl 0 - 0%"));
        // Exactly the keys 47 through 79, 33 in all, in that order.
        Assert.Equal(Enumerable.Range(47, 33), Game.Keys(screen));
        Assert.Contains("WhiteKey(Clone) 60: sprite WhiteKey\nlabel: C\n", screen);
        Assert.True(File.Exists(Path.Combine(game.dir, "midi.txt")));
        screen = game.Do("button_songs", "show");
        Assert.Contains("but_songlist: [Ode to Joy.mid, Twinkle Twinkle.mid, Frere Jacques.mid] = 0", screen);
        Assert.Contains("Text: Ode to Joy\nText: Twinkle Twinkle\nText: Frere Jacques\n", screen);
    }

    [Fact]
    public void A_key_sounds_its_clip_at_100_of_127_and_fades_out_when_released()
    {
        var game = new Game();
        string pressed = game.Do("key 60");
        // 0.79 is 100 / 127 = 0.787, printed with two decimals by the audio stub.
        Assert.Contains("audio: play C4 0.79", pressed);
        Assert.DoesNotContain("audio: stop", pressed);
        // Wait 0.4 runs 24 frames and wait 0.2 runs 12 more, so the stop comes more than 0.4 s
        // after the release but within about 0.6 s.
        Assert.DoesNotContain("audio: stop C4", game.Do("wait 0.4"));
        Assert.Contains("audio: stop C4", game.Do("wait 0.2"));
    }
}

public class GameJobTests
{
    [Fact]
    public void Perfect_pitch_scores_each_round_and_saves_the_final_score_for_today()
    {
        var game = new Game();
        // Single requires a perfect-pitch round to play exactly one note, and it plays only after
        // the tip is closed.
        int note = Game.Heard(game.Do("start_single", "button_tip_close", "wait 2")).Single();
        string screen = game.Do($"key {note + 1}", $"key {note + 2}", "show");
        // Two wrong presses leave 2 bad and 7 good life markers, nine in all.
        Assert.Equal((2, 7), (Game.Count(screen, "sprite LifeBad"), Game.Count(screen, "sprite LifeOK")));
        Assert.Contains("score2text: Score 10%", game.Do($"key {note}", "wait 0.5", "show"));
        game.Rounds(7, game.Do("wait 3"), notes => notes);
        screen = game.Do("show");
        // 89% matches 8 rounds averaged: (10 + 7 × 100) / 8 = 88.75, rounded.
        Assert.Contains("scoretext: Score 89%\n", screen);
        Assert.Contains("blevel0: Lvl 0 - 89%", game.Do("button_score_ok", "button_graph_ok", "show"));
    }

    [Fact]
    public void A_sequence_highlights_its_first_note_and_a_wrong_note_starts_it_again()
    {
        var game = new Game();
        List<int> notes = Game.Heard(game.Do("start_seq", "button_tip_close", "wait 4"));
        Assert.InRange(notes.Count, 3, 4);
        // Before any press, the first note's key shows its lit sprite.
        Assert.Matches($@"Key\(Clone\) {notes[0]}: sprite \w+ lit", game.Do("show"));
        string screen = game.Do($"key {notes[0]}", $"key {notes[1]}", $"key {notes[1]}", "show");
        // After a wrong press, no circle is green and each note's circle is white again.
        Assert.Equal((0, notes.Count), (Game.Count(screen, "sprite CircleGreen"), Game.Count(screen, "sprite CircleWhite")));
        game.Do(Game.Press(notes));
        game.Rounds(5, game.Do("wait 6"), n => n);
        screen = game.Do("show");
        Assert.Contains("uptotext: 6/6", screen);
        Assert.Contains("scoretext: Score 94% / Level Unlocked!", screen);
        // Once the level is unlocked, the next sequence game also plays 3 or 4 notes.
        Assert.InRange(Game.Heard(game.Do("button_score_ok", "button_graph_ok", "start_seq2", "wait 4")).Count, 3, 4);
        Assert.Contains("currentmode: Seq: 2 semitone gaps", game.Do("level_up", "show"));
    }

    [Fact]
    public void Chords_are_played_note_by_note_for_8_rounds_to_a_final_score()
    {
        var game = new Game();
        string heard = game.Do("start_chord", "button_tip_close", "wait 2");
        Assert.Equal(3, Game.Heard(heard).Count);
        game.Rounds(8, heard, notes => notes);
        Assert.Contains("scoretext: Score 100% / Level Unlocked!", game.Do("show"));
    }

    [Fact]
    public void A_chord_sequence_asks_for_the_root_of_each_chord_and_keeps_its_score_for_today()
    {
        var game = new Game();
        string heard = game.Do("start_chordseq", "button_tip_close", "wait 3");
        Assert.Equal(6, Game.Heard(heard).Count);
        // The six notes are two chords of three, and the answer is the first note of each,
        // notes[0] and notes[3].
        game.Rounds(8, heard, notes => new[] { notes[0], notes[3] });
        Assert.Contains("scoretext: Score 100%", game.Do("show"));
        Assert.Contains("GraphTitle: Progress: Chord Seq: 2 Chords", game.Do("button_score_ok", "show"));
        // A second Game on the same folder shows this score on the fourth level button.
        Assert.Contains("blevel3: Lvl 0 - 100%", new Game(game.dir).Do("show"));
    }

    // a game of 8 fast answers, the first ones wrong; returns the screens shown after each answer
    static string Fast(Game game, int wrong)
    {
        string heard = game.Do("start_fast", "button_tip_close", "wait 3"), screens = "";
        for (int round = 0; round < 8; round++) {
            List<int> notes = Game.Heard(heard);
            // The helper takes but_one as right for a 1-semitone gap, and rounds before wrong
            // choose the other button. For example, with wrong = 1 and round 0 hearing 60 and 64,
            // the gap of 4 makes the left side false and round >= 1 is false too, so the wrong
            // answer, but_one, is pressed.
            screens += game.Do((Math.Abs(notes[0] - notes[1]) == 1) == (round >= wrong) ? "but_one" : "but_two", "show");
            // Waiting 6 s lets the next round play, and its output carries that round's notes.
            heard = game.Do("wait 6");
        }
        return screens;
    }

    [Fact]
    public void Fast_intervals_keep_a_running_score_and_end_on_the_share_of_right_answers()
    {
        var game = new Game();
        // One wrong answer then one right gives a running 1/2, 50.0%, and the final 88% matches 7
        // of 8 right, 87.5% rounded.
        Assert.Contains("fastscore: Score 1/2 50.0%", Fast(game, 1));
        Assert.Contains("scoretext: Score 88%", game.Do("show"));
    }

    [Fact]
    public void A_song_is_learned_part_by_part_with_repeats_and_ends_on_the_menu()
    {
        var game = new Game();
        string heard = game.Do("button_songs", "button_tip_close", "song Ode to Joy", "wait 4");
        var parts = new List<List<int>>();
        for (int part = 0; part < 3; part++) {
            parts.Add(Game.Heard(heard));
            game.Do(Game.Press(parts[part]));
            string screen = game.Do("wait 1", "show");
            Assert.Contains($"uptotext: {part + 1}/3", screen);
            // With repeats on, a part played right is asked for once more, 1/2.
            Assert.Contains("warningtext: Play it again! 1/2", screen);
            game.Do(Game.Press(parts[part]));
            heard = game.Do("wait 4");
        }
        Assert.Equal(new[] { 52, 52, 53, 55, 55 }, parts[0]);
        // The second part starts on the note the first part ended on.
        Assert.Equal(parts[0][4], parts[1][0]);
        Assert.Contains("blevel0:", game.Do("show"));
        // Picking list entry 1, Twinkle Twinkle, plays its first five notes.
        Assert.Equal(new[] { 48, 48, 55, 55, 57 }, Game.Heard(game.Do("button_songs", "select but_songlist 1", "button_pick_done", "wait 4")));
        game.Do("select but_songlen 1", "select but_repeat 3");
        // The song length and repeat choices are saved, so a game restarted on the same folder
        // shows them still selected.
        string restarted = new Game(game.dir).Do("show");
        Assert.Contains("but_songlen: [5 notes, 9 notes] = 1", restarted);
        Assert.Contains("but_repeat: [No repeats, Repeat 2, Repeat 3, Repeat 4] = 3", restarted);
    }

    [Fact]
    public void The_next_level_is_refused_until_a_score_over_90_unlocks_it()
    {
        var game = new Game();
        game.Do("start_seq", "button_tip_close");
        // Asking for the next level before any score over 90 opens a tip titled Sorry.
        Assert.Contains("tiptitle: Sorry", game.Do("level_up", "show"));
        game.Rounds(6, game.Do("button_tip_close", "wait 4"), notes => notes);
        Assert.Contains("currentmode: Seq: 2 semitone gaps", game.Do("level_up", "show"));
        Assert.Contains("currentmode: Seq: 1 semitone gap\n", game.Do("level_down", "show"));
        // Choosing level 2 in the dropdown and starting again gives that level's mode.
        Assert.Contains("currentmode: Seq: 1-2 semitones", game.Do("select level 2", "start_seq", "show"));
    }

    [Fact]
    public void The_progress_graph_shows_the_days_scores_and_returns_to_the_menu()
    {
        var game = new Game();
        Fast(game, 0);
        string screen = game.Do("button_score_ok", "show");
        Assert.Contains("GraphTitle: Progress: 1 or 4 semitones (major 3rd)", screen);
        Assert.Contains("LineGraphEx: Days/Score: 0=0 1=100 %", screen);
        Assert.Contains("blevel2: Lvl 0 - 100%", game.Do("button_graph_ok", "show"));
    }

    [Fact]
    public void Tips_show_the_first_time_a_mode_starts_and_help_opens_and_closes()
    {
        var game = new Game();
        string screen = game.Do("start_chord", "wait 2", "show");
        Assert.Contains("tiptext: Play the notes that make up the chord", screen);
        // While the first tip is open, the round plays nothing.
        Assert.Empty(Game.Heard(screen));
        Assert.Equal(3, Game.Heard(game.Do("button_tip_close", "wait 2")).Count);
        Assert.Contains("tiptext: Play the notes that make up the chord", game.Do("button_tip_open", "show"));
        // Each mode shows its own tip the first time it starts.
        Assert.Contains("tiptext: You will hear two notes", game.Do("button_tip_close", "start_menu", "start_fast", "show"));
        Assert.Contains("helptext:", game.Do("button_help", "show"));
        Assert.DoesNotContain("helptext:", game.Do("button_help_done", "show"));
    }

    [Fact]
    public void Replay_plays_the_rounds_notes_again_and_next_ends_the_round()
    {
        var game = new Game();
        List<int> notes = Game.Heard(game.Do("start_fast", "button_tip_close", "wait 3"));
        Assert.Equal(notes, Game.Heard(game.Do("button_replay", "wait 2")));
        // Because button_next comes before the presses, they land after the round has ended, so
        // the round scores 0%.
        string screen = game.Do(Game.Press(notes).Prepend("button_next").Append("wait 0.5").Append("show").ToArray());
        Assert.Contains("score2text: Score 0%", screen);
        Assert.Contains("uptotext: 1/8", game.Do("wait 1", "show"));
    }

    [Fact]
    public void Levels_scores_and_seen_tips_survive_a_restart()
    {
        var game = new Game();
        Fast(game, 0);
        game = new Game(game.dir);
        Assert.Contains("blevel2: Lvl 0 - 100%", game.Do("show"));
        // The fast tip was already seen before the restart, so none shows, and the saved 100% lets
        // level_up move to the next interval.
        string screen = game.Do("start_fast", "wait 2", "level_up", "show");
        Assert.DoesNotContain("tiptext:", screen);
        Assert.Contains("currentmode: 1 or 2 semitones (tone)", screen);
    }

    [Fact]
    public void FileHandler_copies_a_streaming_asset_to_persistent_storage()
    {
        var game = new Game();
        // Deleting the copy first makes ReadAndSaveTextFile write it afresh from StreamingAssets.
        File.Delete(Path.Combine(game.dir, "midi.txt"));
        string path = new UnityEngine.GameObject("files").AddComponent<FileHandler>().ReadAndSaveTextFile("midi.txt");
        Assert.Equal(Path.Combine(game.dir, "midi.txt"), path);
        Assert.Equal(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "midi.txt")), File.ReadAllText(path));
    }
}
