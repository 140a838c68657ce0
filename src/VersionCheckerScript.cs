/*
 * Downloads a version file once at Start, then compares Application.version with its latest and
 * lowest entries through Check, Parse and Compare. The outcome goes into state and stays
 * CVR_FAILED whenever the check does not complete. Instance points at the last checker to wake and
 * is cleared when that checker is destroyed.
 */
using System.Collections;
using UnityEngine;

namespace ERS
{
    /// <summary>
    /// Checks at start whether this build is the latest or still supported, against the version
    /// file at url: a line "latest=X" and a line "lowest=Y".
    /// </summary>
    public class VersionCheckerScript : MonoBehaviour
    {
        public enum CheckVersionResult
        {
            CVR_IS_LATEST,
            CVR_IS_NOT_LATEST,
            CVR_IS_DEPRECATED,
            CVR_FAILED
        }

        /// <summary>
        /// Each Awake overwrites it, so with several checkers the last one woken wins.
        /// </summary>
        public static VersionCheckerScript Instance { get; private set; }

        [SerializeField]
        private string url;

        /// <summary>
        /// CVR_FAILED until the check succeeds.
        /// </summary>
        public CheckVersionResult state { get; private set; }

        private void Awake()
        {
            Instance = this;
            state = CheckVersionResult.CVR_FAILED;
        }

        private void OnDestroy()
        {
            if (Instance == this)
                Instance = null;
        }

        private IEnumerator Start()
        {
            if (string.IsNullOrEmpty(url))
            {
                Debug.LogWarning("VersionCheckerScript: no version file set");
                yield break;
            }

            // Yielding the WWW suspends the coroutine until the download ends, with success or
            // error.
            var www = new WWW(url);
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogWarning("VersionCheckerScript: " + www.error);
                yield break;
            }

            state = Check(Application.version, www.text);
            Debug.Log("VersionCheckerScript: " + Application.version + " is " + state);
        }

        /// <summary>
        /// Below lowest: deprecated; below latest: not latest; else latest. Versions compare
        /// number by number, a missing number counting as 0 ("1.0" equals "1.0.0", "1.10" is above
        /// "1.9"). A file without both versions fails.
        /// </summary>
        public static CheckVersionResult Check(string version, string versionFile)
        {
            string latest = null;
            string lowest = null;
            // Trim strips a trailing "\r", so files with Windows line endings also work. Lines
            // with no '=' or more than one are skipped, and a later duplicate key overwrites an
            // earlier one.
            foreach (string line in versionFile.Split('\n'))
            {
                string[] pair = line.Split('=');
                if (pair.Length != 2)
                    continue;
                if (pair[0].Trim() == "latest")
                    latest = pair[1].Trim();
                else if (pair[0].Trim() == "lowest")
                    lowest = pair[1].Trim();
            }

            int[] current = Parse(version);
            int[] latestParts = Parse(latest);
            int[] lowestParts = Parse(lowest);
            // Any unparsable version fails, for example "1.2b" or an empty lowest.
            if (current == null || latestParts == null || lowestParts == null)
                return CheckVersionResult.CVR_FAILED;

            // Lowest is tested first, so a build below both is deprecated. With lowest 1.3 and
            // latest 2.0, 1.2 is deprecated, 1.5 is not latest, and 2.0.0 or 2.1 is latest.
            if (Compare(current, lowestParts) < 0)
                return CheckVersionResult.CVR_IS_DEPRECATED;
            if (Compare(current, latestParts) < 0)
                return CheckVersionResult.CVR_IS_NOT_LATEST;
            return CheckVersionResult.CVR_IS_LATEST;
        }

        private static int[] Parse(string version)
        {
            if (string.IsNullOrEmpty(version))
                return null;
            string[] parts = version.Split('.');
            int[] numbers = new int[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                // An empty part, as in "1..2", or a negative number makes the whole version null.
                if (!int.TryParse(parts[i], out numbers[i]) || numbers[i] < 0)
                    return null;
            }
            return numbers;
        }

        private static int Compare(int[] a, int[] b)
        {
            // The shorter array is padded with zeros: [1, 10] against [1, 9] returns 1 at index 1.
            for (int i = 0; i < Mathf.Max(a.Length, b.Length); i++)
            {
                int x = i < a.Length ? a[i] : 0;
                int y = i < b.Length ? b[i] : 0;
                if (x != y)
                    return x < y ? -1 : 1;
            }
            return 0;
        }
    }
}
