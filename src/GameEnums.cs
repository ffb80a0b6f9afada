using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using UnityEngine.Networking;
using UnityEngine.Experimental.Rendering;

/// <summary>
/// bar graph display type
/// </summary>
public enum BarGraphDisplayType
{
    /// <summary>
    /// Instant is the first member, so it is the value 0 and the default display type for an
    /// unassigned field.
    /// </summary>
    Instant,                ///< display all information instantly when display bar graph is pressed
    ShowOneByOne,           ///< display a bar when the corresponding note is played, but the size of the bar will be determined by the number of times it will be played, no animatio
    AnimateOneByOne,        ///< bars grow for only the bar that is played, other bars remain with their initial size
    AnimateAllAtOnce,       ///< bars will grow at the same time when the note is played, so multiple bars might grow (at the same time)
}

/// <summary>
/// circle of fifth mode
/// </summary>
public enum GameMode
{
    /// <summary>
    /// Single is pinned to 0, which makes it the mode of any GameMode field that is not assigned.
    /// The other modes count upward from it, so inserting a member before Chord shifts the values
    /// of the members after it.
    /// </summary>
    Single = 0,             ///< learn an interval by itself
    Seq,                    ///< learn an interval after learning the preceding one
    Fast,                   ///< learn an interval in a fast pace after learning the preceding one
    Chordseq,               ///< learn an interval when its preceding perfect chord has been learned (see mechanism of PFM)
    Songs,                  ///< learn the interval of songs mode
    Chord,                  ///< single learn mode for only PFM
};

/// <summary>
/// pie chart display order type
/// </summary>
public enum PieChartDisplayOrder
{
    InputOrder,             ///< display the pie slices according to the order in which the users enter in the program
    AscendingOrder,         ///< display the pie slices in an ascending order (e.g. 1%, 10%, 20%)
    DescendingOrder,        ///< display the pie slices in a descending order (e.g. 50%, 20%, 10%)
}

/// <summary>
/// pie chart display type
/// </summary>
public enum PieChartShowType
{
    Instant,                ///< display all the information instantly
    FullReveal,             ///< display the information of all slices, plus the slices animate a bit to reveal themselves
    SliceBySlice,           ///< display the pie slice one after another
}

/// <summary>
/// states of game in sequential mode
/// </summary>
public enum SeqState
{
    /// <summary>
    /// Idle is pinned to 0, so a freshly created SeqState field or a default(SeqState) starts in
    /// Idle without any assignment.
    /// </summary>
    Idle = 0,               ///< After pressing answer, entering here - the program is waiting for the answer of the current intervals to be displayed before teaching the next interval (so this will be in the middle of learning interval 0 and 1 in songs mode, or after learning an interval in sequential mode)
    Start,                  ///< After pressing "learn 1 note" or "but new" button to start learning the next 1 or 2 notes, entering here - the program is waiting for the user to play the next note (this is where users learn each individual note in a set)
    Guessing,               ///< program just enter this state when you want to guess the correct answer or restart; hence, the program will just wait for the user to play a note. This will not be happen in learn mode, only when the user want to practive (search game)
    LearnDone,              ///< after learning an interval from graph or song mode, entering here - the program is waiting for the user to see the information of all sets before it will advance to next set
    /// <summary>
    /// Members below take their values by counting on from Idle, so removing or reordering any
    /// entry here changes the integer value of every later state.
    /// </summary>
    LearnDone2,             ///< NOT USED ANYMORE - the program is waiting for the program to load countour line
    WaitOK,                 ///< when the answer has completed checking, entering here - the program is waiting for the user to click "ok" to proceed
    GraphOK,                ///< after pressing the ok button, the screen will fade for a few seconds before moving onto the next display, entering here is to indicate the end of that fading
    GraphWait,              ///< NOT USED ANYMORE - this state is no longer used since the program decides whether the program is ready to display the graph itself, without requiring the wait from the user
    WaitWarn,               ///< NOT USED ANYMORE - this state is no longer used since the program decides whether the user wants to be alerted about some situation itself, without requiring the wait from the user
    FastStart,              ///< program just enter this state when you just want to re-run the game in the fast mode. Hence, the program will just wait for the user to play a note. 
}

/// <summary>
/// The integer value of each member is one less than the number of sets it shows: OneSet is 0,
/// TwoSets is 1 and ThreeSets is 2, so the set count is the value plus one.
/// </summary>
public enum TestGraphSetNum
{
    /// <summary>
    /// OneSet is explicitly 0, so a field of this type that is never assigned shows one set,
    /// because C# defaults an enum field to 0.
    /// </summary>
    OneSet = 0,             ///< show the bar graph of one set only
    TwoSets,                ///< show the bar graph of two sets
    ThreeSets,              ///< show the bar graph of three sets
}

/// <summary>
/// Bar is the first member and so the default of this type. The order here fixes the integer value
/// of each graph kind, for example PieChart is 3.
/// </summary>
public enum TestGraphType
{
    Bar,                    ///< show the graph in a form of bar
    Line,                   ///< show the graph in a form of line
    Area,                   ///< show the graph in a form of area
    PieChart,               ///< show the graph in a form of pie chart
}
