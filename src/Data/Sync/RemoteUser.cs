/*
 * Holds a remote user's ids and a flag marking it newly created.
 */
using UnityEngine;

namespace Data.Sync
{
    public class RemoteUser
    {
        public string facebookId;

        public string customId;

        public string id;

        public bool newlyCreated;
    }
}
