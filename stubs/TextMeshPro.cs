// Stand-in for the TextMeshPro package: a label's text and alpha, and an input field's text.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text = string.Empty;
        public float alpha = 1f;
    }

    public class TMP_InputField : MonoBehaviour
    {
        public string text = string.Empty;
    }
}
