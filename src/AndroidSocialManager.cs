/*
 * Shares a screenshot through MobileNative, labeled with the current local time.
 */
using UnityEngine;
using System;

public class AndroidSocialManager : MonoBehaviour {

	public void Share() {
        MobileNative.ShareScreenshot("Screenshot @" + DateTime.Now);
    }
}
