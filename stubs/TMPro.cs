// Stand-in for TextMeshPro (TMPro): text components that hold the text they show.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : Behaviour { public string text = ""; }

    public class TextMeshPro : TMP_Text { }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Behaviour { public string text = ""; }
}
