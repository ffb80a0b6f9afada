using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;

using TMPro;

public class GameLogic : MonoBehaviour
{
	//
	// misc useful structures
	//
	public GameLogic()
	{
	}

	// could make into a dictionary of IList's
	private string[] gametips = {"Find the note in as few guesses as possible - this is a very hard/rare skill, don't expect instant results!",
	                             "Replicate the sequence you hear, the first note is hilighted so you can easily start in the right place, on every wrong guess start again from the first note. A semitone is one note, black or white in either direction",
	                             "You will hear two notes, say how far apart they are with the two buttons, one semitone or the wider gap on the other button. A semitone is one note, black or white in either direction",
	                             "You will hear two chords, play the root note of each chord, the first one is hilighted to show you the starting point.",
	                             "Choose a song and start learning it by ear.",
	                             "Play the notes that make up the chord one after the other, all chords are the identical relative shape transposed across the piano keys. The Major is a base note, then 4 notes up, then 3 notes up, count the black notes too!",
	};

	private int[] songlens = {5, 9};
	private int[] repeatlens = {0, 2, 3, 4};
	// filled from midi file
	private List<List<MNote>> songparts = new List<List<MNote>>();
	string mypicked_song = "";

	//
	// all the screens we use
	//
	public GameObject scorecanvas;
	public GameObject menucanvas;
	public GameObject graphcanvas;
	public GameObject score2;
	public GameObject helpcanvas;
	public GameObject warningcanvas;
	public GameObject tipcanvas;
	public GameObject songcanvas;
	public GameObject fastcanvas;
	public GameObject Chooselist;
	public GameObject keyboardcanvas;

	public List<TMP_Text> blevels;
	public TMP_Text warningtext;
	public TMP_Text currentmode;
	public TMP_Text uptotext;
	public TMP_Text tiptext;
	public TMP_Text tiptitle;
	public TMP_Text fastscore;
	public TMP_Text fastyes;
	public TMP_Text fastno;
	public TMP_Text fastupto;
	public TMP_Text repeat;
	public TMP_Text fasttitle;
	public TMP_Text twobutton;
	public GameMode gmode = GameMode.Seq;
	private SeqState state;
	private float starttime;
	private List<MNote> song;
	private PlaySeq player;
	private LearnSeq learner;
	private AudioManager am;
	private GenerateCircles gc;
	private GenerateKeys gk;
	private TMP_Dropdown dropdown;
	public bool show_first = false;
	private List<DayScore> scores = new List<DayScore>();
	private Misc misc = new Misc();
	private int ndone = 0;
	public VennGraph_LineChart LineGraphEx;
	public Button button_uplevel;
	public Button button_downlevel;
	public Button b_next;
	public bool is_nextlevel = false;
	public TMP_Dropdown but_songlist;
	public TMP_Dropdown songpart;
	public TMP_Dropdown but_songlen;
	public TMP_Dropdown but_repeat;
	public List<string> songs;
	public bool lockout = false;
	bool startonok;
	int currentday;
	string savedmidi;
	float score2_time;
	private List<MNote> fullsong;
	private int repeat_count;
	private float show_until;
	private float real_score;
	private float level_score;
	private float total_score;
	private int lastgap;
	private float fast_total;
	private int fast_n;

	void disable_graph()
	{
		graphcanvas.SetActive(false);
	}

	public void show_msg(string heading, string x)
	{
		tipcanvas.SetActive(true);
		tiptext.text = x;
		tiptitle.text = heading;
	}

	public void level_up()
	{
		int levelno = get_level(gmode);

		int n = get_levels(gmode).Count;

		// best_level holds the highest level unlocked for this mode; the next level is refused
		// until a score over 90 has raised it in show_score.
		if ( levelno+1 > misc.best_level[(int)gmode]) {
			show_msg("Sorry", "Score 90% or more to unlock next level");
			return;
		}
		// At the last level the level stays unchanged but the round is still restarted below.
		if ( levelno+1 < n) {
			set_level(gmode, levelno+1);
		}

		update_dropdown();
		// fix start of stage 2
		learner.circles_reset();
		delay_seq(SeqState.Start,0.1f);
	}
	public void level_down()
	{
		int levelno = get_level(gmode);

		if ( levelno <= 0) {
			return;
		}

		set_level(gmode, levelno-1);
		update_dropdown();
	}

