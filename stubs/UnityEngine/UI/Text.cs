// Stand-in for UnityEngine.UI.Text: only the members this project calls. It holds its values.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
    }
}
