// Stand-in for Unity Ads: plays nothing and answers at once with Finished, or with the
// ShowResult named in the environment variable UNITY_ADS_RESULT (Finished, Skipped, Failed).
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static void Show(string placementId, ShowOptions showOptions)
        {
            string result = Environment.GetEnvironmentVariable("UNITY_ADS_RESULT");
            showOptions.resultCallback(string.IsNullOrEmpty(result) ? ShowResult.Finished : Enum.Parse<ShowResult>(result));
        }
    }
}
