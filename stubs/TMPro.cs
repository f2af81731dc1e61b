// Stand-in for TextMesh Pro's UI label: a text that reports its changes to the screen.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        string _text = "";

        public string text
        {
            get { return _text; }
            set
            {
                if (_text == value) return;
                _text = value;
                Engine.Report(this, name + ": " + value);
            }
        }
    }
}
