// Stand-in for TextMesh Pro (TMPro), Unity's text package: a text and a dropdown that hold what
// they show.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text = "";
        public Color color;
    }

    public class TMP_Dropdown : MonoBehaviour
    {
        public class OptionData
        {
            public string text;
        }

        int selected;

        // as the real one does, the value stays within the options
        public int value
        {
            get { return selected; }
            set { selected = options.Count == 0 ? value : System.Math.Clamp(value, 0, options.Count - 1); }
        }
        public List<OptionData> options = new List<OptionData>();

        public void AddOptions(List<string> names)
        {
            options.AddRange(names.Select(n => new OptionData { text = n }));
        }

        // as the real one does, clearing the options also sets value to 0
        public void ClearOptions()
        {
            options.Clear();
            value = 0;
        }
    }
}
