/*
 * Drives whole games through Game, which runs text commands and returns what was printed, then
 * checks scoring, level unlocks, song retries and the eight-string limit from that output.
 */
using Xunit;

// The rules that the games rest on, played from the player.
public class RuleTests
{
    [Fact]
    public void A_rounds_score_never_goes_below_0_and_9_wrong_notes_end_the_game()
    {
        var game = new Game();
        int note = Game.Heard(game.Do("start_single", "button_tip_close", "wait 2")).Single();
        // Three wrong keys before the right one still show 0%, not a negative score.
        Assert.Contains("score2text: Score 0%", game.Do($"key {note + 1}", $"key {note + 2}", $"key {note + 3}", $"key {note}", "wait 0.5", "show"));
        note = Game.Heard(game.Do("wait 3")).Single();
        // Six more wrong keys make nine in all with the three above, which plays Failed.
        string printed = game.Do(Game.Press(Enumerable.Range(note + 1, 6)).Append("wait 2").Append("show").ToArray());
        Assert.Contains("audio: play Failed 1.00", printed);
        Assert.Contains("scoretext: Score 0%", printed);
    }

    [Fact]
    public void A_score_over_90_unlocks_up_to_the_modes_last_level()
    {
        var game = new Game();
        game.Rounds(6, game.Do("start_seq", "button_tip_close", "select level 3", "start_seq", "wait 4"), notes => notes);
        Assert.Contains("scoretext: Score 100% / Level Unlocked!", game.Do("show"));
        // Seq level 4 allows steps of 1 to 4 and is the last level, so a perfect run there ends
        // the score line at 100% with no unlock.
        string screen = game.Do("button_score_ok", "button_graph_ok", "level_up", "show");
        Assert.Contains("currentmode: Seq: 1-4 semitones", screen);
        game.Rounds(6, game.Do("wait 4"), notes => notes);
        Assert.Contains("scoretext: Score 100%\n", game.Do("show"));
    }

    [Fact]
    public void Wrong_notes_never_end_a_song()
    {
        var game = new Game();
        List<int> part = Game.Heard(game.Do("button_songs", "button_tip_close", "song Ode to Joy", "wait 4"));
        // Ten wrong presses show nine LifeBad sprites yet no score, so the song goes on, and
        // playing the heard part then asks for a repeat, the first of two.
        string screen = game.Do(Game.Press(Enumerable.Repeat(79, 10)).Append("wait 2").Append("show").ToArray());
        Assert.Equal(9, Game.Count(screen, "sprite LifeBad"));
        Assert.DoesNotContain("scoretext:", screen);
        Assert.Contains("warningtext: Play it again! 1/2", game.Do(Game.Press(part).Append("wait 1").Append("show").ToArray()));
    }

    [Fact]
    public void At_most_8_notes_sound_at_once_and_a_string_whose_sound_ended_is_used_again()
    {
        var game = new Game();
        string printed = game.Do(Game.Press(Enumerable.Range(60, 9)));
        Assert.Equal(Enumerable.Range(60, 8), Game.Heard(printed));
        Assert.Contains("No strings left", printed);
        // After a second the first string has stopped sounding, so key 69 is heard on it.
        printed = game.Do("wait 1", "key 69");
        Assert.Contains("Isplaying was false, so we can reuse this one", printed);
        Assert.Equal(new[] { 69 }, Game.Heard(printed));
    }
}