	public void button_tip_open()
	{
		do_tip("How this mini game works", (gametips[(int)get_gamemode()]));
	}
	public void button_tip_close()
	{
		tipcanvas.SetActive(false);
		if ( startonok) {
			delay_seq(SeqState.Start, 1f);
		}
		startonok = false;
	}
	public void do_tip(string title,string text)
	{
		tipcanvas.SetActive(true);
		tiptext.text = text;
		tiptitle.text = title;
	}
	private void setup_graph(GameMode mode)
	{
		graphcanvas.SetActive(true);

		TMP_Text x = GameObject.Find("GraphTitle").GetComponentInChildren<TMP_Text>();

		My.log("level {0} mode {1}", get_level(mode),mode);
		x.text = String.Format("Progress: {0}", describe_level(mode, get_level(mode)));

		int n = 0;
		int start = 0;
		LineGraphEx.gameObject.SetActive(true);
		// count how may scores we have
		foreach (DayScore s in scores) {
			float iscore = s.get_score((int)mode, get_level(mode));

			// Days with no score (0) or NaN for this mode and level are skipped; start is set one
			// day before the first scored day so that day plots as 1.
			if ( Single.IsNaN(iscore) == false && iscore != 0 ) {
				n++;
				if ( start == 0 ) {
					start = s.day-1;
				}
			}
		}

		// With no scores for this level there is nothing to plot, so the menu is shown instead.
		if (n < 1) {
		        Debug.Log("Insufficient data =========== GRAPH WON'T WORK");
		        start_menu();
		        	return;

		}

		int bump = 0;
		// X axis - we need at least one day +0 before the 
		// actual days we have results for to make a nice
		// graph (otherwise we only have one datapoint!
		if ( n < 4) {
			bump = 1;
		}

		string[] days = new string[n+bump];
		float[] score = new float[n+bump];

		int i = 0;
		if (bump == 1) {
			days[i] = "0";
			score[i] = 0.0f;
			i++;
			}
		int level = get_level(mode);

		foreach (DayScore s in scores) {
			float iscore = s.get_score((int)mode, level);
			if (iscore != 0 && Single.IsNaN(iscore) == false) {
				// get rid of offset	
				days[i] = "" + (s.day-start);
				score[i] = iscore;
				i++;
			}
		}

		// Trims the arrays to the number of entries actually written.
		Array.Resize<string>(ref days, i);
		Array.Resize<float>(ref score, i);

		LineGraphEx.SetAxisTitlesAndBounds("Days","Score");
		LineGraphEx.SetUpGraphViaValues(days, score, "%");

	}

	private void lower_levels()
	{
	}

        void song_click(string s)
        {
	        My.log("SONG_CLICK {0}",s);
                picked_song(s);
        }

	//
	// create a button for each song in the list
	//
	private void setup_songs()
	{
        	UnityEngine.Object buttonprefab = Resources.Load("Prefabs/Button");
		
		foreach (string s in songs)
		{
			GameObject anButton = Instantiate(buttonprefab) as GameObject;
		        anButton.transform.SetParent (Chooselist.transform);
		        anButton.transform.localScale = new Vector3(1, 1, 1);

		        TMP_Text buttonText = anButton.GetComponentInChildren<TMP_Text>();

			// Strips the last four characters of the song name, such as a file extension, for the
			// button label; names shorter than four characters would throw.
			string ss = s.Substring(0, s.Length - 4);
		        if(buttonText != null)
		               buttonText.text = (ss);

		        Button button = anButton.GetComponent<Button>();
		        if(button != null)
		        	button.onClick.AddListener(() => {song_click(s);} );
		}
	}
	
	public string ReadAndSaveTextFile(string fileName) {
	    // Source path, where the file(s) are stored originally.
	    string sourcePath = System.IO.Path.Combine(Application.streamingAssetsPath, fileName);
	
	    // Destination Path(the place where the file(s) are stored in the device local memory).
	    string destinationPath = System.IO.Path.Combine(Application.persistentDataPath, fileName);
	
	    // We'll ready from one place and save to another.
	    if (sourcePath.Contains("://") || sourcePath.Contains(":///")) {
	        // A web location. We'll use UWR to XHR it from the server.
	        StartCoroutine(ReadFileFromWeb(sourcePath, destinationPath));
	    }
	    else {
	        // If Local Platform, we'll use function 'File.ReadAllText()'
	        string fileContents = System.IO.File.ReadAllText(sourcePath);
	        SaveToLocalStorage(destinationPath, fileContents);
	        songs = Music.ReadSongs(destinationPath);
	        setup_songs();
	    }
	
	    // Now, the file will be read and save at the same time.
	    return destinationPath;
	}
	
