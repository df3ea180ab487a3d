// Stand-in for UnityEngine.Canvas and CanvasGroup: only the members this project calls. They hold
// values and draw nothing.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public string sortingLayerName { get; set; } = "Default";
        public Camera worldCamera { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}
