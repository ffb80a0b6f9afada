/// <summary>
/// One timed note event: delay, note, velocity, on or off, and a Played flag starting false.
/// </summary>
public class MNote {
    public int Delay { get; set; }
    public int Note { get; set; }
    public int Velocity { get; set; }
    public bool IsOn { get; set; }
    public bool Played { get; set; }

    public MNote(int delay, int note, int velocity, bool isOn) {
        Delay = delay;
        Note = note;
        Velocity = velocity;
        IsOn = isOn;
        Played = false;
    }
}