	private IEnumerator ReadFileFromWeb(string filePath, string destinationPath) {
	    // UnityWebRequest being assigned to a 'Using Statement'.
	    using(UnityWebRequest request = UnityWebRequest.Get(filePath)) {
	        // Sending Request to load the file from the 'sourcePath'.
	        yield return request.SendWebRequest();
	
	        // If the file is done loading, we're going to save it to the local storage spot of the device. Using any platform we
	        // want or in our case we're using Android.
	        if (request.result == UnityWebRequest.Result.Success) {
	            // Saving the loaded file contents to the local storage(device's local storage, which is decided by platform used).
	            SaveToLocalStorage(destinationPath, request.downloadHandler.text); //Saving using 'WriteAllText'
	        }
	        else {
	            // Logging an error if file can't be loaded for one reason or another.
	            Debug.LogError("Error reading file from " + filePath +": " + request.error);
	        }
	    } //'using' is over
	        // Runs even when the request failed, reading whatever file is already at the
	        // destination.
	        songs = Music.ReadSongs(destinationPath);
	        setup_songs();
	        but_songlist.ClearOptions();
	        but_songlist.AddOptions(songs);
	}
	
	// Function that'll save the file, given the path we have decided on and file contents.
	private void SaveToLocalStorage(string destinationPath, string fileContents) {
	    try{
	        // Saving file contents to the destinationPath.
	        System.IO.File.WriteAllText(destinationPath, fileContents);
	        Debug.Log("File saved successfully to " + destinationPath);
	    }
	    catch(Exception e){
	        // Logging an error if we have a problem while saving.
	        Debug.LogError("Error saving file to " + destinationPath + ": " + e.Message);
	    }
	}

	void Start()
	{
		// Records the local copy path, which picked_song reads tracks from.
		savedmidi = ReadAndSaveTextFile("midi.txt");

		but_songlen.value = PlayerPrefs.GetInt("partlen",0);
		but_repeat.value = PlayerPrefs.GetInt("repeat",1);
		songcanvas.SetActive(false);
		fastcanvas.SetActive(false);
		fastno.gameObject.SetActive(false);
		fastyes.gameObject.SetActive(false);
		
		but_songlist.ClearOptions();
		// On the web path songs may still be unset here; ReadFileFromWeb fills it again when the
		// download has finished.
		but_songlist.AddOptions(songs);

		tipcanvas.SetActive(false);

		helpcanvas.SetActive(false);
		Debug.Log("GameLogic Started");

		scorecanvas.SetActive(false);

		am = (AudioManager) FindObjectOfType(typeof (AudioManager));
		gc = (GenerateCircles) FindObjectOfType(typeof (GenerateCircles));
		gk = (GenerateKeys) FindObjectOfType(typeof (GenerateKeys));
		player = new PlaySeq(am);
		learner = new LearnSeq(this, player);
		dropdown = (TMP_Dropdown) FindObjectOfType(typeof (TMP_Dropdown));
		score2.SetActive(false);

		// LoadRecords clears scores itself, so the returned list replaces it.
		scores = LoadRecords();
		warningcanvas.SetActive(false);
		
		load_misc();

		start_menu();
	}

	//
	// Show the final score
	//
	private void show_score(float score,float leveled)
	{
		fastcanvas.SetActive(false);
		scorecanvas.SetActive(true);

		int levelno = get_level(gmode);
		int modeno = (int) gmode;

		TMP_Text t = scorecanvas.GetComponentInChildren<TMP_Text>();

		if ( t ) {
		t.text = String.Format("Score {0:0.}%", score);

		// Strictly greater than 90, so a score of exactly 90 does not unlock.
		if (score > 90) {
			// Unlocking stops at the mode's last level.
			if (levelno+1 < get_levels(gmode).Count) {
			if ( misc.best_level[modeno] < levelno + 1) {
				misc.best_level[modeno] = levelno + 1;
			}

			t.text = String.Format("Score {0:0.}%\nLevel Unlocked!", score, leveled);
			play_effect(SoundClips.Levelup, 1.0f);
			save_misc();
			My.log("score {0} level {1} level Unlocked\n",score,get_level(gmode));
						}
			else {
				My.log("score {0} level {1} levelled FLAT\n",score,get_level(gmode));
			}
		} else {
		My.log("score {0} level {1} levelled NOWHERE\n",score,get_level(gmode));
	}
	}
	else {
		My.log("Could not find tmp text");
	}
	}

