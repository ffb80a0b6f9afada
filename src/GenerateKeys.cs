/*
 * Builds an on-screen piano keyboard when the scene starts and later lights keys up on request.
 * Start makes two passes over the same 33 key numbers: one lays out labelled white keys left to
 * right, and the other places black keys between them. Every key's KeyPress gets its number, so
 * the key can report presses and key_hilight can find it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

using TMPro;

public class GenerateKeys : MonoBehaviour
{
    private List<KeyPress> keys = new List<KeyPress>();
    static bool[] issharp = { false, true, false, true, false, false, true, false, true, false, true, false };
    static string[] keyletter = { "C", "C", "D", "D", "E", "F", "G", "G", "A", "A", "B", "B" };

    // Use this for initialization
    void Start()
    {
        float xpos = -50;
        int maxkey = 32;
        float scale = 0.9f;

        Object blackkey = Resources.Load("Prefabs/BlackKey");
        Object whitekey = Resources.Load("Prefabs/WhiteKey");

        // i runs from -1 to 31, giving key numbers 47 to 79, and adding 12 before the modulo maps
        // i = -1 to index 11, a white key.
        for (int i = -1; i < maxkey; i++)
        {
            int yoffset = 0;
            int xoffset = 0;

            if (issharp[(i + 12) % 12] == false)
            {
                // Each white key moves 45 units right, so i = -1 lands at -5, C (i = 0) at 40 and
                // D at 85.
                xpos += 50 * scale;
                GameObject key = Instantiate(whitekey) as GameObject;

                key.transform.SetParent(transform);
                key.transform.localScale = new Vector3(1 * scale, 1, 1);
                key.transform.SetLocalPositionAndRotation(new Vector3(xpos + xoffset, yoffset, 0), Quaternion.identity);


                KeyPress kp = key.transform.GetComponent<KeyPress>();
                kp.key = i + 48;

                TMP_Text xtxt = key.GetComponentInChildren<TMP_Text>();
                // The C# % operator can return a negative remainder, so -1 is wrapped to 11 to get
                // the B label.
                int remainder = i % 12;
                if (remainder < 0)
                    remainder = remainder + 12;
                xtxt.text = keyletter[remainder];
                keys.Add(kp);
            }
        }

        // This pass walks the same white-key steps but trails the white row by 17.5, so with the
        // 45 offset C# sits at 67.5, between C at 40 and D at 85.
        xpos = -75 * scale;

        for (int i = -1; i < maxkey; i++)
        {
            int yoffset = 0;
            float xoffset = 0;
            GameObject key;

            if (issharp[(i + 12) % 12])
            {
                xoffset = 50 * scale;
                yoffset = 90 ;
                key = Instantiate(blackkey) as GameObject;
            }
            else
            {
                xpos += 50 * scale;
                continue;
            }

            RectTransform tx = (RectTransform)key.transform;

            float rr = tx.rect.width;

            xoffset -= (int)scale * rr / 2;
            key.transform.parent = transform;
            key.transform.localScale = new Vector3(1 * scale, 1, 1);

            key.transform.SetLocalPositionAndRotation(new Vector3(xpos + xoffset, yoffset, 0), Quaternion.identity);
            KeyPress kp = key.transform.GetComponent<KeyPress>();
            kp.key = i + 48;
            kp.issharp = true;
            keys.Add(kp);
        }
    }

    public void key_hilight(int key, bool b)
    {
        foreach (KeyPress kp in keys)
        {
            if (kp.key == key)
            {
                kp.set_hilight(b);
            }
        }
    }
    public void key_unhilight()
    {
        foreach (KeyPress kp in keys)
        {
            kp.set_hilight(false);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

}
