/*
 * Draws two rows of prefab markers under this object. Generate shows one circle per note in a
 * list, green once the note is marked played and white otherwise. generate_guesses shows a row of
 * life icons, with the used ones drawn as bad. Start must run first, because both methods clone
 * the prefabs it loads and Generate reads the RectTransform it caches. Each call destroys the
 * markers it made the previous time before building its row again.
 */
using System.Collections.Generic;
using UnityEngine;


public class GenerateCircles : MonoBehaviour
{
    /// <summary>
    /// Prefab templates loaded once in Start and cloned for every marker.
    /// </summary>
    private Object ron, roff, lifeon, lifeoff;
    /// <summary>
    /// Markers currently on screen, kept so the next call can destroy them.
    /// </summary>
    private List<GameObject> circles = new List<GameObject>();
    private List<GameObject> lives = new List<GameObject>();
    private Camera cam;
    private Vector3 bottomleft;
    private RectTransform objectRectTransform;
    static bool[] issharp = { false, true, false, true, false, false, true, false, true, false, true, false };

    // Use this for initialization
    void Start()
    {
        cam = this.GetComponent<Camera>();
        ron = Resources.Load("Prefabs/CircleGreen");
        roff = Resources.Load("Prefabs/CircleWhite");
        lifeon = Resources.Load("Prefabs/LifeOK");
        lifeoff = Resources.Load("Prefabs/LifeBad");

        Vector3 screenPoint = new Vector3(0, 0, 10); //z is the distance of camera to the place you want to position your gameobject
        bottomleft = Camera.main.ScreenToWorldPoint(screenPoint);
        objectRectTransform = gameObject.GetComponent<RectTransform>();
    }

    public void Generate(List<MNote> list )
    {
        float yspot;
        float curpos;
        float scale = 0.3f;

        yspot = 264 * transform.localScale.y ;
        // The row starts 180 units left of the rect's centre and is scaled like the parent, so
        // with a width of 800 and unit scale curpos begins at 220.
        curpos = objectRectTransform.rect.width / 2 - 180;
        curpos *= transform.localScale.x;
        My.log("generate: width is {0}", objectRectTransform.rect.width);

        foreach (GameObject circle in circles)
        {
            Destroy(circle);
        }
        circles.Clear();
        foreach (MNote m in list)
        {
            // The step is added before each circle is placed, so the first circle already sits one
            // step in: 273, then 326 and so on in the example above.
            curpos += 53 * transform.localScale.x;

            GameObject circle;
            if (m.Played)
            {
                circle = Instantiate(ron) as GameObject;
            }
            else
            {
                circle = Instantiate(roff) as GameObject;
            }

            circle.transform.SetParent(transform);
            circle.transform.localScale = new Vector3(1 * scale, 1 * scale, 1);

            Vector3 mm = new Vector3(curpos, yspot, 0);
            circle.transform.SetPositionAndRotation(mm, Quaternion.identity);
            circles.Add(circle);


        }
    }


    public void generate_guesses(int tot, int used)
    {
        float curpos = 20;

        float yspot = 214 * transform.localScale.y;
        float scale = 0.3f;

        curpos += 25 * transform.localScale.x;

        int i;
        foreach (GameObject life in lives)
        {
            Destroy(life);
        }
        lives.Clear();

        for (i = 0; i < tot; i++)
        {
            curpos += 25 * transform.localScale.x;

            GameObject life;
            // The first used lives are shown as lost, so with tot 9 and used 2, icons 0 and 1 are
            // LifeBad and the other seven are LifeOK.
            if (i < used)
            {
                life = Instantiate(lifeoff) as GameObject;
            }
            else
            {
                life = Instantiate(lifeon) as GameObject;
            }
            life.transform.SetParent(transform);
            life.transform.localScale = new Vector3(1 * scale, 1 * scale, 1);

            Vector3 mm = new Vector3(curpos, yspot, 0);
            life.transform.SetPositionAndRotation(mm, Quaternion.identity);

            lives.Add(life);

        }
    }

    private void Update()
    {
    }
}