	public void button_help()
	{
		helpcanvas.SetActive(true);
	}

	public void button_songs()
	{
	start_mode(GameMode.Songs);
			menucanvas.SetActive(false);
	songcanvas.SetActive(true);
	}
	public void button_help_done()
	{
		helpcanvas.SetActive(false);
	}

	public void button_replay()
	{
		learner.replay();
	}

	public void show_score2(string val, float delay)
	{
		score2.SetActive(true);
		var y = score2.GetComponentInChildren<TMP_Text>();
		y.text = val;
		score2_time = Time.time + delay;
	}

	public void hide_score2()
	{
		if ( Time.time < score2_time ) {
			return;
		}
		score2.SetActive(false);
	}

	private string day_path()
	{
		return Application.persistentDataPath + "/scores.dat";
	}

	private string misc_path()
	{
		return Application.persistentDataPath + "/misc.dat";
	}

	// stuff misc in another file

	//
	// Load the per-day datafile, containing score for every day we played and what level in each mode
	// was active at the time
	//
	public List<DayScore> LoadRecords()
	{
		List<DayScore> records = new List<DayScore>();

		// Load the array from file

		scores.Clear();

		// no data file?
		if (!File.Exists(day_path())) {
			return new List<DayScore>();	// old install or new install?
		}

		string[] all = File.ReadAllLines(day_path());

		// One JSON object per line, matching the format written by SaveRecords.
		foreach(String s in all) {
			My.log("Dayscore read string {0}", s);
			DayScore data = JsonUtility.FromJson<DayScore>(s);
			records.Add(data);
		}

		return records;
	}

	private void save_misc()
	{
                string output = JsonUtility.ToJson(misc, true);

		File.WriteAllText(misc_path(), output);
	}

	private void load_misc()
	{
		My.log("Loading {0}", misc_path());

		if (!File.Exists(misc_path())) {
			misc = new Misc();
			return;	// old install or new install?
		}

		string contents = File.ReadAllText(misc_path());

		misc = JsonUtility.FromJson<Misc>(contents);
My.log("levels {0}",misc.level[0],misc.level[1],misc.level[2],misc.level[3]);
		// Only the first four modes are checked; a stored level beyond the mode's level list is
		// reset to 0.
		for (int mode=0; mode<4; mode++) {
			if ( misc.level[mode] >= get_levels((GameMode) mode).Count) {
				misc.level[mode] = 0;	// old save with higher level than we have now
			}
		}
	}

	//
	// Write the per-day score (for each level done, for each mode)
	// 
	public void SaveRecords(List<DayScore> records)
	{
		// convert the list to strings, in JSON format
		StringBuilder x = new StringBuilder();

		foreach(DayScore s in records) {
			string t = JsonUtility.ToJson(s, false);
			x.Append(t);
			x.Append("\n");
		}

		File.WriteAllText(day_path(), x.ToString());
		My.log("Written records to {0} nrecords {1}", day_path(), records.Count);
	}

	// hook up
	public void dropdown_changed()
	{
		set_level(gmode, dropdown.value);
	}
	
	private void update_dropdown_value()
	{
		update_dropdown();
	}

	private string describe_level(GameMode gmode, int level)
	{
		IList<string> ss = get_levels(gmode);
		return ss[level];
	}

	public void update_dropdown()
	{
		// build it every time we need it to make it dynamic
		IList<string> modes = get_levels(gmode);
		// for demo if above allowed level set it down
		if ( get_level(gmode) >= modes.Count) {
			set_level(gmode,0);
		}
		currentmode.text = modes[get_level(gmode)];

		if ( gmode != GameMode.Songs) {
			uptotext.text = String.Format("{0}/{1}", ndone, get_max(gmode));
		} else {
			uptotext.text = String.Format("{0}/{1}", songpart.value+1, songparts.Count);
		}

		bool visible = true;

		int levelno = get_level(gmode);

		int maxlevelno = get_levels(gmode).Count;
		// disable the level up button is we are on the max
		if ( levelno+1 >= maxlevelno) {
			visible = false;
		}

		// no level in songs mode
		if ( gmode == GameMode.Songs) {
			visible = false;
		}

		button_uplevel.gameObject.SetActive(visible);

		visible = true;
		if ( gmode == GameMode.Songs) {
			visible = false;
		}
		button_downlevel.gameObject.SetActive(visible);
		b_next.gameObject.SetActive(visible);

		// repeatlens is indexed by the repeat dropdown, so that dropdown must have at most four
		// options.
		repeat.text = String.Format("{0}/{1}", repeat_count, repeatlens[but_repeat.value]);
		if ( gmode != GameMode.Songs) {
			repeat.text = "";
		}

		fasttitle.text = modes[get_level(gmode)];

		twobutton.text = "Two Semitones";
		// At level 0 of the fast mode the second choice is four semitones, matching but_two
		// accepting a gap of 2 or 4.
		if ( levelno == 0) {
			twobutton.text = "Four Semitones";
		}
	}

