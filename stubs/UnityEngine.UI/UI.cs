// Stand-in for the Unity engine's UI: with no screen here, each change of a Text's text is
// written to standard output with its object's name.
using System;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        string value = "";

        public int fontSize = 14;

        public string text
        {
            get { return value; }
            set
            {
                if (value == this.value) return;
                this.value = value;
                Console.WriteLine(name + ": " + value);
            }
        }
    }

    public class Image : Graphic
    {
    }

    public class Toggle : MonoBehaviour
    {
        public bool isOn;
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }

    public class Button : MonoBehaviour
    {
    }
}
