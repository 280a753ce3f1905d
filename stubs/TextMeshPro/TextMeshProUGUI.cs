// Stand-in for TextMesh Pro: a UI label holding its text.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text { get; set; }
    }
}
