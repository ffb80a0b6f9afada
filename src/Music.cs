/*
 * Static helpers that produce note lists for the game, either generated at random or read from a
 * text song file. Generated material starts as plain integer pitches or intervals, which are then
 * wrapped into MNote events in the order PlaySeq walks them: a note-on, an optional wait and a
 * note-off. TrimNotes reduces such a list to the note-ons a player has to match.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using System.IO;
public class Music
{
    /// <summary>
    /// Note lengths used by GenerateMNotes, each multiplied by 150 to give a wait that PlaySeq
    /// counts in milliseconds, so 4 means 0.6 s; a pattern repeats for longer melodies.
    /// </summary>
    static readonly List<List<int> > rhythms = new List<List<int>> 
    {
        new List<int>{4,4,4,4},
        new List<int>{2,2,2,2},
        new List<int>{4,2,4,2},
        new List<int>{4,2,4,4},
        new List<int>{2,2,2,4,4},
        new List<int>{2,2,4,2},
        new List<int>{2,4,4,2}
    };

    static readonly bool[] issharp = { false, true, false, true, false, false, true, false, true, false, true, false };

    /***
     * Return 3-4 chord in user's key - root even for sharps
     * for beginners - 3 notes only
     */
    public static List<int> GenerateAChord(int level, int lastnote)
    {
        System.Random rr = new System.Random();
        int basenote = rr.Next(0, 12);
        List<int> chord = new List<int>();
        bool simple = level == 1;

        // dont start on sharps
        if (issharp[basenote])
        {
            // Sharp roots move down one semitone to a natural, so 6 becomes 5.
            basenote -= 1;
        }

        // to be different from last chord - add the falt note to root - shift up
        if (lastnote == basenote) 
        {
            // Moving up 3 avoids repeating the previous root, but the result can reach 14, hence
            // the modulo below; a lastnote of -1 never matches.
            basenote += 3;   
        }

        // check sharps again, can overflow
        if (issharp[basenote % 12])
        {
            basenote -= 1;
        }

        chord.Add(basenote);
        // Level 1 gives a minor third (+3) and other levels a major third (+4), both topped by the
        // fifth; for example, root 7 at level 0 gives 7, 11, 14.
        chord.Add(simple ? basenote + 3 : basenote + 4);
        chord.Add(basenote + 7);

        if (level == 2) // advanced 
        {
            chord.Add(basenote + 11);
        }

        return chord;
    }

    public static void shift_notes(List<MNote> notes)
    {
        int shift = 0;
        int req_lowest = 48;  // adjust so its > req_lowest
        int cur_lowest = 1000;
        // Find lowest active note position

        My.log("Shift notes ");
        foreach (MNote m in notes)
        {
            if (m.IsOn)
            {
                if (cur_lowest > m.Note)
                {
                    cur_lowest = m.Note;
                }
            }
        }

        // Shifts by whole octaves until the lowest note-on falls in 48..59; for example, a lowest
        // note of 30 needs two steps up, a shift of 24, landing at 54.
        for (; ;)
        {
            if ((cur_lowest + shift) < req_lowest)
                shift += 12;
            else
            if ((cur_lowest + shift) >= (req_lowest + 12))
                shift -= 12;
            else
                break;
        }
        My.log("Shift notesC - lowest {0} {1}", cur_lowest, shift);

        // Every event is moved, including note-offs and delay entries.
        foreach (MNote m in notes)
        {
            m.Note += shift;
        }
    }

    public static  List<int> GenerateNotes( int maxLen, int level)
    {
        System.Random rr = new System.Random();
        int note = 0;
        int last = 0;

        rr.Next(-1,2); // start direction

        List<int> notes = new List<int>();
        int mingap, maxgap;

        My.log("Generate Notes level={0}", level);

        // These general formulas only matter for level 5 and up (mingap 1, maxgap 4), because
        // levels 0 to 4 are overridden just below.
        maxgap = level > 4 ? 4 : level == 1 ? 2 : level;
        mingap = level == 1 || level == 3 ? 2 : 1;

        if (level == 0) { mingap = 1; maxgap = 1;  }
        if (level == 1) { mingap = 2; maxgap = 2; }
        if (level == 2) { mingap = 1; maxgap = 2; }
        if (level == 3) { mingap = 1; maxgap = 3; }
        if (level == 4) { mingap = 1; maxgap = 4; }

        // A single note gets no interval range, so its offset from 0 is always +1 or -1.
        if (maxLen == 1)
        {
            maxgap = 1;
            mingap = 1;
        }
        if (maxLen == 2)
        {
            if (level == 1) { maxgap = 2; mingap = 1; }
            if (level == 0) { maxgap = 2; mingap = 1; }
            if (level == 2) { maxgap = 2; mingap = 1; }
            if (level == 3) { maxgap = 3; mingap = 1; }
            if (level == 4) { maxgap = 4; mingap = 1; }
        }

        My.log("level={0} mingap={1} maxgap={2}", level,mingap,maxgap);
 
        // The whole melody is redrawn until it spans at most an octave (12).
        do
        {
            notes.Clear();
            last = 0;
            while (notes.Count < maxLen)
            {
                int diff = maxgap > mingap ? rr.Next(mingap, maxgap + 1) : mingap;

                // For two notes at level 0 the step is 1 or 4, never 2.
                if (maxLen == 2 && level == 0 && diff == 2)
                    diff = 4;

                // Each step goes up or down with even odds, and the first note is itself an offset
                // from 0; for example, steps -2, +3, +1 give -2, 1, 2.
                if (rr.Next(1, 101) > 50)
                    diff = -diff;
                note = last + diff;
                notes.Add(note);
                last = note;

            }
        } while (notes.Max() - notes.Min() > 12);
        return notes;
    }

    public static List<MNote> GenerateMNotes(int maxLen, int level)
    {
        System.Random rr = new System.Random();
        List<MNote> notes = new List<MNote>();

        List<int> justnotes = GenerateNotes(maxLen, level);
        List<int> rhythm = rhythms[ rr.Next(0, rhythms.Count)];

        int lowest = justnotes.Min();
        int delay = 150;
        // Places the lowest note between 50 and 64 (50 to 67 for a single note), while two-note
        // melodies instead add 48 to 77 regardless of their lowest note.
        int mva = 50 - lowest + rr.Next(0, 15); // +/- in C4 

        if (maxLen == 1)
            mva = 50 - lowest + rr.Next(0, 18);

        if (maxLen == 2)
            mva = 48 + rr.Next(0,30);
        // 2 note rhythms - no weird spaces
        if (maxLen == 2)
            rhythm = rhythms[0];

            for (int i = 0; i < justnotes.Count; i++)
        {
            // Each pitch becomes three events: a note-on at velocity 100, a wait of 150 times its
            // rhythm value that PlaySeq does not sound, and a note-off. For example, notes -2, 1,
            // 2 with offset 57 and rhythm {4,2,4,2} sound 55, 58, 59 for 600, 300 and 600 ms.
            notes.Add(new MNote(0, justnotes[i] + mva, 100, true));
            notes.Add(new MNote(delay * rhythm[i % rhythm.Count], justnotes[i] + mva, 100, false));
            notes.Add(new MNote(0, justnotes[i] + mva, 0, false));
        }
        return notes;

    }

    public static List<MNote> GenerateAChordMNotes(int level)
    {

        List<MNote> notes = new List<MNote>();

        List<int> justnotes = GenerateAChord(level, -1);
        int delay = 3;
        foreach (int knote in justnotes)
        {
            int mva = 48;
            // All chord notes start together, are held through a single 600 ms wait, then all
            // stop.
            notes.Add(new MNote(0, knote + mva, 100, true));
        }

        notes.Add(new MNote(delay * 200, 0, 0, false));
        foreach (int knote in justnotes)
        {
            int mva = 48;
            notes.Add(new MNote(0, knote + mva, 0, false));
        }


        return notes;

    }

    public static List<MNote> TrimNotes(List<MNote> notes)
    {

        List<MNote> onenote = new List<MNote>();

        foreach (MNote m in notes)
        {
            // Keeps only sounding note-ons, and the entries are the same objects as in the input,
            // so marking one played shows in both lists.
            if ((m.IsOn) && (m.Velocity > 0))
                onenote.Add(m);
        }
        return onenote;
    }


    public static List<MNote> GenerateAChordMNotes2(int level)
    {

        List<MNote> notes = new List<MNote>();

        // Builds two major (level 0) chords, each held 600 ms; the second chord's root is
        // re-picked if it equals the first chord's root.
        List<int> justnotes = GenerateAChord(0,-1);
        List<int> justnotes2 = GenerateAChord(0, justnotes[0]);
        int delay = 600;
        foreach (int knote in justnotes)
        {
            int mva = 48;
            notes.Add(new MNote(0, knote + mva, 100, true));
        }
        notes.Add(new MNote(delay, 0, 0, false));
        foreach (int knote in justnotes)
        {
            int mva = 48;
            notes.Add(new MNote(0, knote + mva, 0, false));
        }
        foreach (int knote in justnotes2)
        {
            int mva = 48;
            notes.Add(new MNote(0, knote + mva, 100, true));
        }
        notes.Add(new MNote(delay, 0, 0, false));
        foreach (int knote in justnotes2)
        {
            int mva = 48;
            notes.Add(new MNote(0, knote + mva, 0, false));
        }

        return notes;

    }



    public static List<string> ReadSongs(string fileName)
    {
        List<string> names = new List<string>();

        FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
        using (fs)
        using (var sr = new StreamReader(fs))
        {
            String line;
            while ((line = sr.ReadLine()) != null)
            {
                // Each line starting with "Song " yields the rest of the line as a name, so "Song
                // Intro" gives "Intro"; other lines are skipped.
                if (line.StartsWith("Song "))
                {
                    line = line.Substring(5);
                    names.Add(line);
                }
            }

        }
        return names;
    }


    public static List<MNote> ReadTrack(string fileName, string song)
    {
        // Collects the events of one named song. After its Song header and a Track line, each line
        // is either "Tempo n" or has a delta as token 1, and for on and off lines, the pitch as
        // token 2 and the velocity as token 4. Every track of the song is appended to the same
        // list in file order.
        bool innersong = false;
        int foundtrack = 0;
        bool innertrack = false;
        List<MNote> notes = new List<MNote>();

        float level_ms = 310000000f;
        float currenttempo = level_ms;
        FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
        using (fs)
        using (var sr = new StreamReader(fs))
        {
            String line;


            while ((line = sr.ReadLine()) != null)
            {
                line = line.TrimEnd();
                if (line.StartsWith("Song "))
                {
                    // Any new Song line ends the previous song's section.
                    innersong = false;
                    innertrack = false;
                    line = line.Substring(5);

                    if (song == line)
                    {
                        innersong = true;
                    }
                }
                else
                if (innersong)
                {
                    if (line.StartsWith("Track "))
                    {
                        innertrack = true;
                        foundtrack++;
                    }
                    else
                    if (innertrack)
                    {
                        String[] splits = line.Split(new Char[] { ' ' });

                        if (splits.Length < 2)
                        {
                            Console.WriteLine("Line had not enough: " + line);
                            continue;
                        }
                        var w1 = splits[0];
                        if (w1 == "Track")
                            continue;


                        if (w1 == "Tempo")
                        {
                            currenttempo = Int32.Parse(splits[1]);
                            continue;

                        }

                        int delta = Int32.Parse(splits[1]);
                        if (delta != 0)
                        {
                            // The delta becomes a wait scaled by level_ms / currenttempo, so at
                            // the default tempo it is unchanged and at twice that tempo it is
                            // halved.
                            notes.Add(new MNote((int)(delta / (currenttempo / level_ms)), 0, 0, false));
                        }
                        // Lines with other first words still add this wait but no note.
                        bool ison = false;
                        bool isgood = false;

                        if (w1 == "on")
                        {
                            isgood = true;
                            ison = true;
                        }
                        if (w1 == "off")
                        {
                            isgood = true;
                            ison = false;
                        }
                        if (isgood)
                        {

                            // A note-on with velocity 0 is treated as a note-off.
                            if (splits[4] == "0")
                                ison = false;
                            notes.Add(new MNote(0, int.Parse(splits[2]), int.Parse(splits[4]), ison));

                        }
                    }
                }

            }
        }
        return notes;

    }
}
