// Stand-in for UnityEngine.QualitySettings: only the members this project calls. It holds values.
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }
}