	private void split_parts(List<MNote> fullsong)
	{
		List<MNote> one = new List<MNote>();
		songparts.Clear();

		int gapcount = 0;

	        Debug.Assert(songlens.Length == 2,"len1");

		foreach (MNote n in fullsong) {
			one.Add(n);
			if (n.IsOn) {
				gapcount++;
			}

			// A part closes once it holds songlens[but_songlen.value] note-on events, so the
			// dropdown index must stay within songlens (0 or 1).
			if (gapcount >= songlens[but_songlen.value]) {
				songparts.Add(one);
				one = new List<MNote>();
				gapcount = 0;

				// add this one on the begin of the next group too
				one.Add(n);
				if (n.IsOn) {
					gapcount++;
				}
			}
		}
		// notes left over at the end do not make a part of their own
	}

	public void part_change()
	{
		start_mode(gmode);
		update_dropdown();
		delay_seq(SeqState.Start,1.0f);
	}

	private void next_part()
	{
		repeat_count++;
		// With repeat setting 0 this check is never true, so each part is played once; with 2 the
		// part is replayed until repeat_count reaches 2.
		if ( repeat_count < repeatlens[but_repeat.value]) {
			lockout = true;
		show_warning(String.Format("Play it again! {0}/{1}",repeat_count, repeatlens[but_repeat.value]));
			learner.circles_reset();
			// Repeats skip the guessing turn, so the player only listens on the replays.
			learner.skip_song(true);	// skip the guess turn
			part_change();
			delay_seq(SeqState.Start,0.01f);
			return;
		}
		// Moves to the next part while one remains; after the last part the menu is shown.
		if ( songparts.Count > (songpart.value+1)) {
			My.log("next_part: doing next part of song {0} {1} ",songparts.Count, (songpart.value));
			songpart.value += 1 ;
			repeat_count = 0;
			part_change();
			delay_seq(SeqState.Start,1.0f);
			return;
		}
		My.log("next_part: turnning on MENUCANVAS {0} {1} ",songparts.Count, (songpart.value));
		delay_seq(SeqState.WaitOK, 1.0f);
		menucanvas.SetActive(true);
	}
	private void select_part(int p)
	{
	}

	public void picked_song(string song)
	{
		mypicked_song = song;
		songcanvas.SetActive(false);

		My.log("button_pick_done: {0}", song);
		
		// give us the whole song
		//
		// we use saved midi, not the one created at installation because we want to support
		// midi files downloaded by the user
		//
		fullsong = Music.ReadTrack(savedmidi, song);
		
		// and transpose it to be sensible to play
		Music.shift_notes(fullsong);
		// split it into chunks based on the number of notes
		split_parts(fullsong);
		repeat_count=0;

		My.log("split parts done count= {0}",songparts.Count);

		// store in dropdown
		songpart.ClearOptions();

		
		List<string> lp = new List<string>();
	        for (int i=0; i<songparts.Count; i++) {
			string ss = String.Format("Part {0}", i+1);
			lp.Add(ss);
		}
		songpart.AddOptions(lp);

		delay_seq(SeqState.Start, 1.0f);
	}

	public void button_pick_done()
	{
		string song = songs[but_songlist.value];
		picked_song(song);
	}

	public int get_max(GameMode gm)
	{
		// how many times we have to do today to get to the next level
		if (gm == GameMode.Songs) {
			// In Songs mode the number of rounds is taken from the learner rather than a fixed
			// count.
			return learner.curlen();
			}
		if ( gm == GameMode.Fast) {
			return 8;
			}
		if ( gm == GameMode.Seq) {
			return 6;
			}
		return 8;
	}

	public int get_level(GameMode gmode)
	{
		return misc.level[(int) gmode];
	}

	public void set_level(GameMode gmode, int lvl)
	{
		My.log("Saving mode level {0}", lvl);
		misc.level[(int) gmode] = lvl;
		save_misc();
	}

