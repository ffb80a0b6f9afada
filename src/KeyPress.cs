/*
 * Links one on-screen key to the game: pressing and releasing send its key number, with a fixed
 * velocity of 100, to the GameLogic found in Start, and set_hilight swaps the button's sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class KeyPress : MonoBehaviour
{
    GameLogic gl;
    public int key;
    public bool issharp;
    public Sprite keyimage;
    public Sprite keyimageon;
    Button button;

    // Start is called before the first frame update
    void Start()
    {
       gl = (GameLogic) FindObjectOfType(typeof(GameLogic));
         button = GetComponent<Button>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }



    public void set_hilight(bool x)
    {
        if (x)
            button.GetComponent<Image>().sprite = keyimageon;
        else
            button.GetComponent<Image>().sprite = keyimage;
    }

    
    public void key_pressed()
    {
    }

    public void key_down()
    {
        gl.KeyDown(key,100) ;
    }
    public void key_up()
    {
        gl.KeyUp(key) ;
    }
}
