/*
 * Reads and changes the app review state of users, looked up by account in a dictionary supplied
 * through Init. If Init has not been called or the account is unknown, each method logs an error
 * and returns a fallback. SetShowMessage keeps the review prompt off once a user has rejected it
 * three times or agreed once.
 */
using System.Collections.Generic;

public class UserAppReview
{
    private Dictionary<int, User> users = null;

    public UserAppReview()
    {

    }

    public void Init(Dictionary<int, User> theUsers)
    {
        // Keeps a reference to the caller's dictionary, so users added to it later are found
        // without another Init.
        users = theUsers;
    }

    public void Set(int theAccount, int rejection, int agree)
    {
        if(users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }
        
        users[theAccount].TheAppReview.Rejection = rejection;
        users[theAccount].TheAppReview.Agree = agree;
    }



    public void AddRejection(int theAccount)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        users[theAccount].TheAppReview.AddRejection();
    }

    public int Rejection(int theAccount)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            // The fallback of 3 equals the rejection limit in SetShowMessage, so an unknown
            // account reads as already at that limit.
            return 3;
        }

        return users[theAccount].TheAppReview.Rejection;
    }

    public int Agree(int theAccount)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            // The fallback of 1 likewise meets the agree threshold in SetShowMessage.
            return 1;
        }
        return users[theAccount].TheAppReview.Agree;
    }

    public void AddAgree(int theAccount)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        users[theAccount].TheAppReview.AddAgree();
    }

    public bool ShowMessage(int theAccount)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return false;
        }
        return users[theAccount].TheAppReview.ShowMessage;
    }

    public void SetShowMessage(int theAccount, bool active)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        // Example: after three rejections, a call with active set to true still stores false.
        if(users[theAccount].TheAppReview.Rejection >= 3 || users[theAccount].TheAppReview.Agree >= 1)
        {
            users[theAccount].TheAppReview.ShowMessage = false;
            return;
        }

        users[theAccount].TheAppReview.ShowMessage = active;
    }

}
