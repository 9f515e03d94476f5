/*
 * Both prompts do nothing and never call their callback, and HavePublishActions always returns
 * false.
 */
using UnityEngine;
using System;

public class FBPermissions : MonoBehaviour
{
    public static void PromptForLogin(Action callback = null)
    {
    }

    public static void PromptForPublish(Action callback = null)
    {
    }

    public static bool HavePublishActions
    {
        get { return false; }
        private set { }
    }
}
