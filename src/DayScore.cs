using System;

[Serializable]
public class DayScore {
    // scores for four different games.
    // this is the currently played day.

    public int[] ndone;
    public float[] scores0;
    public float[] scores1;
    public float[] scores2;
    public float[] scores3;

    public int day;

    public DayScore() {
        int nlevels = 6;
        int ngames = 6;

        // ndone has an entry for every GameMode, but only modes 0..3 have score arrays.
        ndone = new int[ngames];
        scores0 = new float[nlevels];
        scores1 = new float[nlevels];
        scores2 = new float[nlevels];
        scores3 = new float[nlevels];
        for (int i = 0; i < nlevels; i++) {
            scores0[i] = 0;
            scores1[i] = 0;
            scores2[i] = 0;
            scores3[i] = 0;
        }
        day = 0;
    }

    /// <summary>
    /// Modes other than 0..3 read as 0 and are ignored by set_score. Level must be 0..5 or indexing
    /// throws.
    /// </summary>
    public float get_score(int mode, int level) {
        if (mode == 0) return scores0[level];
        if (mode == 1) return scores1[level];
        if (mode == 2) return scores2[level];
        if (mode == 3) return scores3[level];
        return 0;
    }

    public void set_score(int mode, int level, float f) {
        if (mode == 0) scores0[level] = f;
        if (mode == 1) scores1[level] = f;
        if (mode == 2) scores2[level] = f;
        if (mode == 3) scores3[level] = f;
    }
}
