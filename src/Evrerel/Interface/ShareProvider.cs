/*
 * Static hooks that let other code supply the cameras for screenshots and the link for share
 * messages. When no hook is set, the getters return null and an empty string.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Evrerel.Interface {

    public static class ShareProvider
    {
        public delegate List<Camera> GetScreenshotCamerasDelegate();
        public delegate string GetSharingMessageLinkDelegate();

        public static GetScreenshotCamerasDelegate GetScreenshotCamerasImpl{get;set;}
        public static GetSharingMessageLinkDelegate GetSharingMessageLinkImpl{get;set;}

        public static List<Camera> GetScreenshotCameras()
        {
            if(GetScreenshotCamerasImpl!=null)
                return GetScreenshotCamerasImpl();

            return null;
        }

        public static string GetSharingMessageLink()
        {
            if (GetSharingMessageLinkImpl != null)
                return GetSharingMessageLinkImpl();

            return string.Empty;
        }

    }
}
