// Stand-in for the Firebase SDK's app (namespace Firebase): only the members this project calls.
// There are no native parts to check: every dependency is available.
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableOther
    }

    public class FirebaseApp
    {
        public static DependencyStatus CheckDependencies()
        {
            return DependencyStatus.Available;
        }

        public static Task<DependencyStatus> FixDependenciesAsync()
        {
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}
