/*
 * Receives the Java ImpressionListener callback from the Android ads bridge and raises the
 * NativeAd's NativeAdWillLogImpression event, queued to run on the main thread.
 */
using UnityEngine;
using AudienceNetwork;

namespace AudienceNetwork {
    internal class NativeAdBridgeImpressionListenerProxy : AndroidJavaProxy {
        NativeAd nativeAd;
        AndroidJavaObject bridgedNativeAd;

        public NativeAdBridgeImpressionListenerProxy(NativeAd nativeAd, AndroidJavaObject bridgedNativeAd) : base("com.facebook.ads.ImpressionListener") {
            this.nativeAd = nativeAd;
            this.bridgedNativeAd = bridgedNativeAd;
        }

        /// <summary>
        /// AndroidJavaProxy dispatches by method name, so this name must match the Java interface
        /// method.
        /// </summary>
        void onLoggingImpression (AndroidJavaObject ad) {
            nativeAd.executeOnMainThread(() => {
                // The subscriber check runs inside the queued action, when it executes.
                if (nativeAd.NativeAdWillLogImpression != null) {
                    nativeAd.NativeAdWillLogImpression();
                }
            });
        }
    }
}
