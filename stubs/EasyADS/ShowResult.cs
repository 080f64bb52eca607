// Stand-in for Unity Ads' ShowResult (the outcome of a video ad).
namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }
}