	public GameMode get_gamemode()
	{
		return gmode;
	}

	void Update()
	{
		seq_update();
		player.play_update();

		int t = days_since_epoch();

		// Refreshes the menu scores when the local date changes while the game is running.
		if ( t != currentday) {
			currentday = t;
			update_scores_menu();
		}

		hide_score2();
	}

	public void key_hilight(int k, bool b)
	{
		gk.key_hilight(k,b);
	}

	public void key_unhilight()
	{
		gk.key_unhilight();
	}
	private void show_warning(string txt) {
		warningcanvas.SetActive(true);
		warningtext.text = txt;
		show_until = Time.time + 2.5f;
	}

	private void hide_warning() {
		if ( Time.time < show_until) {
			return;
		}
		warningcanvas.SetActive(false);
	} 

	public void KeyUp(int k)
	{
		am.KeyUp(k);
	}

	public void KeyDown(int k, int vel)
	{
		am.KeyDown(k, vel);
		learner.user_played_note(k);
	}

	public void start_seq()
	{
		start_mode(GameMode.Seq);
		menucanvas.SetActive(false);
	}

	//
	// extended version
	//
	public void start_seq2()
	{
		is_nextlevel = true;
		start_mode(GameMode.Seq);
		menucanvas.SetActive(false);
	}
	public void start_chord()
	{
		start_mode(GameMode.Chord);
		menucanvas.SetActive(false);
	}

	public void start_chordseq()
	{
		start_mode(GameMode.Chordseq);
		menucanvas.SetActive(false);
	}

	private DayScore todays_score()
	{
		DayScore y = new DayScore();
		y.day = days_since_epoch();

		// find the score with a date match - linear search through the list to find todays
		foreach(DayScore x in scores) {
			if ( x.day == y.day) {
				return x;
			}
		}

		return y;
	}

	public void start_menu()
	{
		My.log("Start menu called");
		is_nextlevel = false;
		disable_graph();
		learner.stop();
		delay_seq(SeqState.Idle, 0);
		menucanvas.SetActive(true);
		scorecanvas.SetActive(false);

		update_scores_menu();

	}

	private void update_scores_menu()
	{
		DayScore t = todays_score();

		for (int mode=0; mode<4; mode++) {
			int lvl = get_level((GameMode) mode);
			// Todays score as soon as we come here so its an update
			// after we have done one game
			blevels[mode].text = String.Format("Lvl {0} - {1:0}%", lvl, t.get_score(mode, lvl));
			if ( t.get_score(mode, lvl) == 0) {
				blevels[mode].color = Color.red;
			} else {
				blevels[mode].color = Color.green;
			}
		}
	}

	private int days_since_epoch()
	{
		// Fixed reference date; days are whole days since it in local time, and stored scores are
		// keyed by this number, so changing it would misalign saved days.
		DateTime a = new DateTime(2019,12,27);
		return (DateTime.Now-a).Days;
	}

	private void save_score(float score)
	{
		DayScore y = todays_score();
		y.day = days_since_epoch();
		int level = get_level(gmode);
		My.log("save_scores currently {0} LEVEL {1} {2} GMODE={3}", scores.Count, level, gmode, (int) gmode);
	
		y.set_score((int) gmode, level, score);

		// Counts the rounds finished today per mode.
		y.ndone[(int) gmode]++;

		bool found = false;
		// Copies today's values into the stored entry; todays_score returns that same object when
		// one exists, so this also covers a fresh entry.
		foreach(DayScore d in scores) {
			if ( d.day == y.day ) {
				d.scores0 = y.scores0;
				d.scores1 = y.scores1;
				d.scores2 = y.scores2;
				d.scores3 = y.scores3;
				d.ndone = y.ndone;
				My.log("Updated current day");
				found = true;
				break;
			}
		}

		if ( !found) {
			My.log("Added to scores");
			scores.Add(y);
			My.log("Scores count is now {0}", scores.Count);
		}

		SaveRecords(scores);

	}

	private void translate_score()
	{
		// the per level score is a fraction of 100%
		real_score = total_score / get_max(gmode);

		int total_levels = get_levels(gmode).Count;
		int level = get_level(gmode);

		// Computes a position across all levels, e.g. level 1 of 5 with real_score 0.5 gives 0.2 +
		// 0.2*0.5 = 0.3, scaled to 30; the assignment below then overwrites it with real_score, so
		// the saved score is the plain per-level percentage.
		level_score = (float)level/total_levels + (1.0f/total_levels) * real_score;

		level_score *= 100;
		real_score *= 100;

		level_score = real_score;

		My.log("Real score of {0} converted to {1} totalwas {2} ",real_score, level_score, total_score);
		total_score = 0;
		ndone = 0;
	}

