/*
 * Manages a locally saved list of users. The first time an unknown id becomes current, it creates
 * an entry for it, and it saves after switching users or merging remote data.
 */
using UnityEngine;

public class ExpoUserManager : Data.LocalDataManager<MultipleUsers>
{
    public User getLastUsedUser { get { return currentData.getLastUser(); } }

    public User currentUser { get { return currentData.getUserById(currentUserId); } }

    public override void changeCurrentuser(string newUserId)
    {
        // Switching to the already current id returns early, so nothing is created or saved.
        if (currentUserId == newUserId)
        {
            return;
        }

        //user never played before, create new USER
        if (currentData.getUserById(newUserId) == null)
        {
            User newUser = new User(newUserId);
            currentData.users.Add(newUser);
        }



        base.changeCurrentuser(newUserId);
        saveLocalData(false);
    }

    public void mergeCurrentUserWithRemote(User remote)
    {
        // Merges into the entry looked up by currentUserId, then persists locally.
        currentUser.compareAndUpdate(remote, false);

        saveLocalData(false);
    }


    public void updateCurrentUserAssets()
    {   
    }
}
