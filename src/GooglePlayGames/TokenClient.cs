/*
 * Declares a sign-in token client. Setters choose whether to request an email, auth code and ID
 * token, and set the web client id, account name, extra scopes and popup hiding. FetchTokens
 * reports an int through its callback, and the getters return the email and tokens.
 */
using System;

namespace GooglePlayGames
{
    internal interface TokenClient
    {
        string GetEmail();

        string GetAuthCode();

        string GetIdToken();

        void GetAnotherServerAuthCode(bool reAuthenticateIfNeeded, Action<string> callback);

        void Signout();

        void SetRequestAuthCode(bool flag, bool forceRefresh);

        void SetRequestEmail(bool flag);

        void SetRequestIdToken(bool flag);

        void SetWebClientId(string webClientId);

        void SetAccountName(string accountName);

        void AddOauthScopes(string[] scopes);

        void SetHidePopups(bool flag);

        bool NeedsToRun();

        void FetchTokens(Action<int> callback);
    }
}
