/*
 * Gives the SDK version as a fixed static Build string.
 */
using UnityEngine;

namespace AudienceNetwork {
    public class SdkVersion {
        public static string Build {
            get {
                return "4.14.0";
            }
        }
    }
}
