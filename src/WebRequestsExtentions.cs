/*
 * Static helpers that run UnityWebRequest calls as coroutines hosted on a caller MonoBehaviour and
 * report outcomes through string callbacks. SendEmailToChimp checks the API key and email, builds
 * the members URL from the key's data-center suffix, and starts SendToEmailChimpCoro, which POSTs
 * a ChimpData JSON body. PostForm and GetURL are thinner wrappers for a form POST and a GET.
 * Callbacks from started coroutines fire only after the request completes, at least a frame after
 * the starting call.
 */
using System;
using System.Collections;
using System.Net.Mail;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

public static class WebRequestsExtentions
{
    // A setting: {0} is the data center taken from the API key, {1} the audience id.
    public static string chimpURLFormat = "https://{0}.api.mailchimp.com/3.0/lists/{1}/members";

    /// <summary>
    /// Invalid input and exceptions call onFailed immediately and start no request; only input that
    /// passes every check reaches the coroutine.
    /// </summary>
    public static void SendEmailToChimp(MonoBehaviour caller, string email, string[] tags, string apiKey, string audienceID, Action<string> onSuccess, Action<string> onFailed)
    {
        string BuildUrl()
        {
            // The data center is the text after the last dash, so a key ending "-us6" targets
            // "us6.api.mailchimp.com"; a key with no dash, or ending in one, yields null.
            int dashIndex = apiKey.LastIndexOf('-');
            if (dashIndex < 0)
            {
                return null;
            }

            string dataCenter = apiKey.Substring(dashIndex + 1);
            if (string.IsNullOrEmpty(dataCenter))
            {
                return null;
            }

            return string.Format(chimpURLFormat, dataCenter, audienceID);
        }

        Debug.Log("Sending Email : " + email + " : to MailChimp");
        try
        {
            string url = BuildUrl();
            if (string.IsNullOrEmpty(url))
            {
                string keyError = "MailChimp — Invalid API Key format";
                Debug.LogError(keyError);
                onFailed?.Invoke(keyError);
                return;
            }

            // A quick check ahead of full parsing; "a@b" passes it.
            if (string.IsNullOrEmpty(email) || !email.Contains("@"))
            {
                string emailError = "MailChimp - Invalid Email";
                Debug.LogError(emailError);
                onFailed?.Invoke(emailError);
                return;
            }

            MailAddress address = new MailAddress(email);
            caller.StartCoroutine(SendToEmailChimpCoro(url, apiKey, address.Address, tags, onSuccess, onFailed));
        }
        catch (Exception ex)
        {
            string error = "MailChimp — Invalid email: " + ex.Message;
            Debug.LogError(error);
            onFailed?.Invoke(error);
        }
    }

    public static IEnumerator SendToEmailChimpCoro(string url, string apiKey, string email, string[] tags, Action<string> onSuccess, Action<string> onFailed)
    {
        string message = "";
        // JsonUtility serializes ChimpData's public fields, so email_address, status and tags
        // become the JSON keys.
        string json = JsonUtility.ToJson(new ChimpData(email, tags));
        byte[] body = Encoding.UTF8.GetBytes(json);

        UnityWebRequest request = new UnityWebRequest(url, "POST");
        request.SetRequestHeader("Content-Type", "application/json");
        request.SetRequestHeader("Authorization", "apikey " + apiKey);
        request.uploadHandler = new UploadHandlerRaw(body);
        request.downloadHandler = new DownloadHandlerBuffer();

        // Suspends until the request finishes; result then separates network failures from HTTP
        // error statuses.
        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.ConnectionError)
        {
            message = string.Format("MailChimp — Network error: {0}", request.error);
            Debug.LogError(message);
            onFailed?.Invoke(message);
            yield break;
        }

        if (request.result == UnityWebRequest.Result.ProtocolError)
        {
            // The response body is appended so the server's error detail reaches the log and
            // onFailed.
            message = string.Format("MailChimp — Subscribe error {0}: {1}\n{2}", request.responseCode, request.error, request.downloadHandler.text);
            Debug.LogError(message);
            onFailed?.Invoke(message);
            yield break;
        }

        // Any result other than the two handled above reaches this success path.
        message = string.Format("MailChimp — Subscribe success {0}\n{1}", request.responseCode, request.downloadHandler.text);
        Debug.Log(message);
        onSuccess?.Invoke(message);
        request.Dispose();
    }

    /// <summary>
    /// keys and vals are paired by index, so vals needs at least as many entries as keys.
    /// </summary>
    public static void PostForm(MonoBehaviour caller, string url, string[] keys, string[] vals, Action<string> onSuccess, Action<string> onFailed)
    {
        caller.StartCoroutine(PostDataCoro(url, keys, vals, onSuccess, onFailed));
    }

    public static IEnumerator PostDataCoro(string url, string[] keys, string[] vals, Action<string> onSuccess, Action<string> onFailed)
    {
        WWWForm form = new WWWForm();
        for (int i = 0; i < keys.Length; i++)
        {
            form.AddField(keys[i], vals[i]);
        }

        UnityWebRequest request = UnityWebRequest.Post(url, form);
        UnityWebRequestAsyncOperation operation = request.SendWebRequest();
        yield return operation;

        // Failure passes only request.error; success passes the response body text.
        if (request.result == UnityWebRequest.Result.ProtocolError || request.result == UnityWebRequest.Result.ConnectionError)
        {
            onFailed?.Invoke(request.error);
        }
        else
        {
            onSuccess?.Invoke(request.downloadHandler.text);
        }
    }

    public static void GetURL(MonoBehaviour caller, string url, Action<string> onSuccess, Action<string> onFailed)
    {
        caller.StartCoroutine(GetURLCoro(url, onSuccess, onFailed));
    }

    /// <summary>
    /// Same outcome split as PostDataCoro, but the request is disposed after either callback.
    /// </summary>
    public static IEnumerator GetURLCoro(string url, Action<string> onSuccess, Action<string> onFailed)
    {
        UnityWebRequest request = UnityWebRequest.Get(url);
        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.ProtocolError || request.result == UnityWebRequest.Result.ConnectionError)
        {
            onFailed?.Invoke(request.error);
        }
        else
        {
            DownloadHandler handler = request.downloadHandler;
            onSuccess?.Invoke(handler.text);
        }

        request.Dispose();
    }

    /// <summary>
    /// Fields are named to match the JSON keys; status keeps its "subscribed" default, because the
    /// constructor sets only the address and tags.
    /// </summary>
    [Serializable]
    public class ChimpData
    {
        public string email_address = "";
        public string status = "subscribed";
        public string[] tags = new string[0];

        public ChimpData(string email, string[] tags)
        {
            email_address = email;
            this.tags = tags;
        }
    }
}
