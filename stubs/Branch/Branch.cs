// Stand-in for the Branch deep-linking SDK (global Branch, BranchUniversalObject,
// BranchLinkProperties): only the members this project calls. No link service: a session always
// starts with no link (empty metadata and control params, no error).
using System.Collections.Generic;

public delegate void BranchCallbackWithBranchUniversalObject(BranchUniversalObject universalObject, BranchLinkProperties linkProperties, string error);

public class BranchUniversalObject
{
    public Dictionary<string, string> metadata = new Dictionary<string, string>();
}

public class BranchLinkProperties
{
    public Dictionary<string, string> controlParams = new Dictionary<string, string>();
}

public class Branch
{
    /// <summary>Calls back at once with the empty link and a null error.</summary>
    public static void initSession(BranchCallbackWithBranchUniversalObject callback)
    {
        callback(new BranchUniversalObject(), new BranchLinkProperties(), null);
    }
}
