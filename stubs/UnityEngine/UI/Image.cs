// Stand-in for UnityEngine.UI.Image: only the members this project calls. It holds its values.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }

        // Sizes the image to its sprite's pixels in Unity; the stand-in has no pixels, so it does nothing.
        public void SetNativeSize()
        {
        }
    }
}
