// Stand-in for the Spine runtime's AtlasPage (namespace Spine): the page of a texture atlas that
// Spine.TextureLoader (src/Spine/SpineTypes.cs) loads; nothing of it is called, it only has to exist.
namespace Spine
{
    public class AtlasPage
    {
    }
}
