// Stand-in for Unity's UI text (UnityEngine.UI.Text): holds the shown string and its color.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }
}
