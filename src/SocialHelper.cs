/*
 * Posts to Facebook or Twitter are not made: each method only logs an error and ignores its
 * handle, callback names and message.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public static class SocialHelper
{
    /// <summary>
    /// No callback is made from here, so the sent and fail callback names are never triggered.
    /// </summary>
    public static void PostToFacebook(GCHandle obj, string onFacebookSent, string onFacebookFail, string message)
    {
        Debug.LogError("Social features not implemented: PostToFacebook");
    }

    public static void PostToFacebook2(GCHandle obj, string onFacebookSent, string onFacebookFail, string message)
    {
        Debug.LogError("Social features not implemented: PostToFacebook2");
    }

    public static void PostToTwitter(GCHandle obj, string onTwitterSent, string onTwitterFail, string message)
    {
        Debug.LogError("Social features not implemented: PostToTwitter");
    }
}
