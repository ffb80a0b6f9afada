using Xunit;

// One test a job, played from the player as a user does.
public class JobTests
{
    [Fact]
    public void Launch_copies_the_songs_builds_the_keyboard_and_shows_the_menu()
    {
        var game = new Game();
        string screen = game.Do("show");
        Assert.Equal(4, screen.Split("Lvl 0 - 0%").Length - 1);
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
        Assert.Contains("audio: play C4 0.79", pressed);
        Assert.DoesNotContain("audio: stop", pressed);
        Assert.DoesNotContain("audio: stop C4", game.Do("wait 0.4"));
        Assert.Contains("audio: stop C4", game.Do("wait 0.2"));
    }
}