	public void start_single()
	{
		start_mode(GameMode.Single);
		menucanvas.SetActive(false);
	}

	public List<MNote> get_part()
	{
		if ( songparts.Count == 0) {
			return new List<MNote>();
			}
		return songparts[songpart.value];
	}

	private void seq_update()
	{
		int max_learn = get_max(gmode);

		hide_warning();

		// Each state waits until the time set by delay_seq before it runs.
		if ( Time.time < starttime ) 
			return;

		switch(state) {
		case SeqState.Start:
			hide_score2();
			if ( learner != null) {
				learner.LearnNext();
			}
			state = SeqState.Guessing;
			break;

		case SeqState.LearnDone:
			My.log("seq: Learndone");
			if ( gmode == GameMode.Songs) {
				play_effect(SoundClips.Finished, 1.0f);
				next_part();
				break;
			}

			learner.show_score();

			if ( learner.game_over ) {
				play_effect(SoundClips.Failed, 1.0f);
			}
			else {
				play_effect(SoundClips.Finished, 1.0f);
			}

			
			delay_seq(SeqState.LearnDone2, 1.0f );
			break;

		case SeqState.LearnDone2:
			ndone++;
			update_dropdown();
			fastyes.gameObject.SetActive(false);
			fastno.gameObject.SetActive(false);
			hide_score2();

			total_score += learner.get_score();

			// enough done to do scoring
			if ( ndone >= max_learn || learner.game_over) {
			is_nextlevel = false;
				translate_score();	// total_score -> real_score + 0-100
				// fast is special rule per game
				if ( gmode == GameMode.Fast) {
					// Fast mode uses the share of right answers instead, e.g. 6 of 8 gives 75;
					// fast_n is never 0 here only if at least one answer was given.
					level_score = 100*fast_total/fast_n;
				}
				//
				My.log("done so saving data for this test {0}", level_score);
				save_score(level_score);
				show_score(level_score, level_score);
				delay_seq(SeqState.WaitOK,0);
				// wait for user to see the score
			} else {	// no enough done today - lets do another one
				delay_seq(SeqState.Start,1.6f);
			}
			break;

		case SeqState.WaitWarn:
			hide_warning();
			delay_seq(SeqState.Start,1.6f);
			break;

		case SeqState.WaitOK:
			is_nextlevel = false;
			break;

		case SeqState.Idle:
			break;

		case SeqState.Guessing:
			break;
			
		case SeqState.GraphOK:
			break;

		case SeqState.GraphWait:
			break;

		case SeqState.FastStart:
			break;
		}
	}

	//
	// front OK button has been pressed
	// Ok we have seen the graph, move to the menu page
	//
	public void button_graph_ok()
	{
		start_menu();
	}

	public void button_score_ok()
	{
		My.log("button_score_ok, doing graph now");

		scorecanvas.SetActive(false);
		state = SeqState.GraphWait;
		setup_graph(gmode);
	}

	public void play_effect(SoundClips fname, float vol)
	{
		am.PlayClip(fname, vol);
	}


	//
	// called externally
	//
	public void start_mode(GameMode m)
	{
		but_songlen.gameObject.SetActive(false);
		but_repeat.gameObject.SetActive(false);
    	            gmode = m;
		        ndone = 0;
		        learner.wrongtot = 0;
		        show_first = true;
			total_score = 0;


		// Perfect pitch does not highlight the first note; every other mode does.
		if ( gmode == GameMode.Single) {
			show_first = false;
		}

		if ( gmode == GameMode.Songs) {
			but_songlen.gameObject.SetActive(true);
			but_repeat.gameObject.SetActive(true);
		}

		update_dropdown();

		// The first time each mode is entered its tip is shown and the round starts only after the
		// tip is closed.
		if ( misc.tip_shown[(int) get_gamemode()] == false) {
			misc.tip_shown[(int) get_gamemode()] = true;
			save_misc();
			button_tip_open();
			startonok = true;
		} else {
			// Songs mode waits for a song to be picked before any round starts.
			if ( gmode == GameMode.Songs) {
				return;
				}
			My.log("start_mode: starting {0} level is {1} ", m, get_level(m));
			delay_seq(SeqState.Start,1.0f);
		}
	}

