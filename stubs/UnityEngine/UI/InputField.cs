// Stand-in for UnityEngine.UI.InputField: only the members this project calls. It holds its text.
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public string text { get; set; } = "";
        public Text textComponent { get; set; }
    }
}
