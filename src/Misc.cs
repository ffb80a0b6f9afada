using System;

[Serializable]
public class Misc {
    // Per-game highest available and best scoring level
    public int[] level;
    public int[] best_level;

    public bool[] tip_shown;

    public Misc() {
        // Every array holds 8 games, so the game index must be 0..7.
        level = new int[8];
        best_level = new int[8];
        tip_shown = new bool[8];
    }
}
