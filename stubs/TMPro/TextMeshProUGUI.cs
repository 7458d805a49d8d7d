// Stand-in for the engine's text component, not the library: a text that prints when it is set.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Component
    {
        private string shown;

        public string text
        {
            get => shown;
            set
            {
                shown = value;
                Debug.Log(gameObject.name + ": " + value);
            }
        }
    }
}
