/*
 * Checks the Music helpers: the random note and chord generators run in loops so each property
 * must hold on every draw, while shift_notes, TrimNotes and the track reader get fixed input and
 * an exact expected output.
 */
using Xunit;

// The rules of Music that the games rest on.
public class MusicTests
{
    /// <summary>
    /// Sharp pitch classes by index mod 12, used to check that a chord root is natural.
    /// </summary>
    static readonly bool[] issharp = { false, true, false, true, false, false, true, false, true, false, true, false };

    /// <summary>
    /// Rows are length, level, and the smallest and largest step that level allows, so level 1
    /// allows only steps of 2.
    /// </summary>
    [Theory]
    [InlineData(4, 0, 1, 1)]
    [InlineData(4, 1, 2, 2)]
    [InlineData(4, 2, 1, 2)]
    [InlineData(4, 3, 1, 3)]
    [InlineData(4, 4, 1, 4)]
    [InlineData(1, 3, 1, 1)]
    [InlineData(2, 1, 1, 2)]
    public void GenerateNotes_steps_stay_within_the_levels_gaps(int len, int level, int mingap, int maxgap)
    {
        for (int run = 0; run < 50; run++) {
            List<int> notes = Music.GenerateNotes(len, level);
            Assert.Equal(len, notes.Count);
            Assert.True(notes.Max() - notes.Min() <= 12);
            // last starts at 0, so the first note also counts as a step from 0 and must lie in the
            // gap range.
            for (int i = 0, last = 0; i < len; last = notes[i++])
                Assert.InRange(Math.Abs(notes[i] - last), mingap, maxgap);
        }
    }

    [Fact]
    public void Two_notes_at_level_0_are_one_or_four_semitones_apart()
    {
        for (int run = 0; run < 100; run++) {
            List<int> n = Music.GenerateNotes(2, 0);
            Assert.Contains(Math.Abs(n[0]), new[] { 1, 4 });
            Assert.Contains(Math.Abs(n[1] - n[0]), new[] { 1, 4 });
        }
    }

    [Fact]
    public void GenerateAChord_builds_major_minor_and_seventh_on_a_natural_root()
    {
        for (int run = 0; run < 50; run++) {
            List<int> major = Music.GenerateAChord(0, -1), minor = Music.GenerateAChord(1, -1), seventh = Music.GenerateAChord(2, -1);
            Assert.Equal(new[] { 0, 4, 7 }, major.Select(n => n - major[0]));
            Assert.Equal(new[] { 0, 3, 7 }, minor.Select(n => n - minor[0]));
            Assert.Equal(new[] { 0, 4, 7, 11 }, seventh.Select(n => n - seventh[0]));
            Assert.False(issharp[major[0] % 12]);
            // A root passed as the second argument must not be used again as the next chord's
            // root.
            Assert.NotEqual(major[0], Music.GenerateAChord(0, major[0])[0]);
        }
    }

    [Fact]
    public void shift_notes_moves_whole_octaves_to_put_the_lowest_note_on_in_48_to_59()
    {
        // The lowest note on is 71 and one octave down gives 59, so every note, the off at 30 too,
        // moves by -12.
        var notes = new List<MNote> { new MNote(0, 30, 0, false), new MNote(0, 76, 100, true), new MNote(0, 71, 100, true) };
        Music.shift_notes(notes);
        Assert.Equal(new[] { 18, 64, 59 }, notes.Select(n => n.Note));
    }

    [Fact]
    public void TrimNotes_keeps_only_sounding_notes_on()
    {
        var on = new MNote(0, 60, 100, true);
        // Dropped are a note on with velocity 0, a rest of note 0 and a note off.
        var notes = new List<MNote> { on, new MNote(0, 62, 0, true), new MNote(300, 0, 0, false), new MNote(0, 60, 0, false) };
        Assert.Equal(new[] { on }, Music.TrimNotes(notes));
    }

    [Fact]
    public void ReadTrack_reads_one_song_with_its_tempo_and_velocity_0_as_note_off()
    {
        string file = Path.GetTempFileName();
        File.WriteAllLines(file, new[] {
            "Song A.mid", "Track 1", "on 0 60 0 100", "off 100 60 0 0",
            "Song B.mid", "Track 1", "Tempo 620000000", "on 400 62 0 90", "on 200 62 0 0", "",
        });
        Assert.Equal(new[] { "A.mid", "B.mid" }, Music.ReadSongs(file));
        List<MNote> b = Music.ReadTrack(file, "B.mid");
        // Only song B is read: each delay becomes a rest of note 0 before its event, halved here
        // (400 to 200, 200 to 100), and an on with velocity 0 reads as off.
        Assert.Equal(new[] { (200, 0, false), (0, 62, true), (100, 0, false), (0, 62, false) },
            b.Select(n => (n.Delay, n.Note, n.IsOn)));
        Assert.Equal(90, b[1].Velocity);
    }
}