	//
	// NEXT button has been pressed, skip it
	//
	public void button_next()
	{
		learner.button_next();
	}

	public void delay_seq(SeqState ss, float delay)
	{
		starttime = Time.time + delay;
		state = ss;
	}

	public void update_circles(List<MNote> list)
	{
		if ( gmode == GameMode.Chordseq && list.Count > 3) {
			List<MNote> modified = new List<MNote>();
			// Chord sequence mode shows only elements 0 and 3 of the list as circles; the list that
			// stop() has emptied clears them as in the other modes.
			modified.Add(list[0]);
			modified.Add(list[3]);
			My.log("update_circles with fixed list {0} {1}", list[0].Played, list[3].Played);
			list = modified;
		} else {
			Debug.Log("Update circles with normal list");
		}
	
		gc.Generate(list);
	}

	public void songlist_change()
	{
	}

	public void generate_lives(int nlives, int nused)
	{
		gc.generate_guesses(nlives, nused);
	}

        private static List<string> get_levels(GameMode g)
        {
                List<string> l = new List<string>();
                switch(g) {
		case GameMode.Single:
	                l.Add("Perfect Pitch Practice");
			break;
                case GameMode.Seq:
                        l.Add("Seq: 1 semitone gap");
                        l.Add("Seq: 2 semitone gaps");
                        l.Add("Seq: 1-2 semitones");
                        l.Add("Seq: 1-3 semitones");
                        l.Add("Seq: 1-4 semitones");
			break;
                case GameMode.Chord:
                        l.Add("Chords: Major");
                        l.Add("Chords: Minor");
                        l.Add("Chords: 7th");
			break;
		case GameMode.Chordseq:
			l.Add("Chord Seq: 2 Chords");
			break;

		case GameMode.Songs:
			l.Add("Songs");
			break;

		case GameMode.Fast:
			l.Add("1 or 4 semitones (major 3rd)");
			l.Add("1 or 2 semitones (tone)");
			break;
		}

		return l;
	}

	public void start_fast()
	{
		fastscore.text = "";
		fastupto.text = "";
		lastgap = 0;
		fast_n = 0;
		fast_total = 0;
		menucanvas.SetActive(false);
		fastcanvas.SetActive(true);
		start_mode(GameMode.Fast);
	return;
	}

	public void but_one()
	{
		int x = 1;

		// they have to press next to turn this on
		if ( learner.savegap == 0 ) {
			return;
			}

		if ( learner.savegap != 1) {
			x = -1;
			}
		fast_score(x);
		lastgap = learner.savegap;
	}

	public void but_two()
	{
		int x = 1;

		// they have to press next to turn this on
		if ( learner.savegap == 0 ) {
			return;
			}

		// The second button is right for a gap of 2 or 4, covering both fast levels.
		if ( learner.savegap != 2 && learner.savegap != 4) {
			x = -1;
			}
		fast_score(x);
		lastgap = learner.savegap;
	}

	/// update score, play sound etc
	private void fast_score(int x)
	{
		if ( x == 1 ) {
			play_effect(SoundClips.Gotnote, 0.2f);
		}
		else {
			play_effect(SoundClips.Badnote, 1.0f);
		}

		if ( x == 1)	{
		// Only right answers add to fast_total; wrong ones only raise fast_n, so the score is
		// right answers over answers.
		fast_total += x;	// so each success gets +1
		}
		fast_n++;

		if ( x == 1) {
			fastyes.gameObject.SetActive(true);
		} else {
			fastno.gameObject.SetActive(true);
		}

		fastscore.text = String.Format("Score {0}/{1} {2:0.0}%", fast_total, fast_n, 100.0f*fast_total/fast_n);
		fastupto.text = String.Format("{0}/{1}", fast_n, 8);

		// save
		learner.savegap = 0;

		learner.force_score = fast_total/fast_n;
		learner.learn_success(x==1);
	}

	public void change_songlen()
	{
		PlayerPrefs.SetInt("partlen", but_songlen.value);
		PlayerPrefs.Save();

		picked_song(mypicked_song);
		update_dropdown();
	}

	public void change_repeat()
	{
		// repeat changed
		PlayerPrefs.SetInt("repeat", but_repeat.value);
		PlayerPrefs.Save();
		update_dropdown();
	}

	public void fast_done()
	{
		fastcanvas.SetActive(false);
		start_menu();
	}

}
