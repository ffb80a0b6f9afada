using System.Data.SqlTypes;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/**
 * \brief seq sound clips
 */
public enum SoundClips
{
    /// <summary>
    /// Gotnote is the first member and so the value 0. Values follow declaration order, so adding a
    /// clip anywhere but the end renumbers the clips after it.
    /// </summary>
    Gotnote,        ///< Exclamation when you play a correct note. Like "Good Job!!!"
    Finished,       ///< Exclamation when you finish the whole game. Like "WOW! You did it!"
    Levelup,        ///< Exclamation when you finish a round-trip. Like "Moving onto the next level!"
    Failed,         ///< Exclamation when you played wrong notes too many times. Like "Are you sure you're learning? Plase pay more attention to it!"
    Badnote         ///< Exclamation when you played 1 wrong note. Like "Sorry, that was an incorrect notes. Please try again!"
}
