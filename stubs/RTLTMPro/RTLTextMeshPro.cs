// Stand-in for RTLTMPro's right-to-left text (RTLTMPro.RTLTextMeshPro): a TextMeshProUGUI with the
// shaping settings scripts set (Farsi, FixTags, PreserveNumbers). Shaping and reversing glyphs is
// rendering, so the text reads back as it was set.
using UnityEngine;
using TMPro;

namespace RTLTMPro
{
    public class RTLTextMeshPro : TextMeshProUGUI
    {
        [SerializeField] protected bool farsi = true;
        [SerializeField] protected bool fixTags = true;
        [SerializeField] protected bool preserveNumbers;

        public bool Farsi { get => farsi; set => farsi = value; }
        public bool FixTags { get => fixTags; set => fixTags = value; }
        public bool PreserveNumbers { get => preserveNumbers; set => preserveNumbers = value; }
    }
}
