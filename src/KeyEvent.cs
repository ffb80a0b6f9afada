using UnityEngine;
using TMPro;

/// <summary>
/// Shifts the key label 2 right and 2 down while the key is held, then puts it back.
/// </summary>
public class KeyEvent : MonoBehaviour
{
    Vector3 waspos;
    public TMP_Text label;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void key_down()
    {
        // The position is saved on press so release can restore it exactly. Release without a
        // press restores whatever was last saved.
        waspos = label.transform.localPosition;
        label.transform.SetLocalPositionAndRotation( new Vector3(waspos.x + 2, waspos.y - 2, waspos.z) , Quaternion.identity) ; 

    }

    public void key_up()
    {
        label.transform.SetLocalPositionAndRotation(waspos, Quaternion.identity);
    }



}
