/*
 * Connects a login provider to a remote server. Awake subscribes to both components' events. A
 * successful login cancels pending server requests and asks the server for the user matching the
 * logged-in id; the received user is kept until logout clears it. The data callbacks and offline
 * login are empty virtual hooks for subclasses. A failed data fetch can log out before raising the
 * failure event.
 */
using UnityEngine;

namespace Data.Sync
{
    public class SingleServiceSyncManager<T> : Manager<T> where T : Manager
    {
        public LoginProvider loginProvider;

        public Remote.ServerProvider server;

        public System.Action OnDataRetrieved;

        public System.Action OnDataRetrievedFailure;

        public System.Action OnLoginFailure;

        public System.Action OnServerOutOfReach;

        [HideInInspector]
        public bool isGettingData;

        public bool autoLogoutAfterGetDataFailed = true;

        public string userId
        {
            get
            {
                // Gives an empty string rather than the provider's id whenever the provider
                // reports it is not logged in.
                return loginProvider.isLoggedIn ? loginProvider.userId : string.Empty;
            }
        }

        protected RemoteUser currentUser = null;

        #region Monobehaviour functions

        override protected void Awake()
        {
            base.Awake();
            // All handlers are attached only here, so both loginProvider and server must be
            // assigned before Awake runs.
            loginProvider.OnLoginSuccessfull += OnLoginComplete;
            loginProvider.OnLogoutSuccessfull += OnLogout;
            loginProvider.OnLoginFail += OnLoginFail;
            loginProvider.OnServerOutOfReach += OnLoginServerOutOfReach;

            server.OnUserReceived += OnUserReceived;
            server.OnDataReceived += OnDataReceived;
            server.OnDataUpdated += OnDataUpdated;
            server.OnGetDataFailed += OnGetDataFailed;
        }

        #endregion

        #region LoginLogout
        public void login()
        {
            loginProvider.login();
        }

        public void login(string username, string password)
        {
            loginProvider.login(username, password);
        }

        public void logout()
        {
            // Server requests are stopped before the provider logs out, so work for the old
            // session is dropped first.
            server.stopAndRemoveCurrentRequests();
            loginProvider.logout();
        }

        protected void OnLoginComplete(string message)
        {
            // Clears requests left over from an earlier session, then requests the user for the
            // provider's current id.
            server.stopAndRemoveCurrentRequests();

            server.getUniqueUser(userId, string.Empty);
        }

        protected void OnLogout(string message)
        {
            afterLogout();
        }

        protected void OnLoginFail(string message)
        {
            if (OnLoginFailure != null)
            {
                OnLoginFailure(); ;
            }
        }

        protected void OnLoginServerOutOfReach(string message)
        {
            // When offline login is allowed, no failure is raised and the subclass hook decides
            // what happens.
            if (!loginProvider.allowOfflineLogin)
            {
                if (OnLoginFailure != null)
                {
                    OnLoginFailure();
                }
            }
            else
            {
                doOfflineLogin();
            }
        }


        virtual protected void doOfflineLogin()
        {

        }

        virtual protected void afterLogout()
        {
            // Drops the cached remote user so a later login starts without the previous account's
            // record.
            currentUser = null;
        }
        #endregion

        #region DataFromServer

        virtual protected void OnUserReceived(RemoteUser user)
        {
            currentUser = user;
        }

        virtual protected void OnDataReceived(string fullData)
        {

        }

        virtual protected void OnDataUpdated(string updatedData)
        {

        }


        virtual protected void OnGetDataFailed()
        {
            // The flag is reset first. With autoLogoutAfterGetDataFailed at its default of true,
            // logout runs before OnDataRetrievedFailure listeners are called.
            isGettingData = false;

            if (autoLogoutAfterGetDataFailed)
            {
                logout();
            }

            if (OnDataRetrievedFailure != null)
            {
                OnDataRetrievedFailure();
            }
        }
        #endregion


    }
}
